/*
 * Drives the menu and level scenes through Menu and TurretGUI clicks and set touches, checking
 * level locking from the UnlockLevel pref, the fade-out before each load, the panels and
 * turn-button layout, and the camera's pinch and pan limits. Load returns the scene before and
 * after fifteen frames as A > B, and the camera test's Touch helper steps one frame per touch set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Read after each load, since the active scene changes.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Clicks a menu button: the scene stays through the fade-out, then the next one is loaded.</summary>
    static string Load(string method, string arg = null)
    {
        Commands.Click("Menu", method, arg);
        string before = Scene;
        // Fifteen frames cover the fade-out and the load; the name read before them is the scene
        // the click was made in.
        Commands.Frames(15);
        return before + " > " + Scene;
    }

    [Fact]
    public void MenuLocksTheLevelsPastUnlockLevel()
    {
        Play.Scene(0);
        // With no UnlockLevel saved only level 1 is open and level 2 shows the window closed
        // sprite; saving 1 and reloading the menu opens level 2.
        Assert.Contains("Level1Button open\nLevel2Button locked", Commands.Show());
        Assert.Equal("window closed", Commands.Find("Level2Button").GetComponent<Image>().sprite.name);
        PlayerPrefs.SetInt("UnlockLevel", 1);
        Load("OnClickBackToMenu");
        Assert.Contains("Level1Button open\nLevel2Button open", Commands.Show());
    }

    [Fact]
    public void EachMenuButtonLoadsItsSceneAfterTheFadeOut()
    {
        Play.Scene(0);
        Assert.Equal("Menu > Level1", Load("OnClickPlayLevel", "1"));
        Assert.Equal("Level1 > Level2", Load("NextLevelScene"));
        // NextLevelScene from Level2 returns to Menu, so the menu follows the last level.
        Assert.Equal("Level2 > Menu", Load("NextLevelScene"));
        Assert.Equal("Menu > Level1", Load("OnClickToNextScene"));
        Game_Controller game = Play.Game;
        Assert.Equal("Level1 > Level1", Load("OnClickRestart"));
        // A restart builds a new Game_Controller rather than keeping the old one.
        Assert.NotSame(game, Play.Game);
        Assert.Equal("Level1 > Level1", Load("ReloadCurrentScene"));
        Assert.Equal("Level1 > Menu", Load("OnClickBackToMenu"));
    }

    [Fact]
    public void FadeInOnLoadEndsClearThenHidesTheImage()
    {
        Play.Scene(1);
        Image fade = Commands.Find("Fade").GetComponent<Image>();
        Commands.Frames(14);
        // The fade-in image is still enabled at frame 15 and off by frame 18, with its _Cutoff
        // left at 1.
        Assert.True(fade.enabled);
        Commands.Frames(3);
        Assert.False(fade.enabled);
        Assert.Equal(1, fade.material.GetFloat("_Cutoff"));
    }

    [Fact]
    public void RestartWithoutFadeOutLoadsAtOnce()
    {
        Play.Scene(1);
        Game_Controller game = Play.Game;
        // With fadeOut off, a restart loads within one frame instead of fifteen.
        Commands.Find("Menu").GetComponent<Menu_Controller>().fadeOut = false;
        Commands.Click("Menu", "OnClickRestart");
        Commands.Frames(1);
        Assert.NotSame(game, Play.Game);
    }

    [Fact]
    public void PanelsShowAndHideAndAutoplaySwapsTheTurnButtons()
    {
        Play.Scene(1);
        Commands.Click("Menu", "OnClickActivateMenu", "HelpMenu");
        Assert.True(Commands.Find("HelpMenu").activeSelf && BuildManagement_Controller.instance.GUIopen);
        Commands.Click("Menu", "OnClickDeactivateMenu", "HelpMenu");
        Assert.False(Commands.Find("HelpMenu").activeSelf);
        // Closing the help menu leaves GUIopen set, while opening and closing the setting menu
        // clears it.
        Assert.True(BuildManagement_Controller.instance.GUIopen);
        Commands.Click("Menu", "OnClickActivateMenu", "SettingMenu");
        Commands.Click("Menu", "OnClickDeactivateMenu", "SettingMenu");
        Assert.False(BuildManagement_Controller.instance.GUIopen);

        GameObject next = Commands.Find("NextTurnButton"), auto = Commands.Find("AutoPlayButton");
        Commands.Click("Menu", "SwitchSizeAndLocation", "NextTurnButton");
        // Switching to the next-turn button turns testTurns on, moves that button to (-12, 230, 0)
        // and shrinks the autoplay button to 35; switching back restores (50, 207, 0) and 80.
        Assert.True(Play.Game.testTurns);
        Assert.Equal(new Vector3(-12, 230, 0), next.transform.localPosition);
        Assert.Equal(new Vector2(35, 35), auto.GetComponent<RectTransform>().sizeDelta);
        Commands.Click("TurretGUI", "ToggleAutoPlayTurns");
        Commands.Click("Menu", "SwitchSizeAndLocation", "AutoPlayButton");
        Assert.Equal(new Vector3(50, 207, 0), next.transform.localPosition);
        Assert.Equal(new Vector2(80, 80), auto.GetComponent<RectTransform>().sizeDelta);
    }

    /// <summary>
    /// The touches stay in Input until the next call, so each call gives them one frame to act.
    /// </summary>
    static void Touch(params Touch[] touches)
    {
        Input.touches = touches;
        Commands.Frames(1);
    }

    [Fact]
    public void CameraPinchZoomsAndPansWithinTheLevelButNotWhileAGuiIsOpen()
    {
        Play.Scene(1);
        Camera cam = Camera.main;
        float max = cam.orthographicSize;
        Vector3 start = cam.transform.position;
        // The fingers start together, 900 and 900 before their deltas, and spread to 800 and 1000,
        // so the view zooms in to size 3.
        Touch(new Touch { position = new Vector2(800, 500), deltaPosition = new Vector2(-100, 0), phase = TouchPhase.Moved },
              new Touch { position = new Vector2(1000, 500), deltaPosition = new Vector2(100, 0), phase = TouchPhase.Moved });
        Assert.Equal(3, cam.orthographicSize);
        Assert.True(BuildManagement_Controller.instance.cameraMoving);
        Touch(new Touch { position = new Vector2(500, 500), phase = TouchPhase.Began });
        // A 10-pixel drag leaves the camera where it started.
        Touch(new Touch { position = new Vector2(510, 500), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Moved });
        Assert.Equal(start, cam.transform.position);
        Touch(new Touch { position = new Vector2(600, 500), deltaPosition = new Vector2(90, 0), phase = TouchPhase.Moved });
        // At size 3 the screen height spans 6 world units over 1080 pixels, so the 90-pixel drag
        // moves the camera 0.5 units left.
        Assert.Equal(start.x - 90 * 6f / Screen.height, cam.transform.position.x, 3);
        Touch(new Touch { position = new Vector2(1500, 500), deltaPosition = new Vector2(900, 0), phase = TouchPhase.Moved });
        Camera_Controller controller = cam.GetComponent<Camera_Controller>();
        // The 900-pixel drag is held at the left bound: mins.x plus half the view width, 3 times
        // 1920 over 1080, about 5.33.
        Assert.Equal(controller.mins.x + 3f * Screen.width / Screen.height, cam.transform.position.x, 3);
        Touch(new Touch { phase = TouchPhase.Ended });
        Assert.False(BuildManagement_Controller.instance.cameraMoving);

        Touch();
        Commands.Tap(1, 1);
        // These fingers close from 900 and 1300 to 900 and 1000, which would zoom out, but with
        // the GUI open the size stays 3.
        Touch(new Touch { position = new Vector2(900, 500), phase = TouchPhase.Moved },
              new Touch { position = new Vector2(1000, 500), deltaPosition = new Vector2(-300, 0), phase = TouchPhase.Moved });
        Assert.Equal(3, cam.orthographicSize);
        Commands.Click("TurretGUI", "ExitGui");
        Touch(new Touch { position = new Vector2(900, 500), phase = TouchPhase.Moved },
              new Touch { position = new Vector2(1000, 500), deltaPosition = new Vector2(-300, 0), phase = TouchPhase.Moved });
        // The same pinch after the GUI is closed zooms fully out to the size the scene started
        // with.
        Assert.Equal(max, cam.orthographicSize);
        // Input is static, so the touches are emptied before the test ends.
        Input.touches = new Touch[0];
    }
}
