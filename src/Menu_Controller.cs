/*
 * Drives scene changes for a Unity menu and level UI, wraps loads in an optional shader-based
 * fade, and greys out level buttons beyond the saved progress. While the fading flag is set,
 * Update animates a material's _Cutoff and _Feather from elapsed time. BeginFadeAndGetSpeed resets
 * that clock and sets the direction. The LoadLevel coroutines start an outgoing fade, wait its
 * length, then load by build index or by name. A fade-in starts in Start and again when a scene is
 * loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu_Controller : MonoBehaviour
{
    public GameObject[] levelList;
    public Sprite windowClosedSprite;

    private int drawDepth = -1000;
    public float alpha = 1f;
    public float fadeSpeed = 1.5f;
    /// <summary>
    /// -1 runs a fade-in, where alpha falls toward 0; 1 runs a fade-out, where alpha rises.
    /// </summary>
    private int fadeDir = -1;
    public AnimationCurve curve;
    private float fadeStart = 0;
    private float fadeTime = 0;
    public bool fading = false;
    public bool fadeIn = true;
    public bool fadeOut = true;

    public UnityEngine.UI.Image fadeImage;
    public GameObject nextTurnButton;
    public GameObject autoPlayButton;

    void Awake()
    {
        LockTheLevels();
    }

    void Start()
    {
        if (fadeIn)
        {
            BeginFadeAndGetSpeed(-1);
        }
    }

    void Update()
    {
        if (fading)
        {
            fadeTime += Time.deltaTime;

            // Fraction of the fade elapsed: with fadeSpeed 1.5, after 0.75 s fill is 0.5.
            float fill = (fadeTime - fadeStart) / fadeSpeed;

            float feather = 0.0f;
            if (fadeDir == -1)
            {
                // For a fade-in the curve is sampled backwards, from 1 down to 0.
                alpha = Mathf.Lerp(0, 1, curve.Evaluate(1 - fill));
                // Feather widens as a fade-in proceeds and narrows as a fade-out proceeds, peaking
                // at 0.5.
                feather = fill * 0.5f;

                // Fade-in stops only once fill passes 1.1 and then hides the image. The fade-out
                // branch never clears fading, so the cover stays until the scene loads.
                if (fill >= 1.1)
                {
                    fading = false;
                    fadeImage.enabled = false;
                }
            }
            else
            {
                alpha = Mathf.Lerp(0, 1, curve.Evaluate(fill));
                feather = (1 - fill) * 0.5f;
            }

            // Clamped because the curve may return values outside 0..1.
            alpha = Mathf.Clamp01(alpha);

            //Set the values in the shader
            fadeImage.material.SetFloat("_Feather", feather);
            // Cutoff is the inverse of alpha: alpha 1 gives cutoff 0.
            fadeImage.material.SetFloat("_Cutoff", 1 - alpha);
        }
    } //fade code


    public void OnClickToNextScene()
    {
        StartCoroutine(LoadLevel(1));
    }

    public void OnClickBackToMenu()
    {
        StartCoroutine(LoadLevel(0));
    }

    public void ReloadCurrentScene()
    {
        string levelName = SceneManager.GetActiveScene().name;
        StartCoroutine(LoadLevel(levelName));
    }

    public void NextLevelScene()
    {
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;

        // Wraps to scene 0 after the last build index: with 5 scenes and current index 4, 5 is not
        // less than 5, so index 0 loads.
        if (currentSceneIndex + 1 < SceneManager.sceneCountInBuildSettings)
        {
            StartCoroutine(LoadLevel(currentSceneIndex + 1));
        }
        else
        {
            Debug.Log("No More New Scene! Current Scene Num" + currentSceneIndex);
            StartCoroutine(LoadLevel(0));
        }
    }


    //fade code
    public float BeginFadeAndGetSpeed(int direction)
    {
        fadeStart = 0;
        fadeTime = 0;
        fadeDir = direction;
        fading = true;
        fadeImage.enabled = true;
        // Returns the fade duration so LoadLevel can wait exactly that long before switching
        // scenes.
        return fadeSpeed;
    }

    private IEnumerator LoadLevel(int levelNum)
    {
        // This local shadows the field. With fadeOut off it stays 0, so the wait ends immediately
        // and the load follows.
        float fadeTime = 0;
        Debug.Log("loading level");

        if (fadeOut)
        {
            Debug.Log("Starting fadeOut");
            fadeTime = BeginFadeAndGetSpeed(1);
        }
            
        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene(levelNum);
    }

    private IEnumerator LoadLevel(string levelName)
    {
        float fadeTime = 0;

        if (fadeOut)
        {
            fadeTime = BeginFadeAndGetSpeed(1);
        }

        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene(levelName);
    }
    //end fade code

    public void OnClickPlayLevel(int index)
    {
        StartCoroutine(LoadLevel(index));
    }

    public void OnClickActivateMenu(GameObject helpButton)
    {
        // Any panel except one named "SettingIcon" marks the GUI as open.
        if (string.Compare(helpButton.name, "SettingIcon") !=0)
        {
            BuildManagement_Controller.instance.GUIopen = true;
        }
        helpButton.SetActive(true);
    }

    public void OnClickDeactivateMenu(GameObject helpButton)
    {
        // Only a panel named "SettingMenu" clears the open flag.
        if (string.Compare(helpButton.name, "SettingMenu") == 0)
        {
            BuildManagement_Controller.instance.GUIopen = false;
        }
        helpButton.SetActive(false);
    }

    public void OnClickRestart()
    {
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().name));
    }
    

    private void LockTheLevels()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so only index 0 stays unlocked. With a
        // stored 2, indices 3 and up are locked.
        int levelReached = PlayerPrefs.GetInt("UnlockLevel");
        for (int i = 0; i < levelList.Length; i++)
        {
            if (i > levelReached)
            {
                // Empty slots in the array are skipped rather than dereferenced.
                if (levelList[i] != null)
                {
                    levelList[i].GetComponent<Button>().interactable = false;
                    levelList[i].GetComponent<Image>().sprite = windowClosedSprite;
                }
            }
        }
    }

    /// <summary>
    /// Unity message sent after a scene loads; it restarts the fade-in for the new scene.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (fadeIn)
        {
            Debug.Log("loading level");
            BeginFadeAndGetSpeed(-1);
        }
    }

    public void SwitchSizeAndLocation(GameObject pressedButton)
    {
        Vector3 autoPlayLocation = new Vector3(-12, 230, 0);
        Vector3 nextTurnLocation = new Vector3(50, 207, 0);

        // Turns testTurns on only when the pressed button is NextTurnButton and it still sits at
        // the small-button position.
        if (!Game_Controller.instance.testTurns && string.Compare(pressedButton.transform.name, "NextTurnButton") == 0 && pressedButton.transform.localPosition == nextTurnLocation)
        {
            Debug.Log("Position changed! Button Pressed: " + pressedButton.transform.name);
            Game_Controller.instance.testTurns = true;
            Debug.Log("Gameplay Status" + Game_Controller.instance.testTurns);
        }

        // The two layouts swap roles: the active button gets the 80-unit size at autoPlayLocation,
        // and the other gets 35 units at nextTurnLocation.
        if (!Game_Controller.instance.testTurns)
        {
            nextTurnButton.transform.localPosition = nextTurnLocation;
            nextTurnButton.GetComponent<RectTransform>().sizeDelta = new Vector2(35f, 35f);

            autoPlayButton.transform.localPosition = autoPlayLocation;
            autoPlayButton.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
        }
        else if (Game_Controller.instance.testTurns)
        {
            nextTurnButton.transform.localPosition = autoPlayLocation;
            nextTurnButton.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);

            autoPlayButton.transform.localPosition = nextTurnLocation;
            autoPlayButton.GetComponent<RectTransform>().sizeDelta = new Vector2(35f, 35f);
        }
    }
}
