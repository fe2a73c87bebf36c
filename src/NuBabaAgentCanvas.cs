/*
 * Shows one mission's image, texts, rewards, ninja/ronin/roninja items and objective rows on a
 * canvas that its parent ChildCanvasEnabler shows and hides. showMission stores the looked-up
 * mission in missionBeingShowed and asks the parent to show. OnEnable then fills the panel, picks
 * a random greeting, pauses single-player play, and either waits 3 real seconds before the intro
 * or first runs the opening conversation. Update acts on controller back/jump only after
 * introFinished has set finishedIntro; accepting activates the mission and hides the terminal.
 * OnDisable resumes play and clears the stored mission, so every opening needs a fresh showMission
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NuBabaAgentCanvas : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static NuBabaAgentCanvas shared;
    /// <summary>
    /// True from OnEnable until OnDisable, and checked by Update before any input is handled.
    /// </summary>
    public static bool isShowing;
    /// <summary>
    /// Cleared in OnEnable and set by introFinished or OnDisable; controller input is ignored while
    /// it is false.
    /// </summary>
    public bool finishedIntro;
    //UI
    ScrollRect detailsScroll;
    int currentlyDisplayedMissionId;
    GameObject lastSelectedObject;

    /// <summary>
    /// Cloned once per objective row in setDetailsFromMission. It needs an Animator and an
    /// IconWrapper child that has its own Animator and an ObjectiveText Text.
    /// </summary>
    public GameObject mainObjectivePrefab;
    public GameObject optionalObjectivePrefab;

    /// <summary>
    /// Root for the detail widgets; Awake and setDetailsFromMission look up fixed child paths under
    /// it, including MainObjectives and OptionalObjectives.
    /// </summary>
    public Transform MissionDetailsParent;

    Text greetingText;

    //References

    Image missionImage;

    Text missionNameText;
    Text missionDescriptionText;

    Text yenNumber;
    Text RPNumber;

    Transform ninjaItem;
    Transform roninItem;
    Transform roninjaItem;

    Animator ninjaItemAnim;
    Animator roninItemAnim;
    Animator roninjaItemAnim;

    /// <summary>
    /// Handed to WireChatCanvas the first time the missions are opened, before the intro animation
    /// is triggered.
    /// </summary>
    public Conversation openingConvo;

    private Animator canvasAnim;
    /// <summary>
    /// Set by showMission and cleared in OnDisable; OnEnable and acceptMissionPressed both read it.
    /// </summary>
    private MissionDetails missionBeingShowed;
    /// <summary>
    /// Localisation codes; one is chosen at random for the greeting bubble on each opening that has
    /// a mission.
    /// </summary>
    public string[] greetingCodes;

    /// <summary>
    /// Caches every widget by hierarchy path. A renamed child makes Find return null, and the
    /// chained GetComponent then throws.
    /// </summary>
    void Awake() {
        shared = this;
        this.detailsScroll = this.transform.Find("DetailsGroup/MissionDetailsHolder/ScrollArea").GetComponent<ScrollRect>();
        this.missionImage = MissionDetailsParent.FindChild("MissionImage").GetComponent<Image>();
        this.missionNameText = MissionDetailsParent.FindChild("MissionMainTexts/MissionNameText").GetComponent<Text>();
        this.missionDescriptionText = MissionDetailsParent.FindChild("MissionMainTexts/MissionDescriptionText").GetComponent<Text>();
        this.yenNumber = MissionDetailsParent.FindChild("AwardsGroup/AwardsLayout/YenNumber").GetComponent<Text>();
        this.RPNumber = MissionDetailsParent.FindChild("AwardsGroup/AwardsLayout/RPNumber").GetComponent<Text>();
        this.ninjaItem = MissionDetailsParent.FindChild("AwardsGroup/Item_Ninja");
        this.roninItem = MissionDetailsParent.FindChild("AwardsGroup/Item_Ronin");
        this.roninjaItem = MissionDetailsParent.FindChild("AwardsGroup/Item_Roninja");
        this.ninjaItemAnim = this.ninjaItem.GetComponent<Animator>();
        this.roninItemAnim = this.roninItem.GetComponent<Animator>();
        this.roninjaItemAnim = this.roninjaItem.GetComponent<Animator>();
        this.greetingText = transform.Find("FaceGroup/Mask/Bubble1/BubbleWrapper/Bubble_Text").GetComponent<Text>();
        this.canvasAnim = this.GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update() {
        // Gating on finishedIntro means a back or jump press during the intro neither hides nor
        // accepts.
        if (NuBabaAgentCanvas.isShowing && this.finishedIntro == true) {
            if (GameControls.controls.GetInputState() == InputState.Controller) {
                if (GameControls.controls.backButtonPressed()) {
                    // Sets the lock flag on KeyLocking before acting, and return ends handling
                    // after a single action in this frame.
                    KeyLocking.shared.skinLocked = true;
                    this.hideTerminal();
                    return;
                } else if (GameControls.controls.begunJump()) {
                    KeyLocking.shared.jumpLocked = true;
                    this.acceptMissionPressed();
                    return;
                }
            }
        }
    }

    void OnEnable() {
        NuBabaAgentCanvas.isShowing = true;
        finishedIntro = false;
        // Only single-player games pause, and pauseForObserver is paired with resumeForObserver in
        // OnDisable using this instance.
        if (ApplicationModel.gameType == GameType.singlePlayer && GamePauseController.controller != null) {
            GamePauseController.controller.pauseForObserver(this);
        }

        if (this.missionBeingShowed != null) {
            this.setDetailsFromMission(this.missionBeingShowed);
            if (this.greetingCodes.Length > 0) {
                // The int overload of Range excludes its upper bound, so with 3 codes val is 0, 1
                // or 2.
                int val = UnityEngine.Random.Range(0, this.greetingCodes.Length);
                this.greetingText.text = LocalizableStrings.shared.getStringForStringCode(this.greetingCodes[val]);
            }

            // Without a StoryEventController no intro trigger is set here, and finishedIntro stays
            // false until introFinished or OnDisable.
            if (StoryEventController.controller != null) {
                if (StoryEventController.controller.nuBabaMissionsOpened == true) {
                    // The missions were already opened before, so the intro is played after a
                    // delay.
                    this.StartCoroutine(waitBeforeShowingHostScreen());
                } else {
                    // On the first opening the conversation runs first; its post action triggers
                    // the intro and records that the missions have been opened, so later openings
                    // take the delayed path.
                    WireChatCanvas.shared.convo = this.openingConvo;
                    WireChatCanvas.shared.postConvoAction = () => {
                        canvasAnim.SetTrigger("intro");
                        StoryEventController.controller.nuBabaMissionsOpened = true;
                    };
                    WireChatCanvas.shared.initChat();
                }
            }
        }
    }

    /// <summary>
    /// Measures time with realtimeSinceStartup, so the 3-second wait does not depend on
    /// Time.timeScale. Each yield waits one frame.
    /// </summary>
    IEnumerator waitBeforeShowingHostScreen() {

        float delay = 3f;
        float timeAtStart = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - timeAtStart < delay) {
            yield return false;
        }
        canvasAnim.SetTrigger("intro");
    }

    void OnDisable() {
        NuBabaAgentCanvas.isShowing = false;
        // finishedIntro is left true here, and OnEnable clears it again on the next opening.
        finishedIntro = true;
        if (ApplicationModel.gameType == GameType.singlePlayer && GamePauseController.controller != null) {
            GamePauseController.controller.resumeForObserver(this);
        }

        missionBeingShowed = null;
    }

    /// <summary>
    /// Hides through the parent ChildCanvasEnabler instead of deactivating this object directly;
    /// the parent must have that component.
    /// </summary>
    public void hideTerminal() {
        this.transform.parent.GetComponent<ChildCanvasEnabler>().setShouldShow(false);
    }

    public void acceptMissionPressed() {
        // Reads missionBeingShowed, which must still be set; OnDisable clears it.
        MissionManager.manager.setMissionWithIdAsActive(this.missionBeingShowed.missionId);

        this.hideTerminal();


    }

    /// <summary>
    /// Does nothing if the parent has no ChildCanvasEnabler or the id matches no mission. Otherwise
    /// it stores the mission before requesting the show, because OnEnable reads missionBeingShowed.
    /// </summary>
    public void showMission(int missionId) {
        ChildCanvasEnabler enableWrapper = this.transform.parent.GetComponent<ChildCanvasEnabler>();
        if (enableWrapper != null) {
            MissionDetails mission = MissionManager.manager.getMissionForMissionId(missionId);
            if (mission != null) {
                this.missionBeingShowed = mission;
                enableWrapper.setShouldShow(true);
            }
        }
    }

    public void introFinished() {
        // This is the only setter besides OnDisable, and it unlocks the controller actions in
        // Update.
        this.finishedIntro = true;
    }

    /// <summary>
    /// Removes the old rows, swaps in the completed record when the mission is done, then fills
    /// texts, rewards, reward items and one row per objective. Finally it records the shown mission
    /// id.
    /// </summary>
    public void setDetailsFromMission(MissionDetails mission) {
        this.clearMissionDetails();
        if (MissionManager.manager.checkIfMissionIsCompleted(mission.missionId) == true) {
            // A completed mission is shown from the record returned by getCompletedMissionForId,
            // including that record's objectives.
            mission = MissionManager.manager.getCompletedMissionForId(mission.missionId);

        }
        this.missionImage.sprite = mission.missionImage;
        this.missionNameText.text = mission.getLocalisedMissionName();
        this.missionDescriptionText.text = mission.getLocalisedMissionDesc();

        this.yenNumber.text = MissionManager.manager.getCashRewardForMission(mission).ToString();
        this.RPNumber.text = MissionManager.manager.getReputationRewardForMission(mission).ToString();
        // The roninja item appears only when both ninja and ronin are possible. For example,
        // ninja-only shows just the ninja item, and its roninjaItemComplete bool reports whether
        // that result was earned.
        if (mission.canGetRonin == true || mission.canGetNinja == true) {
            if (mission.canGetNinja == true && mission.canGetRonin == true) {
                this.ninjaItem.gameObject.SetActive(true);
                this.roninItem.gameObject.SetActive(true);
                this.roninjaItem.gameObject.SetActive(true);
                this.ninjaItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsNinjad(mission.missionId));
                this.roninItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRonined(mission.missionId));
                this.roninjaItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRoninjad(mission.missionId));
            } else if (mission.canGetNinja == true) {
                this.ninjaItem.gameObject.SetActive(true);
                this.roninItem.gameObject.SetActive(false);
                this.roninjaItem.gameObject.SetActive(false);
                this.ninjaItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsNinjad(mission.missionId));
            } else if (mission.canGetRonin == true) {
                this.ninjaItem.gameObject.SetActive(false);
                this.roninItem.gameObject.SetActive(true);
                this.roninjaItem.gameObject.SetActive(false);
                this.roninItemAnim.SetBool("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRonined(mission.missionId));
            }
        } else {
            this.ninjaItem.gameObject.SetActive(false);
            this.roninItem.gameObject.SetActive(false);
            this.roninjaItem.gameObject.SetActive(false);
        }

        foreach (MissionObjective obj in mission.primaryObjectives) {
            // Each row is parented with worldPositionStays false and rescaled to 1, so it takes
            // the layout of its list.
            GameObject objectiveRow = UnityEngine.Object.Instantiate(this.mainObjectivePrefab, new Vector3(0f, 0f), Quaternion.identity) as GameObject;
            objectiveRow.transform.SetParent(this.MissionDetailsParent.FindChild("MainObjectives"), false);
            objectiveRow.transform.localScale = new Vector3(1f, 1f, 1f);
            // Primary rows pass objectiveId unchanged as the icon's objectiveID.
            this.setObjectiveToggleStateForObjective(objectiveRow, obj, false, mission.isStory, obj.objectiveId);
        }

        foreach (MissionObjective obj in mission.optionalObjectives) {
            GameObject objectiveRow = UnityEngine.Object.Instantiate(this.mainObjectivePrefab, new Vector3(0f, 0f), Quaternion.identity) as GameObject;
            objectiveRow.transform.SetParent(this.MissionDetailsParent.FindChild("OptionalObjectives"), false);
            objectiveRow.transform.localScale = new Vector3(1f, 1f, 1f);
            // Optional ids are shifted down by the primary count; with 3 primary objectives,
            // optional objectiveId 4 is shown as 1.
            this.setObjectiveToggleStateForObjective(objectiveRow, obj, true, mission.isStory, obj.objectiveId - mission.primaryObjectives.Length);
        }
        this.currentlyDisplayedMissionId = mission.missionId;
    }

    /// <summary>
    /// Unity's Destroy is deferred until the end of the frame, so the old rows are still children
    /// while new rows are added in the same call.
    /// </summary>
    public void clearMissionDetails() {
        foreach (Transform t in this.MissionDetailsParent.Find("MainObjectives")) {
            UnityEngine.Object.Destroy(t.gameObject);
        }
        foreach (Transform t in this.MissionDetailsParent.Find("OptionalObjectives")) {
            UnityEngine.Object.Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Picks the row's state trigger, then sets the icon animator's flags, numbers and marker
    /// trigger, and finally the localised objective text.
    /// </summary>
    public void setObjectiveToggleStateForObjective(GameObject tog, MissionObjective obj, bool optional, bool isStory, float objId) {
        Animator anim = tog.GetComponent<Animator>();
        Animator iconAnim = tog.transform.FindChild("IconWrapper").GetComponent<Animator>();
        switch (obj.objectiveState) {
            case ObjectiveState.undiscovered:
                // Destroy is deferred, so the remaining setup below still runs on this row before
                // it disappears.
                UnityEngine.Object.Destroy(tog);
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
            // Failed objectives use the same disabled look as not-started ones.
            case ObjectiveState.failed:
                tog.GetComponent<Animator>().SetTrigger("disabled");
                break;
        }
        iconAnim.SetBool("isOptional", optional);
        iconAnim.SetBool("isSideMission", !isStory);
        // objId arrives as a float and drives the icon's objectiveID parameter, for example the
        // shifted optional number.
        iconAnim.SetFloat("objectiveID", objId);
        iconAnim.SetFloat("speakerID", (float)obj.speakerId);
        iconAnim.SetBool("isSideBar", true);
        switch (obj.markerType) {
            case ObjectiveMarkerType.standard:
                iconAnim.SetTrigger("isStandardObjective");
                break;
            case ObjectiveMarkerType.speaker:
                // The speaker marker sets both a bool and a trigger named isSpeaker.
                iconAnim.SetBool("isSpeaker", true);
                iconAnim.SetTrigger("isSpeaker");
                break;
            case ObjectiveMarkerType.target:
                iconAnim.SetTrigger("isTarget");
                break;
            case ObjectiveMarkerType.search:
                iconAnim.SetTrigger("isSearch");
                break;
            case ObjectiveMarkerType.timed:
                iconAnim.SetTrigger("isTimed");
                break;
            case ObjectiveMarkerType.cashIn:
                iconAnim.SetTrigger("isCashIn");
                break;
        }
        tog.transform.Find("IconWrapper/ObjectiveText").GetComponent<Text>().text = obj.getLocalisedObjectiveName();
    }

}
