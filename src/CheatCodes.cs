using UnityEngine;

/// <summary>
/// The cheats that the cheat menu runs once it has closed.
/// </summary>
public class CheatCodes : MonoBehaviour
{
    public static CheatCodes shared;

    void Awake()
    {
        shared = this;
    }

    /// <summary>
    /// Opens the mission terminal's list from wherever the player is, without the login, for the
    /// terminal it last showed.
    /// </summary>
    public void missionListCheat()
    {
        if (TerminalCanvas.shared != null)
        {
            TerminalCanvas.shared.showTerminal(TerminalCanvas.shared.terminalId, false);
        }
    }

    /// <summary>
    /// Completes the active mission's primary objective in progress, as if the player had done it.
    /// </summary>
    public void completeObjectiveCheat()
    {
        if (MissionManager.activeMissionObject == null)
        {
            return;
        }
        MissionActions actions = MissionManager.activeMissionObject.GetComponent<MissionActions>();
        foreach (MissionObjective objective in actions.mission.primaryObjectives)
        {
            if (objective.objectiveState == ObjectiveState.inProgress)
            {
                actions.tryToCompleteObjective(objective.objectiveId);
                return;
            }
        }
    }
}
