/*
 * Runs the mission-accepted popup. While the controller is the input and a details side bar was
 * found, the right or bottom face button fires the "close" animation trigger, unless the side bar
 * is showing its map content. disableMe initializes the active mission's objective canvas and then
 * hides the parent canvas through ChildCanvasEnabler. Without a MissionDetailsSideBar child,
 * Update does nothing.
 */
using UnityEngine;
using XInputDotNetPure;

public class MissionAcceptedScreen : MonoBehaviour
{
    public static MissionAcceptedScreen shared;

    [HideInInspector]
    public DetailsSideBar detailsBar;

    void Awake()
    {
        shared = this;
        Transform mapDetailsBar = transform.FindChild("MissionDetailsSideBar");
        if (mapDetailsBar != null)
        {
            detailsBar = mapDetailsBar.GetComponent<DetailsSideBar>();
        }
    }

    void Update()
    {
        if (this.gameObject.activeInHierarchy && (GameControls.controls.GetInputState() == InputState.Controller) && (detailsBar != null))
        {
			PL_InputManager controller = PLManager.Get().InputManager;
			if (controller.ButtonHasJustBeenPressed ( PL_InputManager.EJoyPadButtons.Face_Right ) || controller.ButtonHasJustBeenPressed ( PL_InputManager.EJoyPadButtons.Face_Bottom ))
            {
                // Closing is suppressed while the side bar shows map content, so the same buttons
                // do not close the popup then.
                if (!detailsBar.shouldShowMapStuff)
                {
                    continuePressed();
                }
            }
        }
    }

    public void continuePressed()
    {
        GetComponent<Animator>().SetTrigger("close");
    }

    public void disableMe()
    {
        if (MissionManager.activeMissionObject != null)
        {
            MissionManager.activeMissionObject.GetComponent<MissionActions>().initObjectiveCanvas();
        }
        // Assumes the parent has a ChildCanvasEnabler; the popup is hidden through it rather than
        // by deactivating this object directly.
        transform.parent.GetComponent<ChildCanvasEnabler>().setShouldShow(false);
    }
}
