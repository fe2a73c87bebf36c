/*
 * Runs the map screen canvas. On enable it suspends the tip display, sets animator flags for the
 * mission panel and for teleporter availability, and writes the localized reason teleporters are
 * off. On disable it resumes tips and moves the map pivot under the player. While the canvas is
 * active and the controller is the input, Update opens the restart or cancel warning. The accept
 * handlers then ask MissionManager to cancel or hard-restart the mission and toggle the map screen
 * through MapCameraController. Awake must run before the others, because it caches the child
 * animators and the side bar and sets the static shared reference.
 */
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public class MapCanvas : MonoBehaviour
{
    public static MapCanvas shared;

    [HideInInspector]
    public GameObject mapPivot;

    [HideInInspector]
    public bool teleporterDisabledOverride;

    private DetailsSideBar sideBar;
    private Animator warningGroupAnimator;
    private Animator restartWarningGroupAnimator;
    private Animator anim;

    public bool isActive = false;

    void Awake()
    {
        shared = this;
        mapPivot = GameObject.Find("MapPivot");
        warningGroupAnimator = transform.Find("WarningGroup").GetComponent<Animator>();
        restartWarningGroupAnimator = transform.Find("RestartWarningGroup").GetComponent<Animator>();
        sideBar = transform.FindChild("MapGroup/MissionDetailsSideBar").GetComponent<DetailsSideBar>();
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        isActive = true;

        if (TipsCanvas.shared != null)
        {
            TipsCanvas.shared.suspendTip();
        }

        // The mission panel shows only when there is an active mission object, and either no
        // MissionUpdate instance exists or its completion display is not showing.
        bool shouldShow = ((MissionManager.activeMissionObject != null) && ((MissionUpdate.shared == null) || (!MissionUpdate.completeShowing)));
        anim.SetBool("showMission", shouldShow);

        if (PlayerAggroManager.manager != null && WantedSystem.shared != null && PlayerReactions.current != null)
        {
            // Any one of these four conditions turns the teleporters off.
            bool isInRestrictedTeleporterAreaState = (teleporterDisabledOverride
                || PlayerAggroManager.manager.isAggroed || WantedSystem.shared.isWanted || PlayerReactions.current.isInRestrictedArea);
            
            anim.SetBool("teleportersActive",!isInRestrictedTeleporterAreaState);
         
            Text teleporterInactiveText = transform.FindChild("MapGroup/TeleporterMarkersGroup/InactiveSign/Text").GetComponent<Text>();
            if (teleporterInactiveText)
            {
                // Aggro or wanted status takes priority over the restricted-area message. The
                // final else branch runs only when none of the three player conditions hold, which
                // covers the case where the override alone disabled the teleporters.
                if (PlayerAggroManager.manager.isAggroed || WantedSystem.shared.isWanted)
                {
                    if (LocalizableStrings.shared != null)
                    {
                        teleporterInactiveText.text = LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_07_00");
                    }
                }
                else if (PlayerReactions.current.isInRestrictedArea)
                {
                    if (LocalizableStrings.shared != null)
                    {
                        teleporterInactiveText.text = LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_07_02");
                    }
                }
                else
                {
                    if (LocalizableStrings.shared != null)
                    {
                        teleporterInactiveText.text = LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_07_03");
                    }
                }
            }
        }
        else
        {
            // If any of the three singletons is missing, teleporters are shown as active and
            // teleporterDisabledOverride is ignored.
            anim.SetBool("teleportersActive", true);
        }
    }

    void Update()
    {
        if (this.isActive && (GameControls.controls.GetInputState() == InputState.Controller))
        {
            // Both shortcuts are blocked when the mission forbids cancel and restart, or when the
            // shortcut menu is open. Interact is checked first, so if both are pressed in the same
            // frame, only the restart warning opens.
            if (MissionManager.activeMissionDetails != null && !MissionManager.activeMissionDetails.shouldPreventCancelAndRestart
                && !GameShortcuts.menuShown)
            {
                if (GameControls.controls.interactKeyPressed())
                {
                    restartMissionPressed();
                }
                else if (GameControls.controls.begunCrouch())
                {
                    cancelMissionPressed();
                }
            }
        }
    }

    void OnDisable()
    {
        if (TipsCanvas.shared != null)
        {
            TipsCanvas.shared.resumeTip();
        }

        isActive = false;
        // Re-centres the pivot on the player's x and z while keeping the pivot's own height, so
        // the next opening starts at the player.
        if (mapPivot != null && PlayerMovement.current != null)
            mapPivot.transform.position = new Vector3(PlayerMovement.current.transform.position.x, mapPivot.transform.position.y, PlayerMovement.current.transform.position.z);
    }

    public void cancelMissionPressed()
    {
        warningGroupAnimator.SetBool("showWarning", true);
    }

    public void restartMissionPressed()
    {
        restartWarningGroupAnimator.SetBool("showWarning", true);
    }

    /// <summary>
    /// Cancels the mission before hiding the warning and toggling the map screen, so the toggle
    /// happens after the mission state has changed.
    /// </summary>
    public void acceptCancelMissionPressed()
    {
        MissionManager.manager.cancelCurrentMission();
        warningGroupAnimator.SetBool("showWarning", false);
        MapCameraController.controller.toggleMapScreen();
    }

    public void cancelCancelMissionPressed()
    {
        warningGroupAnimator.SetBool("showWarning", false);
    }

    public void acceptRestartMissionPressed()
    {
        MissionManager.manager.hardRestartCurrentMission();
        restartWarningGroupAnimator.SetBool("showWarning", false);
        MapCameraController.controller.toggleMapScreen();
    }

    public void cancelRestartMissionPressed()
    {
        restartWarningGroupAnimator.SetBool("showWarning", false);
    }

}
