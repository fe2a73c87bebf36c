/*
 * Drives a mission-selection terminal. showTerminal records the terminal id and login flag, then
 * asks the parent ChildCanvasEnabler to show the canvas. OnEnable then plays entry audio,
 * optionally starts the login animation, pauses a single-player game when no login runs, and fills
 * the mission list. Each list button routes to missionListButtonPressed, which either shows that
 * mission's details or, on a controller, accepts the displayed mission; accepting while another
 * mission is active raises a warning that the confirm or cancel handler resolves. OnDisable
 * resumes the game, runs a one-shot postTerminalAction and clears the list, while Update handles
 * closing keys and controller scrolling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TerminalCanvas : MonoBehaviour
{
    
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static TerminalCanvas shared;

    /// <summary>
    /// Kept as a float because OnEnable feeds it to the animator; populateMissionList casts it to
    /// int for the mission lookup, so 2.0 selects terminal 2.
    /// </summary>
    [HideInInspector]
    public float terminalId;

    /// <summary>
    /// While true, Update ignores the close keys and OnEnable skips the pause; OnDisable resets it
    /// to false after every session.
    /// </summary>
    [HideInInspector]
    public bool shouldLogin = false;

    [HideInInspector]
    public Animator canvasAnimator;

    [HideInInspector]
    public Animator loginAnimator;

    /// <summary>
    /// Written at the end of setDetailsFromMission; accept and confirm activate this id, and it is
    /// compared to skip rebuilding details for the mission already shown.
    /// </summary>
    [HideInInspector]
    public int currentlyDisplayedMissionId;

    [HideInInspector]
    public ScrollRect detailsScroll;

    [HideInInspector]
    public ScrollRect listScroll;

    [HideInInspector]
    public GameObject lastSelectedObject;

    /// <summary>
    /// hideTerminal nulls this, so whatever opens the terminal must assign it again for audio and
    /// the collider exit call to happen.
    /// </summary>
    [HideInInspector]
    public TerminalAudioController audioCont;

    /// <summary>
    /// When this group is not interactable, newly built list buttons are disabled and controller
    /// presses do not accept.
    /// </summary>
    [HideInInspector]
    public CanvasGroup interfaceGroup;

    public GameObject mainObjectivePrefab;

    public GameObject optionalObjectivePrefab;

    public GameObject MissionListItemPrefab;

    public Transform MissionListItemParent;

    public Transform MissionDetailsParent;


    private Image missionImage;
    private Text missionNameText;
    private Text missionDescriptionText;
    private Text yenNumber;
    private Text RPNumber;
    private Transform ninjaItem;
    private Transform roninItem;
    private Transform roninjaItem;
    private Animator ninjaItemAnim;
    private Animator roninItemAnim;
    private Animator roninjaItemAnim;


    /// <summary>
    /// Static, true between OnEnable and OnDisable or OnDestroy; Update only reads close keys while
    /// it is set.
    /// </summary>
    public static bool isShowing;
    /// <summary>
    /// True while the change-mission warning is up; the controller back button then cancels the
    /// warning instead of closing the terminal.
    /// </summary>
    [HideInInspector]
    public bool warningUp = false;

    /// <summary>
    /// Invoked once when the canvas is disabled, then cleared so it cannot run again on a later
    /// close.
    /// </summary>
    [HideInInspector]
    public UnityAction postTerminalAction;

    /// <summary>
    /// Resolves every UI reference by child path, so the hierarchy names must match; a missing
    /// child makes Find return null and the following GetComponent call throws a
    /// NullReferenceException.
    /// </summary>
    private void Awake()
    {
        shared = this;

        interfaceGroup = transform.Find("InterfaceGroup").GetComponent<CanvasGroup>();
        detailsScroll = interfaceGroup.transform.FindChild("MissionDetailsHolder/ScrollArea").GetComponent<ScrollRect>();
        listScroll = interfaceGroup.transform.FindChild("MissionsHolder/ScrollArea").GetComponent<ScrollRect>();

        loginAnimator = transform.FindChild("LoginGroup").GetComponent<Animator>();

        missionImage = MissionDetailsParent.FindChild("MissionImage").GetComponent<Image>();
        missionNameText = MissionDetailsParent.FindChild("MissionMainTexts/MissionNameText").GetComponent<Text>();
        missionDescriptionText = MissionDetailsParent.FindChild("MissionMainTexts/MissionDescriptionText").GetComponent<Text>();
        yenNumber = MissionDetailsParent.FindChild("AwardsGroup/AwardsLayout/YenNumber").GetComponent<Text>();
        RPNumber = MissionDetailsParent.FindChild("AwardsGroup/AwardsLayout/RPNumber").GetComponent<Text>();

        ninjaItem = MissionDetailsParent.FindChild("AwardsGroup/Item_Ninja");
        roninItem = MissionDetailsParent.FindChild("AwardsGroup/Item_Ronin");
        roninjaItem = MissionDetailsParent.FindChild("AwardsGroup/Item_Roninja");
        ninjaItemAnim = ninjaItem.GetComponent<Animator>();
        roninItemAnim = roninItem.GetComponent<Animator>();
        roninjaItemAnim = roninjaItem.GetComponent<Animator>();
    }

    void OnEnable()
    {
        isShowing = true;

        canvasAnimator = GetComponent<Animator>();
        canvasAnimator.SetFloat("terminalId", terminalId);

        if(audioCont)
        {
            audioCont.enterTerminal();
        }
        if (shouldLogin)
        {
            if (audioCont != null)
            {
                audioCont.playLoginAnimSounds();
            }
            
            loginAnimator.SetTrigger("ShowLogInAnimation");
        }

        // The game is paused only when no login animation plays; OnDisable resumes in any
        // single-player session.
        if(shouldLogin == false && ApplicationModel.gameType == GameType.singlePlayer)
        {
            if (GamePauseController.controller != null)
            {
                GamePauseController.controller.pauseForObserver(this);
            }
        }
        // Built last so list buttons see the current interfaceGroup interactability when they are
        // created.
        populateMissionList();

        // If the PLManager is not null, add our button mappings.
        if(null != PLManager.Get())
        {
            PLManager.Get().UIButtonHelpBar.Show(this,
                PLUI_ButtonHelpBar.EDisplayFlags.Navigation | PLUI_ButtonHelpBar.EDisplayFlags.UserName);
        }
    }

    void OnDisable()
    {
        // If the PLManager is not null, clear all button mappings that we added
        //  during OnEnable().
        if(null != PLManager.Get())
        {
            // Removes every help bar entry this canvas pushed, including the extra Confirm and
            // Back set shown by acceptMissionPressed.
            PLManager.Get().UIButtonHelpBar.HideAllInStackShownBy(this);
        }

        isShowing = false;
        shouldLogin = false;
        if (ApplicationModel.gameType == GameType.singlePlayer)
        {
            if (GamePauseController.controller != null)
            {
                GamePauseController.controller.resumeForObserver(this);
            }
        }
        // Runs after the game has been resumed, and is nulled so a later close will not repeat it.
        if(postTerminalAction != null)
        {
            postTerminalAction.Invoke();
            postTerminalAction = null;
        }
        // Second clear after hideTerminal's, covering cases where the canvas is disabled without
        // hideTerminal.
        clearMissionListItems();
    }

    void OnDestroy()
    {
        isShowing = false;
    }

    void Update()
    {
        if (isShowing == true)
        {
            // Either key closes the terminal, but never while the login animation is running.
            if (GameControls.controls.escapeKeyPressed() || GameControls.controls.interactKeyPressed())
            {
                if(shouldLogin == false)
                {
                    hideTerminal();
                }
            }
        }
        if (GameControls.controls.GetInputState() == InputState.Controller)
        {
            if (isShowing == true && shouldLogin == false)
            {
                if (GameControls.controls.backButtonPressed())
                {
                    // Set before either branch, so backing out of the warning and leaving the
                    // terminal both set this flag.
                    KeyLocking.shared.skinLocked = true;
                    if(warningUp == true)
                    {
                        cancelChangeLossPressed();
                    }
                    else
                    {
                        // Leave terminal early so you can't hold X and accept the next mission you open
                        hideTerminal();
                    }
                }
                // Scrolls the details panel by a tenth of the stick value each frame, clamped to
                // 0..1. For example, position 0.95 with stick 1 gives 1.05, which clamps to 1 (the
                // top).
                float vert = GameControls.controls.getVerticalAim();
                if (vert != 0)
                {
                    float targ = detailsScroll.verticalNormalizedPosition + (vert / 10);
                    if (targ > 1)
                    {
                        targ = 1;
                    }
                    if (targ < 0)
                    {
                        targ = 0;
                    }
                    detailsScroll.verticalNormalizedPosition = targ;
                }
            }
        }
    }

    // Mission List Functions

    void populateMissionList()
    {
        // Lists missions the player's reputation allows first, in manager order, and then the
        // locked ones as disabled buttons. For example, reputation 50 with requirements 0, 80, 30
        // gives 0 and 30 enabled, then 80 disabled. The first item added, enabled if any exist,
        // gets focus and fills the details panel. With no manager nothing is touched; with no
        // purse the list is cleared and left empty.
        if (MissionManager.manager != null)
        {
            bool first = true;
            clearMissionListItems();
            if (PlayerPurse.current != null)
            {
                List<MissionDetails> unusableMissions = new List<MissionDetails>();
                foreach (MissionDetails mission in MissionManager.manager.detailsOfMissionsForTerminalId((int)terminalId))
                {
                    if (PlayerPurse.current.playerReputation >= mission.reputationRequirement)
                    {
                        addMissionListItemForMissionDetails(mission, true, first);
                        if (first)
                        {
                            first = false;
                        }
                    }
                    else
                    {
                        unusableMissions.Add(mission);
                    }
                }
                foreach (MissionDetails mission in unusableMissions)
                {
                    addMissionListItemForMissionDetails(mission, false, first);
                    if (first)
                    {
                        first = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one list row, sets its story and completed animator flags, texts and reward icons,
    /// and wires its button. When updateDetailsPanel is true it also focuses the row and shows the
    /// mission's details.
    /// </summary>
    void addMissionListItemForMissionDetails(MissionDetails mission, bool isInteractable, bool updateDetailsPanel)
    {
        GameObject newMissionListItem = Instantiate(MissionListItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        newMissionListItem.transform.SetParent(MissionListItemParent);
        // SetParent keeps the world transform, so the local scale is reset to 1 to undo any
        // scaling from the parent canvas.
        newMissionListItem.transform.localScale = new Vector3(1, 1, 1);

        Animator itemAnim = newMissionListItem.transform.Find("MissionListDetails").GetComponent<Animator>();

        itemAnim.SetBool("isStory", mission.isStory);
        itemAnim.SetBool("isCompleted", MissionManager.manager.checkIfMissionIsCompleted(mission.missionId));

        Text missionName = newMissionListItem.transform.FindChild("MissionListDetails/TextMissionName").GetComponent<Text>();

        Text missionRewardCash = newMissionListItem.transform.FindChild("MissionListDetails/TextReward").GetComponent<Text>();

        Text missionId = newMissionListItem.transform.FindChild("MissionListDetails/TextID").GetComponent<Text>();

        Text missionRewardRP = newMissionListItem.transform.FindChild("MissionListDetails/TextRPReward").GetComponent<Text>();

        Image roniningItem = newMissionListItem.transform.FindChild("MissionListDetails/RoninjaRonin").GetComponent<Image>();

        Image ninjinging = newMissionListItem.transform.FindChild("MissionListDetails/RoninjaNinja").GetComponent<Image>();

        Image roninjaingItem = newMissionListItem.transform.FindChild("MissionListDetails/RoninjaRoninja").GetComponent<Image>();

        Button justListItem = newMissionListItem.transform.FindChild("MissionListButton").GetComponent<Button>();
        justListItem.interactable = isInteractable;
        // A non-interactable interface overrides the reputation check, so even eligible missions
        // get disabled buttons.
        if (interfaceGroup.interactable == false)
        {
            justListItem.interactable = false;
        }

        missionName.text = mission.getLocalisedMissionName();
        missionRewardCash.text = MissionManager.manager.getCashRewardForMission(mission).ToString();
        missionRewardRP.text = MissionManager.manager.getReputationRewardForMission(mission).ToString();
        missionId.text = mission.missionId.ToString();
        // Both flags light all three icons. A single flag lights only its own icon, and neither
        // flag hides all of them.
        if (mission.canGetNinja && mission.canGetRonin)
        {
            roninjaingItem.enabled = true;
            ninjinging.enabled = true;
            roniningItem.enabled = true;
        }
        else if (mission.canGetNinja)
        {
            roninjaingItem.enabled = false;
            ninjinging.enabled = true;
            roniningItem.enabled = false;
        }
        else if (mission.canGetRonin)
        {
            roninjaingItem.enabled = false;
            ninjinging.enabled = false;
            roniningItem.enabled = true;
        }
        else
        {
            roninjaingItem.enabled = false;
            ninjinging.enabled = false;
            roniningItem.enabled = false;
        }
        // The lambda captures this local, so each button passes its own mission when clicked.
        MissionDetails softCopy = mission;
        justListItem.onClick.AddListener(() =>
        {
            missionListButtonPressed(softCopy);
        });
        MissionListItem listItemScript = newMissionListItem.GetComponent<MissionListItem>();
        if (listItemScript)
        {
            listItemScript.parentCanvas = this;
            listItemScript.mission = softCopy;
            // The ScrollRect is taken from the list parent's parent, so the row prefab depends on
            // that nesting.
            listItemScript.setMailScrollForButton(MissionListItemParent.transform.parent.GetComponent<ScrollRect>());
        }

        if (updateDetailsPanel)
        {
            // Focuses the new row's button so controller navigation starts on the first listed
            // mission, then fills the details panel from it.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(newMissionListItem.transform.FindChild("MissionListButton").gameObject);
            setDetailsFromMission(mission);
        }
    }

    /// <summary>
    /// Rebuilds details only when a different mission is selected, so moving focus back to the
    /// shown mission does nothing.
    /// </summary>
    public void itemSelected(MissionDetails mission, GameObject buttonObject)
    {
        if (currentlyDisplayedMissionId != mission.missionId)
        {
            setDetailsFromMission(mission);
        }
    }

    public void showTerminal(float termId, bool showsLogin)
    {
        // Without a ChildCanvasEnabler on the parent the call does nothing. A false showsLogin
        // leaves shouldLogin as it is; OnDisable is what resets it.
        ChildCanvasEnabler handler = transform.parent.GetComponent<ChildCanvasEnabler>();
        if (handler != null)
        {
            terminalId = termId;
            if (showsLogin == true)
            {
                // Makes the login group visible again before OnEnable triggers its animation.
                loginAnimator.GetComponent<CanvasGroup>().alpha = 1;
                shouldLogin = true;
            }
            handler.setShouldShow(true);
        }
    }

    public void hideTerminal()
    {
        // Audio exit runs before the reference is dropped; acceptMissionPressed relies on reading
        // audioCont before calling this method.
        if (audioCont)
        {
            audioCont.exitTerminal();
        }
        audioCont = null;
        clearMissionListItems();
        transform.parent.GetComponent<ChildCanvasEnabler>().setShouldShow(false);
    }

    private void clearMissionListItems()
    {
        // A vertical normalized position of 1 is the top, so the next list opens scrolled up.
        // Destroy takes effect at the end of the frame, so old rows briefly coexist with rows
        // added in the same frame.
        listScroll.verticalNormalizedPosition = 1;
        foreach (Transform child in MissionListItemParent)
        {
            Destroy(child.gameObject);
        }
    }

    public void missionListButtonPressed(MissionDetails mission)
    {
        // On a controller, focus has already moved the details to the pressed mission, so a press
        // accepts the displayed mission. With a mouse, a click only shows details, and accepting
        // needs the separate accept button.
        if (GameControls.controls.GetInputState() == InputState.Controller)
        {
            if (interfaceGroup.interactable)
            {
                acceptMissionPressed();
            }
        }
        else
        {
            if (currentlyDisplayedMissionId != mission.missionId)
            {
                setDetailsFromMission(mission);
            }
        }
    }

    public void acceptMissionPressed()
    {
        // With no active mission, the terminal trigger is exited and the terminal hidden before
        // the displayed mission is activated. The TerminalColliderScript is read from audioCont
        // before hideTerminal nulls it.
        if(MissionManager.activeMissionObject == null)
        {
            if (audioCont)
            {
                audioCont.GetComponent<TerminalColliderScript>().exitTrigger();
            }
            hideTerminal();
            MissionManager.manager.setMissionWithIdAsActive(currentlyDisplayedMissionId);
        }
        else
        {
            // Otherwise the warning opens and the help bar adds Confirm and Back until one of the
            // warning handlers hides it.
            warningUp = true;
            transform.Find("WarningGroup").GetComponent<Animator>().SetBool("showWarning", true);
            if(null != PLManager.Get())
            {
                PLManager.Get().UIButtonHelpBar.Show(this,
                    PLUI_ButtonHelpBar.EDisplayFlags.Navigation | PLUI_ButtonHelpBar.EDisplayFlags.Confirm |
                    PLUI_ButtonHelpBar.EDisplayFlags.Back | PLUI_ButtonHelpBar.EDisplayFlags.UserName);
            }
        }
    }

    /// <summary>
    /// Clears the warning, cancels the running mission, then follows the same hide-then-activate
    /// order as the direct accept path.
    /// </summary>
    public void confirmChangeLossPressed()
    {
        if(null != PLManager.Get())
        {
            PLManager.Get().UIButtonHelpBar.Hide(this);
        }
        warningUp = false;
        transform.Find("WarningGroup").GetComponent<Animator>().SetBool("showWarning", false);
        MissionManager.manager.cancelCurrentMission();
        hideTerminal();
        MissionManager.manager.setMissionWithIdAsActive(currentlyDisplayedMissionId);
    }

    /// <summary>
    /// Only clears the warning and its help bar entries; the terminal stays open with the same
    /// mission displayed.
    /// </summary>
    public void cancelChangeLossPressed()
    {
        if(null != PLManager.Get())
        {
            PLManager.Get().UIButtonHelpBar.Hide(this);
        }
        warningUp = false;
        transform.Find("WarningGroup").GetComponent<Animator>().SetBool("showWarning", false);
    }

    /// <summary>
    /// Removes all objective rows; the removal is deferred to the end of the frame like other
    /// Destroy calls.
    /// </summary>
    public void clearMissionDetails()
    {
        foreach (Transform item in MissionDetailsParent.Find("MainObjectives"))
        {
            Destroy(item.gameObject);
        }
        foreach (Transform item in MissionDetailsParent.Find("OptionalObjectives"))
        {
            Destroy(item.gameObject);
        }
    }

    public void setDetailsFromMission(MissionDetails mission)
    {
        clearMissionDetails();

        // A completed mission is swapped for its completed record, so the image, texts, rewards
        // and objective states shown come from that record.
        if (MissionManager.manager.checkIfMissionIsCompleted(mission.missionId))
        {
            mission = MissionManager.manager.getCompletedMissionForId(mission.missionId);
        }

        missionImage.sprite = mission.missionImage;
        missionNameText.text = mission.getLocalisedMissionName();
        missionDescriptionText.text = mission.getLocalisedMissionDesc();
        yenNumber.text = MissionManager.manager.getCashRewardForMission(mission).ToString();
        RPNumber.text = MissionManager.manager.getReputationRewardForMission(mission).ToString();

        // Both flags show all three award items with their completion flags. A single flag shows
        // only its item, and neither flag hides all of them.
        if (mission.canGetRonin || mission.canGetNinja)
        {
            if (mission.canGetNinja && mission.canGetRonin)
            {
                ninjaItem.gameObject.SetActive(true);
                roninItem.gameObject.SetActive(true);
                roninjaItem.gameObject.SetActive(true);
                ninjaItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsNinjad(mission.missionId));
                roninItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRonined(mission.missionId));
                roninjaItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRoninjad(mission.missionId));
            }
            else if (mission.canGetNinja)
            {
                ninjaItem.gameObject.SetActive(true);
                roninItem.gameObject.SetActive(false);
                roninjaItem.gameObject.SetActive(false);
                ninjaItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsNinjad(mission.missionId));
            }
            else if (mission.canGetRonin)
            {
                ninjaItem.gameObject.SetActive(false);
                roninItem.gameObject.SetActive(true);
                roninjaItem.gameObject.SetActive(false);
                roninItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRonined(mission.missionId));
            }
        }
        else
        {
            ninjaItem.gameObject.SetActive(false);
            roninItem.gameObject.SetActive(false);
            roninjaItem.gameObject.SetActive(false);
        }

        foreach (MissionObjective primaryObjective in mission.primaryObjectives)
        {
            GameObject mainObjective = Instantiate(mainObjectivePrefab, Vector2.zero, Quaternion.identity) as GameObject;
            // Passing false keeps the prefab's local layout under the objectives group rather than
            // preserving its world position.
            mainObjective.transform.SetParent(MissionDetailsParent.FindChild("MainObjectives"), false);
            mainObjective.transform.localScale = new Vector3(1, 1, 1);
            setObjectiveToggleStateForObjective(mainObjective, primaryObjective, false, mission.isStory, primaryObjective.objectiveId);
        }

        foreach (MissionObjective optionalObjective in mission.optionalObjectives)
        {
            GameObject optionalObjective2 = Instantiate(mainObjectivePrefab, Vector2.zero, Quaternion.identity) as GameObject;
            optionalObjective2.transform.SetParent(MissionDetailsParent.FindChild("OptionalObjectives"), false);
            optionalObjective2.transform.localScale = new Vector3(1, 1, 1);
            // Optional ids are offset by the primary count, so with 3 primary objectives an
            // optional objective with id 4 is shown as 1.
            setObjectiveToggleStateForObjective(optionalObjective2, optionalObjective, true, mission.isStory, optionalObjective.objectiveId - mission.primaryObjectives.Length);
        }

        currentlyDisplayedMissionId = mission.missionId;
    }

    /// <summary>
    /// Sets a row's state trigger from the objective state and configures its icon animator with
    /// optional, side-mission, id, speaker and marker-type values before writing the localised
    /// text.
    /// </summary>
    public void setObjectiveToggleStateForObjective(GameObject tog, MissionObjective obj, bool optional, bool isStory, float objId)
    {
        Animator togOverallAnim = tog.GetComponent<Animator>();
        Animator optIconAnim = tog.transform.FindChild("IconWrapper").GetComponent<Animator>();

        switch (obj.objectiveState)
        {
            case ObjectiveState.undiscovered:
                // An undiscovered objective's row is destroyed; because Destroy is deferred, the
                // rest of this method still runs on it before it disappears.
                Destroy(tog);
                break;

            case ObjectiveState.notStarted:
                tog.GetComponent<Animator>().SetTrigger("disabled");
                break;

            case ObjectiveState.inProgress:
                tog.GetComponent<Animator>().SetTrigger("available");
                break;

            case ObjectiveState.complete:
                tog.GetComponent<Animator>().SetTrigger("completed");
                break;

            // A failed objective uses the same disabled trigger as one not yet started.
            case ObjectiveState.failed:
                tog.GetComponent<Animator>().SetTrigger("disabled");
                break;
        }

        optIconAnim.SetBool("isOptional", optional);
        optIconAnim.SetBool("isSideMission", !isStory);
        optIconAnim.SetFloat("objectiveID", objId);
        optIconAnim.SetFloat("speakerID", (float)obj.speakerId);
        optIconAnim.SetBool("isSideBar", true);

        ObjectiveMarkerType m_markerType = obj.markerType;
        switch (m_markerType)
        {
            case ObjectiveMarkerType.standard:
                optIconAnim.SetTrigger("isStandardObjective");
                break;

            case ObjectiveMarkerType.speaker:
                // Speaker markers set both a bool and a trigger of the same name; the other marker
                // types set only a trigger.
                optIconAnim.SetBool("isSpeaker", true);
                optIconAnim.SetTrigger("isSpeaker");
                break;

            case ObjectiveMarkerType.target:
                optIconAnim.SetTrigger("isTarget");
                break;

            case ObjectiveMarkerType.search:
                optIconAnim.SetTrigger("isSearch");
                break;

            case ObjectiveMarkerType.timed:
                optIconAnim.SetTrigger("isTimed");
                break;

            case ObjectiveMarkerType.cashIn:
                optIconAnim.SetTrigger("isCashIn");
                break;
        }

        tog.transform.Find("IconWrapper/ObjectiveText").GetComponent<Text>().text = obj.getLocalisedObjectiveName();
    }
}
