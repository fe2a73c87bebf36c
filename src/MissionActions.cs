using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Collections;

/// <summary>
/// Base of every mission's script (the M_*_MissionActions) and of the arena modes. It sits on the
/// mission prefab that MissionManager spawns, which sets mission (the details and their
/// objectives) and isRestarting before calling startMission. Primary objectives run in order: an
/// objective completes only while it is in progress, the next primary then starts, and the last
/// primary completes the mission. Optional objectives run alongside.
/// </summary>
public class MissionActions : MonoBehaviour
{
    [HideInInspector]
    public MissionDetails mission;

    /// <summary>
    /// True when the mission was restarted rather than accepted, so intros can be skipped.
    /// </summary>
    [HideInInspector]
    public bool isRestarting;

    /// <summary>
    /// The wrappers that show the conversation and wire chat canvases; null when the scene has
    /// no such canvas.
    /// </summary>
    [HideInInspector]
    public GameObject conversationCanvasWrapper;
    [HideInInspector]
    public GameObject wireChatCanvasWrapper;

    /// <summary>
    /// The HUD canvases that hideGuiStuff and showGuiStuff switch off and on.
    /// </summary>
    [HideInInspector]
    public GameObject singlePlayerCanvas;
    [HideInInspector]
    public GameObject onScreenButtonsCanvas;
    [HideInInspector]
    public GameObject emotionGuiCanvas;

    public virtual void Awake()
    {
        if (InWorldConversationCanvas.shared != null)
        {
            conversationCanvasWrapper = InWorldConversationCanvas.shared.transform.parent.gameObject;
        }
        if (WireChatCanvas.shared != null)
        {
            wireChatCanvasWrapper = WireChatCanvas.shared.transform.parent.gameObject;
        }
        singlePlayerCanvas = GameObject.Find("00_BasicFunctionality/CanvasSinglePlayer");
        onScreenButtonsCanvas = GameObject.Find("OnScreenButtonsCanvas");
        emotionGuiCanvas = GameObject.Find("EmotionGuiCanvas");
    }

    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// The player loses the ninja rating as soon as anything is aggroed on them.
    /// </summary>
    public virtual void Update()
    {
        if (mission != null && mission.ninjaAchieved && PlayerAggroManager.manager != null && PlayerAggroManager.manager.isAggroed)
        {
            mission.ninjaAchieved = false;
        }
    }

    /// <summary>
    /// Links the objectives to this mission and the world, then shows the mission-accepted screen
    /// (which sets up the objective display when closed) or, for a restart or a mission that
    /// hides it, the objective display at once.
    /// </summary>
    public virtual void startMission()
    {
        foreach (MissionObjective objective in allObjectives())
        {
            objective.parentMission = this;
            objective.initObjective();
        }

        if (!isRestarting && !mission.shouldHideAcceptedScreen && MissionAcceptedScreen.shared != null)
        {
            if (MissionAcceptedScreen.shared.detailsBar != null)
            {
                MissionAcceptedScreen.shared.detailsBar.showMissionAccepted = true;
            }
            MissionAcceptedScreen.shared.transform.parent.GetComponent<ChildCanvasEnabler>().setShouldShow(true);
        }
        else
        {
            initObjectiveCanvas();
        }
    }

    /// <summary>
    /// Shows the objectives in progress and their map markers.
    /// </summary>
    public void initObjectiveCanvas()
    {
        if (MissionUpdate.shared != null)
        {
            MissionUpdate.shared.showObjectivesForMission(this);
            MissionUpdate.shared.processMapMarkers();
        }
    }

    MissionObjective[] allObjectives()
    {
        MissionObjective[] all = new MissionObjective[mission.primaryObjectives.Length + mission.optionalObjectives.Length];
        mission.primaryObjectives.CopyTo(all, 0);
        mission.optionalObjectives.CopyTo(all, mission.primaryObjectives.Length);
        return all;
    }

    public MissionObjective getObjectiveWithId(int objId)
    {
        foreach (MissionObjective objective in allObjectives())
        {
            if (objective.objectiveId == objId)
            {
                return objective;
            }
        }
        return null;
    }

    /// <summary>
    /// Completes the objective if it is in progress and returns whether it did. An objective
    /// that asks for it turns the camera; a checkpoint objective records the checkpoint; the next
    /// primary objective starts, and completing the last primary completes the mission.
    /// </summary>
    public virtual bool tryToCompleteObjective(int objId)
    {
        return finishObjective(objId, ObjectiveState.complete);
    }

    /// <summary>
    /// Passes over an objective in progress without completing it (e.g. a stealth objective once
    /// the player is spotted); the mission moves on as if it had completed.
    /// </summary>
    public bool tryToSkipObjective(int objId)
    {
        return finishObjective(objId, ObjectiveState.skipped);
    }

