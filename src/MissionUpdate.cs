using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The mission HUD: the objectives in progress, their map markers, and the mission complete and
/// mission failed notices. completeShowing is true while the complete notice is up. A failed
/// mission shows its reason for failDisplayTime seconds of real time and is then cancelled.
/// </summary>
public class MissionUpdate : MonoBehaviour
{
    public static MissionUpdate shared;

    public static bool completeShowing;

    public Text objectivesText;
    public Text noticeTitleText;
    public Text noticeText;
    public float completeDisplayTime = 3f;
    public float failDisplayTime = 3f;

    private Animator anim;
    private bool failing;

    void Awake()
    {
        shared = this;
        completeShowing = false;
        anim = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        if (shared == this)
        {
            shared = null;
            completeShowing = false;
        }
    }

    /// <summary>
    /// Lists the names of the mission's objectives in progress, one a line.
    /// </summary>
    public void showObjectivesForMission(MissionActions actions)
    {
        string list = string.Empty;
        foreach (MissionObjective objective in actions.mission.primaryObjectives)
        {
            if (objective.objectiveState == ObjectiveState.inProgress)
            {
                list += objective.getLocalisedObjectiveName() + "\n";
            }
        }
        foreach (MissionObjective objective in actions.mission.optionalObjectives)
        {
            if (objective.objectiveState == ObjectiveState.inProgress)
            {
                list += objective.getLocalisedObjectiveName() + "\n";
            }
        }
        if (objectivesText != null)
        {
            objectivesText.text = list.TrimEnd('\n');
        }
        setBool("showObjectives", true);
    }

    public void clearObjectives()
    {
        if (objectivesText != null)
        {
            objectivesText.text = string.Empty;
        }
        setBool("showObjectives", false);
    }

    /// <summary>
    /// Replaces the mission markers with one for each objective in progress that has a map marker
    /// location.
    /// </summary>
    public void processMapMarkers()
    {
        if (OnScreenMarkerManager.manager == null || MissionManager.activeMissionDetails == null)
        {
            return;
        }
        OnScreenMarkerManager.manager.clearMissionMarkers();
        MissionDetails details = MissionManager.activeMissionDetails;
        foreach (MissionObjective objective in details.primaryObjectives)
        {
            addMarkerForObjective(objective);
        }
        foreach (MissionObjective objective in details.optionalObjectives)
        {
            addMarkerForObjective(objective);
        }
    }

    void addMarkerForObjective(MissionObjective objective)
    {
        if (objective.objectiveState == ObjectiveState.inProgress && objective.mapMarkerLocation != null)
        {
            GameObject markerObject = new GameObject("MissionMarker_" + objective.objectiveId);
            markerObject.transform.position = objective.mapMarkerLocation.transform.position;
            GenericMarker marker = markerObject.AddComponent<GenericMarker>();
            marker.guiMarker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.mission, markerObject.transform);
        }
    }

    public void showMissionComplete(MissionDetails details)
    {
        clearObjectives();
        completeShowing = true;
        if (noticeTitleText != null)
        {
            noticeTitleText.text = details.getLocalisedMissionName();
        }
        setBool("showComplete", true);
        StartCoroutine(waitRealtime(completeDisplayTime, delegate
        {
            completeShowing = false;
            setBool("showComplete", false);
        }));
    }

    /// <summary>
    /// Fails the active mission with the reason shown; the objectives in progress are marked
    /// failed. Ignored with no active mission or while a failure is already showing.
    /// </summary>
    public void failMission(string reason)
    {
        if (failing || MissionManager.activeMissionDetails == null)
        {
            return;
        }
        failing = true;
        foreach (MissionObjective objective in MissionManager.activeMissionDetails.primaryObjectives)
        {
            if (objective.objectiveState == ObjectiveState.inProgress)
            {
                objective.objectiveState = ObjectiveState.failed;
            }
        }
        if (noticeTitleText != null)
        {
            noticeTitleText.text = MissionManager.activeMissionDetails.getLocalisedMissionName();
        }
        if (noticeText != null)
        {
            noticeText.text = reason;
        }
        setBool("showFailed", true);
        StartCoroutine(waitRealtime(failDisplayTime, delegate
        {
            setBool("showFailed", false);
            failing = false;
            if (MissionManager.manager != null)
            {
                MissionManager.manager.cancelCurrentMission();
            }
        }));
    }

    void setBool(string name, bool value)
    {
        if (anim != null)
        {
            anim.SetBool(name, value);
        }
    }

    IEnumerator waitRealtime(float seconds, UnityEngine.Events.UnityAction action)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < seconds)
        {
            yield return null;
        }
        action();
    }
}
