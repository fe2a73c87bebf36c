/*
 * Missions drive the cutscene camera by setting animator triggers through the run and start
 * methods. Animation events on the clips call back in, either to a one-shot action stored by
 * runRadioTowerAnim or to the first mission's handlers. Calls to the first mission are skipped
 * when the active mission object has no M_1_MissionActions. While followObject is set, LateUpdate
 * turns the camera toward it.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The camera that takes over for cutscenes. Its animator plays the named cinematics; the
/// animation events at their ends call the ...Finished methods below, which hand on to the
/// mission waiting for them. While following an object the camera keeps looking at it.
/// Missions set frozenForCinematic while a cutscene holds the scene still.
/// </summary>
public class CinematicCamera : MonoBehaviour
{
    public static CinematicCamera shared;

    public static bool frozenForCinematic;

    public Camera cineCamera;

    private Animator anim;
    private GameObject followObject;
    private UnityAction animFinishedAction;

    void Awake()
    {
        shared = this;
        // This is static, so it keeps its value across scene loads; clearing it here means a new
        // scene never starts frozen.
        frozenForCinematic = false;
        anim = GetComponent<Animator>();
    }

    void LateUpdate()
    {
        if (followObject != null)
        {
            // LateUpdate runs after this frame's movement, so the camera aims at where the
            // followed object ends up.
            transform.LookAt(followObject.transform);
        }
    }

    void turnOn()
    {
        if (cineCamera != null)
        {
            cineCamera.enabled = true;
        }
    }

    public void turnOff()
    {
        // Clearing both fields stops LookAt, and means a late animFinished event runs no stale
        // action.
        followObject = null;
        animFinishedAction = null;
        if (cineCamera != null)
        {
            cineCamera.enabled = false;
        }
    }

    public void reset()
    {
        turnOff();
        anim.SetTrigger("reset");
    }

    public void startOpeningCinematic()
    {
        turnOn();
        anim.SetTrigger("opening");
    }

    public void setCameraToFollowNewObjectTemporarily(GameObject objectToFollow)
    {
        turnOn();
        followObject = objectToFollow;
    }

    public void firstMissionDriveOffCinematicFinished()
    {
        // The follow target is dropped so that LookAt no longer overrides the rotation the next
        // clip animates.
        followObject = null;
        anim.SetTrigger("circularCarRide");
    }

    public void finishCircularCinematic()
    {
        anim.SetTrigger("finishCircular");
    }

    public void runRaceTrackAnim()
    {
        turnOn();
        anim.SetTrigger("raceTrack");
    }

    public void runRadioTowerAnim(UnityAction actionWhenFinished)
    {
        turnOn();
        animFinishedAction = actionWhenFinished;
        anim.SetTrigger("radioTower");
    }

    // Animation events.

    public void animFinished()
    {
        // The field is cleared before the call, so the action runs at most once. If the action
        // starts another cinematic and stores a new action, that new action is not wiped.
        UnityAction action = animFinishedAction;
        animFinishedAction = null;
        if (action != null)
        {
            action();
        }
    }

    public void openingCinematicFinished()
    {
        M_1_MissionActions firstMission = activeFirstMission();
        if (firstMission != null)
        {
            firstMission.startCinematicFinished();
        }
    }

    public void circularCinematicShowing()
    {
        M_1_MissionActions firstMission = activeFirstMission();
        if (firstMission != null)
        {
            firstMission.circularCarRideCinematicShowing();
        }
    }

    public void circularCinematicFinished()
    {
        M_1_MissionActions firstMission = activeFirstMission();
        if (firstMission != null)
        {
            firstMission.circularCarRideCinematicFinished();
        }
    }

    /// <summary>
    /// Returns null when no mission is active or the active one is not the first mission, so each
    /// event above does nothing then.
    /// </summary>
    M_1_MissionActions activeFirstMission()
    {
        if (MissionManager.activeMissionObject == null)
        {
            return null;
        }
        return MissionManager.activeMissionObject.GetComponent<M_1_MissionActions>();
    }
}