    /// <summary>
    /// A kill objective counts only for its kind of kill (any weapon, or the one asked for) made
    /// by the local player.
    /// </summary>
    public bool tryToCompleteKillObjective(int objId, KillObjectiveType killType, NetworkInstanceId killerId)
    {
        MissionObjective objective = getObjectiveWithId(objId);
        if (objective == null)
        {
            return false;
        }
        if (objective.killType != KillObjectiveType.anyWeaponKill && objective.killType != killType)
        {
            return false;
        }
        GameObject killer = ClientScene.FindLocalObject(killerId);
        if (killer == null || !killer.GetComponent<NetworkIdentity>().isLocalPlayer)
        {
            return false;
        }
        return tryToCompleteObjective(objId);
    }

    bool finishObjective(int objId, ObjectiveState endState)
    {
        MissionObjective objective = getObjectiveWithId(objId);
        if (objective == null || objective.objectiveState != ObjectiveState.inProgress)
        {
            return false;
        }
        objective.objectiveState = endState;

        if (objective.shouldRotateCameraOnCompletion && MainCameraController.controller != null)
        {
            MainCameraController.controller.autoSwivelToCorrectRotation(objective.cameraRotationInt);
        }

        if (objective.isCheckPoint)
        {
            recordCheckPoint(objective);
        }
        if (objective.triggersConversation && objective.convoToTrigger != null && wireChatCanvasWrapper != null)
        {
            WireChatCanvas.shared.convo = objective.convoToTrigger;
            WireChatCanvas.shared.initChat();
        }

        int index = System.Array.IndexOf(mission.primaryObjectives, objective);
        if (index != -1)
        {
            if (index + 1 < mission.primaryObjectives.Length)
            {
                mission.primaryObjectives[index + 1].objectiveState = ObjectiveState.inProgress;
            }
            else
            {
                completeMission();
                return true;
            }
        }
        if (MissionUpdate.shared != null)
        {
            MissionUpdate.shared.showObjectivesForMission(this);
            MissionUpdate.shared.processMapMarkers();
        }
        return true;
    }

    void recordCheckPoint(MissionObjective objective)
    {
        if (objective.checkPointDoesntSaveProgress)
        {
            return;
        }
        mission.checkPointActive = true;
        mission.currentCheckPointObjective = objective;
        mission.ninjaStatusAtLastCheckpoint = mission.ninjaAchieved;
        if (objective.checkPointSpawn != null)
        {
            mission.latestSpawnPoint = objective.checkPointSpawn.transform.position;
        }
    }

    /// <summary>
    /// The ronin rating needs every tracked agent of the mission down; then MissionManager
    /// records and ends the mission.
    /// </summary>
    public virtual void completeMission()
    {
        MissionAgentTracker tracker = GetComponent<MissionAgentTracker>();
        mission.roninAchieved = mission.canGetRonin && tracker != null && tracker.checkIfAllAgentsAreDead();
        MissionManager.manager.completeCurrentMission();
    }

    /// <summary>
    /// Ends the mission without credit. Missions override it to undo their own state first.
    /// </summary>
    public virtual void cancelCallback()
    {
        MissionManager.manager.endCurrentMissionWithoutCompletion();
    }

    /// <summary>
    /// Runs just before the mission object is destroyed (completion, cancel or restart): the
    /// objective display and mission markers go.
    /// </summary>
    public virtual void clearBeforeDeletion()
    {
        clearObjectivesManually();
    }

    /// <summary>
    /// Takes the objective display and the mission's map markers down.
    /// </summary>
    public void clearObjectivesManually()
    {
        if (MissionUpdate.shared != null)
        {
            MissionUpdate.shared.clearObjectives();
        }
        if (OnScreenMarkerManager.manager != null)
        {
            OnScreenMarkerManager.manager.clearMissionMarkers();
        }
    }

    public void hideGuiStuff()
    {
        setGuiActive(false);
    }

    public void showGuiStuff()
    {
        setGuiActive(true);
    }

    void setGuiActive(bool active)
    {
        if (singlePlayerCanvas != null)
        {
            singlePlayerCanvas.SetActive(active);
        }
        if (onScreenButtonsCanvas != null)
        {
            onScreenButtonsCanvas.SetActive(active);
        }
        if (emotionGuiCanvas != null)
        {
            emotionGuiCanvas.SetActive(active);
        }
    }

    /// <summary>
    /// Coroutine: runs the action after the given seconds of game time.
    /// </summary>
    public IEnumerator waitBeforeContinuing(float seconds, UnityAction action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
