using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the game's missions: the details of every mission, the one running now (its details and
/// its spawned prefab), and the record of completed, ninja'd, ronin'd and roninja'd missions,
/// which is read from and written to the save slot's StatusTracker. The current story mission is
/// the uncompleted story mission with the lowest storyMissionSequence.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public static MissionManager manager;

    public static MissionDetails activeMissionDetails;
    public static GameObject activeMissionObject;

    public MissionDetails[] availableMissionDetails = new MissionDetails[0];

    [HideInInspector]
    public List<int> listOfCompletedIds = new List<int>();
    [HideInInspector]
    public List<int> listOfNinjadIds = new List<int>();
    [HideInInspector]
    public List<int> listOfRoninedIds = new List<int>();
    [HideInInspector]
    public List<int> listOfRoninjadIds = new List<int>();
    [HideInInspector]
    public List<MissionDetails> listOfCompletedDetails = new List<MissionDetails>();

    [HideInInspector]
    public MissionDetails currentStoryMission;

    /// <summary>
    /// While set, shop counters and mission terminals ignore the player.
    /// </summary>
    [HideInInspector]
    public bool terminalsDisabled;

    void Awake()
    {
        manager = this;
        activeMissionDetails = null;
        activeMissionObject = null;
        loadStatus();
        setCurrentStoryMission();
    }

    void OnDestroy()
    {
        if (manager == this)
        {
            manager = null;
            activeMissionDetails = null;
            activeMissionObject = null;
        }
    }

    #region Record

    void loadStatus()
    {
        if (GameSaveManager.Instance == null)
        {
            return;
        }
        StatusTracker status = GameSaveManager.Instance.GetStatusTracker();
        listOfCompletedIds = new List<int>(status.completedMissionIds);
        listOfNinjadIds = new List<int>(status.ninjadMissionIds);
        listOfRoninedIds = new List<int>(status.roninedMissionIds);
        listOfRoninjadIds = new List<int>(status.roninjadMissionIds);
        listOfCompletedDetails.Clear();
        foreach (MissionDetails details in availableMissionDetails)
        {
            if (details != null && listOfCompletedIds.Contains(details.missionId))
            {
                listOfCompletedDetails.Add(details);
            }
        }
    }

    void saveStatus(MissionDetails completed)
    {
        if (GameSaveManager.Instance == null)
        {
            return;
        }
        StatusTracker status = GameSaveManager.Instance.GetStatusTracker();
        status.completedMissionIds = listOfCompletedIds.ToArray();
        status.ninjadMissionIds = listOfNinjadIds.ToArray();
        status.roninedMissionIds = listOfRoninedIds.ToArray();
        status.roninjadMissionIds = listOfRoninjadIds.ToArray();
        int count;
        status.missionCompletionCount.TryGetValue(completed.missionId, out count);
        status.missionCompletionCount[completed.missionId] = count + 1;
        if (currentStoryMission != null)
        {
            status.currentStoryBlurb = currentStoryMission.getLocalisedMissionBlurb();
        }
        GameSaveManager.Instance.SetStatusTracker(status);
    }

    void setCurrentStoryMission()
    {
        currentStoryMission = null;
        foreach (MissionDetails details in availableMissionDetails)
        {
            if (details != null && details.isStory && !checkIfMissionIsCompleted(details.missionId))
            {
                if (currentStoryMission == null || details.storyMissionSequence < currentStoryMission.storyMissionSequence)
                {
                    currentStoryMission = details;
                }
            }
        }
    }

    public bool checkIfMissionIsCompleted(int missionId)
    {
        return listOfCompletedIds.Contains(missionId);
    }

    public bool checkIfMissionWithIdIsNinjad(int missionId)
    {
        return listOfNinjadIds.Contains(missionId);
    }

    public bool checkIfMissionWithIdIsRonined(int missionId)
    {
        return listOfRoninedIds.Contains(missionId);
    }

    public bool checkIfMissionWithIdIsRoninjad(int missionId)
    {
        return listOfRoninjadIds.Contains(missionId);
    }

    public MissionDetails getMissionForMissionId(int missionId)
    {
        foreach (MissionDetails details in availableMissionDetails)
        {
            if (details != null && details.missionId == missionId)
            {
                return details;
            }
        }
        return null;
    }

    /// <summary>
    /// The completed mission's details from the completed record, or null if it never was completed.
    /// </summary>
    public MissionDetails getCompletedMissionForId(int missionId)
    {
        foreach (MissionDetails details in listOfCompletedDetails)
        {
            if (details != null && details.missionId == missionId)
            {
                return details;
            }
        }
        return null;
    }

    public int getCashRewardForMission(MissionDetails mission)
    {
        return mission.reward;
    }

    public int getReputationRewardForMission(MissionDetails mission)
    {
        return mission.reputationEarned;
    }

    #endregion

    #region Terminals and side quests

    /// <summary>
    /// Every mission a terminal offers, completed or not, in the order of availableMissionDetails.
    /// </summary>
    public List<MissionDetails> detailsOfMissionsForTerminalId(int terminalId)
    {
        List<MissionDetails> missions = new List<MissionDetails>();
        foreach (MissionDetails details in availableMissionDetails)
        {
            if (details != null && isTerminalMission(details) && details.terminalId == terminalId)
            {
                missions.Add(details);
            }
        }
        return missions;
    }

    bool isTerminalMission(MissionDetails details)
    {
        return !details.isStory && !details.isTriggeredByWalkIn;
    }

    /// <summary>
    /// A terminal mission is available when it is not completed and the player's reputation
    /// reaches its requirement.
    /// </summary>
    bool isAvailableTerminalMission(MissionDetails details)
    {
        int reputation = (PlayerPurse.current != null) ? PlayerPurse.current.playerReputation : 0;
        return isTerminalMission(details) && !checkIfMissionIsCompleted(details.missionId) && reputation >= details.reputationRequirement;
    }

    public int getNumberOfAvailableTerminalMissionsForTerminalId(int terminalId)
    {
        int count = 0;
        foreach (MissionDetails details in detailsOfMissionsForTerminalId(terminalId))
        {
            if (isAvailableTerminalMission(details))
            {
                count++;
            }
        }
        return count;
    }

    public int getNumberOfAvailableTerminalMissions()
    {
        int count = 0;
        foreach (MissionDetails details in availableMissionDetails)
        {
            if (details != null && isAvailableTerminalMission(details))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Side stories are the non-story missions started by walking up to their speaker.
    /// </summary>
    public int getNumberOfAvailableSideQuestMissions()
    {
        int count = 0;
        foreach (MissionDetails details in availableMissionDetails)
        {
            if (details != null && !details.isStory && details.isTriggeredByWalkIn && !checkIfMissionIsCompleted(details.missionId))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Completed share of a terminal's missions in whole percent: 2 of 3 gives 67. A terminal
    /// with no missions gives 0.
    /// </summary>
    public int getRoundedPercentageCompletedForTerminal(int terminalId)
    {
        List<MissionDetails> missions = detailsOfMissionsForTerminalId(terminalId);
        if (missions.Count == 0)
        {
            return 0;
        }
        int completed = 0;
        foreach (MissionDetails details in missions)
        {
            if (checkIfMissionIsCompleted(details.missionId))
            {
                completed++;
            }
        }
        return Mathf.RoundToInt(100f * completed / missions.Count);
    }

    #endregion

    #region Running a mission

    /// <summary>
    /// Spawns the mission's prefab and starts it; the wanted system hears of it. A mission still
    /// running is cancelled first. Ignored for an unknown id.
    /// </summary>
    public void setMissionWithIdAsActive(int missionId)
    {
        MissionDetails details = getMissionForMissionId(missionId);
        if (details == null)
        {
            return;
        }
        cancelCurrentMission();
        activeMissionDetails = details;
        details.checkPointActive = false;
        details.currentCheckPointObjective = null;
        details.currentSaveString = null;
        details.ninjaAchieved = details.canGetNinja;
        details.roninAchieved = false;
        details.latestSpawnPoint = (details.defaultSpawnObject != null) ? details.defaultSpawnObject.transform.position : Vector3.zero;
        resetObjectives(details);
        if (WantedSystem.shared != null)
        {
            WantedSystem.shared.missionStarted();
        }
        spawnAndStartMission(details, false);
    }

    /// <summary>
    /// The first primary objective and every optional one are in progress, the other primaries
    /// not started.
    /// </summary>
    void resetObjectives(MissionDetails details)
    {
        for (int i = 0; i < details.primaryObjectives.Length; i++)
        {
            details.primaryObjectives[i].objectiveState = (i == 0) ? ObjectiveState.inProgress : ObjectiveState.notStarted;
        }
        foreach (MissionObjective objective in details.optionalObjectives)
        {
            objective.objectiveState = ObjectiveState.inProgress;
        }
    }

    /// <summary>
    /// Civilian spheres in the mission's colliderToDisallowCivsIn get no bodies until it ends.
    /// </summary>
    void spawnAndStartMission(MissionDetails details, bool restarting)
    {
        activeMissionObject = Instantiate(details.missionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        MissionActions actions = activeMissionObject.GetComponent<MissionActions>();
        actions.mission = details;
        actions.isRestarting = restarting;
        actions.startMission();
        if (details.colliderToDisallowCivsIn != null && CivilianRegister.shared != null)
        {
            CivilianRegister.shared.removeSpheresFromInsideBoxCollider(details.colliderToDisallowCivsIn);
        }
    }

    /// <summary>
    /// Every end of the mission (completion, cancel, restart) passes here; the no-civ zone goes.
    /// </summary>
    void tearDownActiveMission()
    {
        if (activeMissionObject != null)
        {
            MissionActions actions = activeMissionObject.GetComponent<MissionActions>();
            if (actions != null)
            {
                actions.clearBeforeDeletion();
            }
            Destroy(activeMissionObject);
        }
        activeMissionObject = null;
        if (CivilianRegister.shared != null)
        {
            CivilianRegister.shared.clearNoCivZone();
        }
    }

    /// <summary>
    /// Hands over to the mission's cancelCallback, whose base ends the mission without credit.
    /// </summary>
    public void cancelCurrentMission()
    {
        if (activeMissionObject != null)
        {
            activeMissionObject.GetComponent<MissionActions>().cancelCallback();
        }
    }

    /// <summary>
    /// Ends the active mission without credit.
    /// </summary>
    public void endCurrentMissionWithoutCompletion()
    {
        tearDownActiveMission();
        activeMissionDetails = null;
    }

    /// <summary>
    /// Starts the active mission again from its beginning: checkpoint and objectives are reset and
    /// the player is put back at the mission's default spawn.
    /// </summary>
    public void hardRestartCurrentMission()
    {
        MissionDetails details = activeMissionDetails;
        if (details == null || details.shouldPreventHardRestart)
        {
            return;
        }
        tearDownActiveMission();
        activeMissionDetails = details;
        details.checkPointActive = false;
        details.currentCheckPointObjective = null;
        details.currentSaveString = null;
        details.ninjaAchieved = details.canGetNinja;
        resetObjectives(details);
        if (details.defaultSpawnObject != null)
        {
            details.latestSpawnPoint = details.defaultSpawnObject.transform.position;
            if (PlayerMovement.current != null)
            {
                PlayerMovement.current.transform.position = details.latestSpawnPoint;
            }
        }
        spawnAndStartMission(details, true);
    }

    /// <summary>
    /// Records the active mission as completed (with its ninja, ronin and roninja ratings when
    /// earned), pays its rewards, ends it, moves the story on and
    /// saves the record. The completion screen follows the mission's wire chat when it has one. A
    /// mission that asks for it starts its follow-up.
    /// </summary>
    public void completeCurrentMission()
    {
        MissionDetails details = activeMissionDetails;
        if (details == null)
        {
            return;
        }
        bool firstCompletion = !checkIfMissionIsCompleted(details.missionId);
        if (firstCompletion)
        {
            listOfCompletedIds.Add(details.missionId);
            listOfCompletedDetails.Add(details);
            if (GameProgressHandler.shared != null)
            {
                GameProgressHandler.shared.updateCompletionState(true, false, false, false);
            }
        }
        bool ninja = details.canGetNinja && details.ninjaAchieved;
        bool ronin = details.canGetRonin && details.roninAchieved;
        if (ninja && !listOfNinjadIds.Contains(details.missionId))
        {
            listOfNinjadIds.Add(details.missionId);
        }
        if (ronin && !listOfRoninedIds.Contains(details.missionId))
        {
            listOfRoninedIds.Add(details.missionId);
        }
        if (checkIfMissionWithIdIsNinjad(details.missionId) && checkIfMissionWithIdIsRonined(details.missionId)
            && !listOfRoninjadIds.Contains(details.missionId))
        {
            listOfRoninjadIds.Add(details.missionId);
        }
        if (PlayerPurse.current != null)
        {
            PlayerPurse.current.addFunds(getCashRewardForMission(details), true);
            PlayerPurse.current.addReputation(getReputationRewardForMission(details), true);
        }

        tearDownActiveMission();
        activeMissionDetails = null;
        setCurrentStoryMission();
        saveStatus(details);

        if (MissionUpdate.shared != null && !details.shouldSkipCompletedScreen)
        {
            if (details.shouldHaveWireChatBeforeCompletionScreen && WireChatCanvas.shared != null)
            {
                WireChatCanvas.shared.convo = details.convoBeforeComplete;
                WireChatCanvas.shared.postConvoAction = () => MissionUpdate.shared.showMissionComplete(details);
                WireChatCanvas.shared.initChat();
            }
            else
            {
                MissionUpdate.shared.showMissionComplete(details);
            }
        }
        if (details.shouldAutoStartNextMission)
        {
            setMissionWithIdAsActive(details.idOfNextMissionToStart);
        }
    }

    #endregion
}
