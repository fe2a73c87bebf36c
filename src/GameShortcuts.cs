using UnityEngine;

/// <summary>
/// The in-game escape menu and the questions other scripts ask about open menus. menuShown is the
/// escape menu; quittingScene is set while the scene is being left, so that screens closing on
/// the way out run no follow-up actions.
/// </summary>
public class GameShortcuts : MonoBehaviour
{
    public static GameShortcuts shortcuts;

    public static bool menuShown;
    public static bool quittingScene;

    public ChildCanvasEnabler escapeMenuEnabler;

    void Awake()
    {
        shortcuts = this;
        menuShown = false;
        quittingScene = false;
    }

    void OnDestroy()
    {
        menuShown = false;
    }

    void Update()
    {
        // Escape opens the menu only over the plain game view; screens with their own close on
        // escape (terminal, map, NuBaba) handle it themselves.
        if (GameControls.controls.escapeKeyPressed())
        {
            if (menuShown || !anyMenuShown())
            {
                toggleEscapeMenu();
            }
        }
    }

    public void toggleEscapeMenu()
    {
        menuShown = !menuShown;
        if (escapeMenuEnabler != null)
        {
            escapeMenuEnabler.setShouldShow(menuShown);
        }
        if (SoundLoopController.controller != null)
        {
            SoundLoopController.controller.setEscapeMenuShowing(menuShown);
        }
        if (GamePauseController.controller != null)
        {
            if (menuShown)
            {
                GamePauseController.controller.pauseForObserver(this);
            }
            else
            {
                GamePauseController.controller.resumeForObserver(this);
            }
        }
    }

    /// <summary>
    /// True while the escape menu, the map, the mission terminal or the NuBaba screen is up.
    /// </summary>
    public static bool anyMenuShown()
    {
        return menuShown || anyScrollMenuShown()
            || (MapCameraController.controller != null && MapCameraController.controller.mapShown);
    }

    /// <summary>
    /// True while a screen that scrolls with the wheel or stick (terminal, NuBaba) is up.
    /// </summary>
    public static bool anyScrollMenuShown()
    {
        return TerminalCanvas.isShowing || NuBabaAgentCanvas.isShowing;
    }
}
