/*
 * Holds one mission's inspector-set configuration, such as type, ids, rewards, objectives, spawn,
 * camera and restart options, next to runtime checkpoint, inventory and agent-snapshot state. It
 * also turns its ids into localisation keys. Each getLocalised method returns a "FAIL-LOCALE-"
 * string ending in missionId when LocalizableStrings.shared is null or the type has no key.
 * MissionAgentTracker reads shouldntSaveAgentStates and writes agentsAliveState and
 * agentsPositions.
 */
using UnityEngine;

public class MissionDetails : MonoBehaviour {

 
    /// <summary>
    /// Chooses the key scheme in every lookup below and in
    /// MissionObjective.getLocalisedObjectiveName.
    /// </summary>
    public MissionType missionType;
    public int terminalId;
    public int missionId;
    /// <summary>
    /// Appended to the parkour and runner names after the lookup. It is not part of the key.
    /// </summary>
    public int storyMissionSequence;

    public int reputationRequirement;

    public GameObject missionPrefab;

    public Sprite missionImage;

    public string missionName;

    public string missionDescription;

    public string loadInBlurb;

    public bool shouldHideUIStuff;

    public bool shouldRestartAfterRespawnTimer;

    public int walkInTriggerSpeakerId;

    public bool isTriggeredByWalkIn;

    public GameObject walkInTriggerLocation;

    public bool isStory;

    public bool shouldStartWithConversation;

    public Conversation convoToStart;

    public bool shouldShowObjective;

    public GameObject objectiveObjectToShow;

    public bool shouldHideOutposts;

    public int reward;

    public int reputationEarned;

    public bool canGetNinja;

    public bool canGetRonin;

    public MissionObjective[] primaryObjectives;

    public MissionObjective[] optionalObjectives;

    public GameObject defaultSpawnObject;

    public bool shouldAutoStartNextMission = false;

    public int idOfNextMissionToStart;

    public bool shouldHideAcceptedScreen;

    public bool shouldSkipCompletedScreen;


    public bool shouldRotateCamera = false;
    public int cameraRotationInt;

    public bool shouldHaveWireChatBeforeCompletionScreen = false;

    public Conversation convoBeforeComplete;

    public BoxCollider colliderToDisallowCivsIn;

    public AnimatorCustomControlObject controlForNuBabaAgent;

    public Transform objectForNubabaAgentToLookToward;

    public bool shouldIgnoreCoffeeMachines;

    public bool shouldPreventHardRestart;
    public bool shouldPreventCancelAndRestart;

    [HideInInspector]
    public bool ninjaAchieved;

    [HideInInspector]
    public bool roninAchieved;

    [HideInInspector]
    public bool ninjaStatusAtLastCheckpoint;

    [HideInInspector]
    public bool coffeeMachineUnlockedOnce;

    public MissionObjective currentCheckPointObjective;

    public MissionObjective currentAggroCheckPointObjective;

    [HideInInspector]
    public InventoryStatus currentInventoryStatus;

    [HideInInspector]
    public InventoryStatus startingInventoryStatus;

    public bool checkPointActive;

    [HideInInspector]
    public string currentSaveString;

    [HideInInspector]
    public int numberOfProgramaticallyAddedAgents = 0;

    [HideInInspector]
    public Vector3 latestSpawnPoint;

    /// <summary>
    /// When true, MissionAgentTracker.saveAgentStateToMission marks every agent alive and leaves
    /// every position at zero.
    /// </summary>
    public bool shouldntSaveAgentStates = false;

    /// <summary>
    /// Indexed like MissionAgentTracker.agents. A slot whose agent was destroyed is saved as false.
    /// </summary>
    [HideInInspector]
    public bool[] agentsAliveState;

    [HideInInspector]
    public Vector3[] agentsPositions;

    /// <summary>
    /// Bespoke missions use a per-id key. Parkour and runner use one shared key and append
    /// storyMissionSequence with no separator, so sequence 4 gives the parkour text followed by
    /// "4". nuBabaClear uses one fixed key.
    /// </summary>
    public string getLocalisedMissionName() {
        if (LocalizableStrings.shared != null) {
            switch (missionType) {
                case MissionType.bespoke:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONNAME_" + missionId);
                case MissionType.parkourGeneric:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONNAME_PARKOUR")+ storyMissionSequence;
                case MissionType.runnerTakeDownGeneric:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONNAME_RUNNER") + storyMissionSequence;
                case MissionType.nuBabaClear:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONNAME_NUBABA");
            }
        }
        return "FAIL-LOCALE-MN_" + missionId;
    }

    /// <summary>
    /// Only bespoke missions get an id-specific description. The generic types share one
    /// description per type.
    /// </summary>
    public string getLocalisedMissionDesc() {
        if (LocalizableStrings.shared != null) {
            switch (missionType) {
                case MissionType.bespoke:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONDESC_" + missionId);
                case MissionType.parkourGeneric:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONDESC_PARKOUR");
                case MissionType.runnerTakeDownGeneric:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONDESC_RUNNER");
                case MissionType.nuBabaClear:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONDESC_NUBABA");
            }
        }
        return "FAIL-LOCALE-MD_" + missionId;
    }

    /// <summary>
    /// Only bespoke missions have a blurb key. The other types break out of the switch into the
    /// fallback, so they return "FAIL-LOCALE-MB_" plus missionId even when strings are loaded.
    /// </summary>
    public string getLocalisedMissionBlurb() {
        if (LocalizableStrings.shared != null) {
            switch (missionType) {
                case MissionType.bespoke:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONBLURB_" + missionId);
                case MissionType.parkourGeneric:
                    break;
                case MissionType.runnerTakeDownGeneric:
                    break;
                case MissionType.nuBabaClear:
                    break;
            }
        }
        return "FAIL-LOCALE-MB_" + missionId;
    }

    /// <summary>
    /// No type switch here, so every mission type looks up a key built from missionId.
    /// </summary>
    public string getLocalisedMissionPrerequisites() {
        if (LocalizableStrings.shared != null) {
            return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONPREQ_" + missionId);
        } 
        return "FAIL-LOCALE-MP_" + missionId;
    }

    /// <summary>
    /// No lookup is made, yet a null LocalizableStrings.shared still gives the invalid-type text
    /// even for a known type. Example: bespoke mission 7 with strings loaded returns "7".
    /// </summary>
    public string getMissionPresencePostfix() {
        if (LocalizableStrings.shared != null) {
            switch (missionType) {
                case MissionType.bespoke:
                    return missionId.ToString();
                case MissionType.parkourGeneric:
                    return "PARKOUR";
                case MissionType.runnerTakeDownGeneric:
                    return "RUNNER";
                case MissionType.nuBabaClear:
                    return "NUBABA";
            }
        }
        return "FAIL-INVALID-MISSIONTYPE: " + missionType.ToString() + " mission: " + missionId;
    }


}
