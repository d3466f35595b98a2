/*
 * Sets the pause flag and the next-turn button while enabled. OnEnable applies the chosen states,
 * Update sets the pause again on any frame where something else cleared it, and OnDisable undoes
 * the changes only when resetOnDisable is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreezeGame_Controller : MonoBehaviour {

    public bool pauseGame;
    public Button nextTurnButton;
    public bool disableTurnButton;
    public bool enableTurnButton = false;
    public Toggle enableToggle;

    public bool resetOnDisable;

    private void OnEnable()
    {
        if (pauseGame)
        {
            Game_Controller.instance.paused = true;
        }
        if (disableTurnButton)
        {
            nextTurnButton.interactable = false;
        }
        if (enableTurnButton)
        {
            nextTurnButton.interactable = true;
            if (enableToggle != null)
            {
                enableToggle.interactable = true;
            }
        }
    }

    // Update is called once per frame
    void Update() {
        // Pause is set again on every frame, so other code can't unpause the game while this is
        // active.
        if (pauseGame)
        {
            if (!Game_Controller.instance.paused)
            {
                Game_Controller.instance.paused = true;
            }
        }
    }

    private void OnDisable()
    {
        // Without resetOnDisable the pause and the button states remain after this component is
        // disabled; enableToggle is never reset either way.
        if (resetOnDisable)
        {
            if (pauseGame)
            {
                Game_Controller.instance.paused = false;
            }
            if (disableTurnButton)
            {
                nextTurnButton.interactable = true;
            }
            if (enableTurnButton)
            {
                nextTurnButton.interactable = false;
            }
        }
    }
}
