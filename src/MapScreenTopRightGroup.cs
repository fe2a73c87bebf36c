/*
 * Fills the map screen's top-right panel each time it is enabled. When no mission is active and
 * the current story mission is not completed, it shows that mission's localized name and
 * description. If the mission's prerequisites are unmet, it also shows the reason and sets the
 * locked flag. The side-story and terminal mission counts are refreshed whenever MissionManager
 * exists. OnDisable clears both animator flags, so the next enable starts hidden and unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScreenTopRightGroup : MonoBehaviour
{
    public static MapScreenTopRightGroup shared;

    private Text missionName;
    private Text missionDesc;
    private Text missionPreqReasons;

    private Text sideMissionCount;
    private Text terminalMissionCount;
    private Animator anim;

    void Awake()
    {
        shared = this;
        missionName = transform.FindChild("VerticalLayoutGroup/MissionNameText").GetComponent<Text>();
        missionDesc = transform.FindChild("VerticalLayoutGroup/MissionDescriptionText").GetComponent<Text>();
        missionPreqReasons = transform.FindChild("VerticalLayoutGroup/LockedDescriptionText").GetComponent<Text>();
        
        sideMissionCount = transform.FindChild("VerticalLayoutGroup/SideStoriesHeader/SideStoryNumber").GetComponent<Text>();
        terminalMissionCount = transform.FindChild("VerticalLayoutGroup/TerminalMissionHeader/TerminalMissionNumber").GetComponent<Text>();
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        if (MissionManager.manager != null) {
            if (MissionManager.activeMissionObject == null &&
                MissionManager.manager.currentStoryMission != null &&
                !MissionManager.manager.checkIfMissionIsCompleted(MissionManager.manager.currentStoryMission.missionId)) {
                missionName.text = MissionManager.manager.currentStoryMission.getLocalisedMissionName();
                missionDesc.text = MissionManager.manager.currentStoryMission.getLocalisedMissionDesc();
                MissionPrerequisites prereqs = MissionManager.manager.currentStoryMission.missionPrefab.GetComponent<MissionPrerequisites>();
                // A mission prefab without MissionPrerequisites is treated as unlocked.
                if (prereqs && !prereqs.getPrerequisitesMet()) {
                    missionPreqReasons.text = prereqs.getPrerequisitesFailedReason();
                    anim.SetBool("mainMissionLocked",true);
                }
                anim.SetBool("showMainMissionDetails", true);
            }
            // Concatenating with string.Empty turns the integer count into text.
            sideMissionCount.text = string.Empty + MissionManager.manager.getNumberOfAvailableSideQuestMissions();
            terminalMissionCount.text = string.Empty + MissionManager.manager.getNumberOfAvailableTerminalMissions();
        }
    }

    void OnDisable()
    {
        // The flags are reset only when the animator is initialized.
        if (anim.isInitialized) {
            anim.SetBool("mainMissionLocked", false);
            anim.SetBool("showMainMissionDetails", false);
        }
    }
}
