/*
 * Serializable per-objective data whose objectiveType decides which reference field matters:
 * triggerCollider, locateTarget, killTarget or clearGroup. initObjective hands this object to the
 * matching scene component so that component can refer back to it. A locate objective instead gets
 * a click handler that asks parentMission to complete it. parentMission also supplies the mission
 * type and id used to build the localised objective name.
 */
using UnityEngine;

[System.Serializable]
public class MissionObjective  {

    public string objectiveName;

    public int objectiveId;

    public ObjectiveState objectiveState;

    public ObjectiveType objectiveType;

    public ObjectiveMarkerType markerType;

    public int speakerId;

    public bool isSkippable;

    public Collider triggerCollider; //type - trigger

    public GameObject locateTarget; //type - locate

    public GameObject killTarget; //type - kill

    public KillObjectiveType killType;

    public GameObject clearGroup; //type - clear

    public GameObject mapMarkerLocation;

    public bool shouldShowGroundMarker;

    public float mapMarkerRadius;

    public bool isCheckPoint;

    public bool checkPointDoesntSaveProgress = false;

    public bool isAggroDependentCheckpoint;

    public GameObject[] areasToHideAtCheckPoint;

    public GameObject[] areasToHideRespawnAtCheckPoint;

    public GameObject[] areasToRevealAtCheckPoint;

    public bool triggersConversation;

    public Conversation convoToTrigger;

    public bool shouldShowNextObjective;

    public GameObject nextObjectiveObjectToShow;

    public bool shouldRotateCameraOnCompletion = false;

    public int cameraRotationInt;

    public GameObject checkPointSpawn;

    /// <summary>
    /// The locate click handler reads this field when the click fires, not when initObjective runs.
    /// </summary>
    public MissionActions parentMission;

    /// <summary>
    /// Each case does nothing when its reference or the expected component is missing. In the
    /// locate case, every call adds another AgentClickedScript to the armature.
    /// </summary>
    public void initObjective() {

        switch (objectiveType) {
            case ObjectiveType.trigger:
                if (triggerCollider != null) {
                    ObjectiveTrigger trigger = triggerCollider.GetComponent<ObjectiveTrigger>();
                    if (trigger) {
                        trigger.triggerObjective = this;
                    }
                }
                break;

            case ObjectiveType.locate:

                if (locateTarget != null) {

                    GameObject armature = null;

                    // The armature is the target itself when it is named "Armature", otherwise a
                    // direct child with that name.
                    if (locateTarget.name == "Armature") {
                        armature = locateTarget;

                    } else {
                        Transform armTran = locateTarget.transform.FindChild("Armature");
                        if (armTran != null) {
                            armature = armTran.gameObject;
                        }
                    }

                    if (armature != null) {
                        AgentClickedScript agentClick = armature.AddComponent<AgentClickedScript>();
                        // A click forwards this objective's id to the parent mission, which
                        // decides whether it completes.
                        agentClick.clickedEvent = () => {
                            parentMission.tryToCompleteObjective(objectiveId);
                        };




                        // The lookup is on the armature, not on the locateTarget root.
                        TargetPathing tp = armature.GetComponent<TargetPathing>();

                        if (tp) {
                            tp.locateObjective = this;
                        }
                    }
                }

                break;

            case ObjectiveType.kill:
                if (killTarget != null) {
                    // Tries the root first and then the Armature child. Unlike the locate case, no
                    // click handler is added.
                    TargetPathing tp = killTarget.GetComponent<TargetPathing>();
                    if (tp) {
                        tp.killObjective = this;
                    } else
                    {

                        Transform armTran = killTarget.transform.FindChild("Armature");
                        if (armTran != null)
                        {
                            TargetPathing tpArm = armTran.GetComponent<TargetPathing>();

                            if (tpArm)
                            {
                                tpArm.killObjective = this;
                            }
                        }

                    }
                }
                break;

            case ObjectiveType.clear:
                if (clearGroup != null) {
                    // The ClearObjective must sit on the clearGroup object itself. Children are
                    // not searched.
                    ClearObjective co = clearGroup.GetComponent<ClearObjective>();
                    if (co) {
                        co.clearObjective = this;
                    }
                }
                break;
        }
    }

    public string getLocalisedObjectiveName() {
        // Keys are built from ids. Bespoke mission 12, objective 3 gives "VELVELOR_MISSIONOBJ_12_3".
        // Generic types share keys by objective id alone. A missing link or any other mission type
        // gives "FAIL-LOCALE-MObj_" plus the id.
        if ((parentMission != null) && (parentMission.mission != null) && (LocalizableStrings.shared != null)) {
            switch (parentMission.mission.missionType) {
                case MissionType.bespoke:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONOBJ_" + parentMission.mission.missionId + "_" + objectiveId);
                case MissionType.parkourGeneric:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONOBJ_PARKOUR_" + objectiveId);
                case MissionType.runnerTakeDownGeneric:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONOBJ_RUNNER_" + objectiveId);
                case MissionType.nuBabaClear:
                    return LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONOBJ_NUBABA_" + objectiveId);
            }
        }
        return "FAIL-LOCALE-MObj_" + objectiveId;
    }
}
