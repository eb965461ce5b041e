/*
 * In-game pause menu, with a static instance that other scripts reach. show and hide each pop the
 * top back-stack entry and push the opposite action, so the back button toggles the menu. quit
 * cancels the engine, saves progress and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMenuObject : MonoBehaviour
{
    public static GameMenuObject instance;

    public GameObject stuff;
    public cgChessBoardScript   game;
    public MainMenuObject       menu;

    private void Start()
    {
        // Set in Start, so GameMenuObject.instance is null for anything that reads it before then.
        instance = this;
    }

    public void quit()
    {
        NoodleBackHandler.backHandlerInstance.PopStack();
        game._engine.cancel();
        game.saveProgress();
        stuff.SetActive(false);
        menu.show();
        game.tutorialManager.teardownTutorialIndicator();
    }

    public void hide ()
    {
        NoodleBackHandler.backHandlerInstance.PopStack();
        // After hiding, the back button reopens this menu.
        NoodleBackHandler.backHandlerInstance.PushToBackStack(show);

        stuff.SetActive(false);
        game._engine.paused = false;
    }

    public void show ()
    {
        NoodleBackHandler.backHandlerInstance.PopStack();
        NoodleBackHandler.backHandlerInstance.PushToBackStack(hide);
        stuff.SetActive(true);
        game._engine.paused = true;
    }
}
