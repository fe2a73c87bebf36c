using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The tracka cat, on the cat's armature beside its NavMeshAgent. It follows its target (the
/// player) to within followDistance, or goes to a target it was sent to locate and shows it by
/// spotting; an activity area may borrow it meanwhile. currentCat is the local player's cat, set
/// by TrackaCatButton when it spawns. A nemesis entering the cat's trigger runs
/// nemesisFoundAction once.
/// </summary>
public class TrackaCat : MonoBehaviour
{
    public static TrackaCat currentCat;

    public Renderer catMesh;
    public float followDistance = 2f;

    [HideInInspector]
    public GameObject target;
    [HideInInspector]
    public TrackaCatState state = TrackaCatState.stopped;
    [HideInInspector]
    public bool busyWithActivity;
    [HideInInspector]
    public CivilianActivity activity;

    public UnityAction nemesisFoundAction;

    private NavMeshAgent agent;
    private TrackaCatEmotions emotions;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        emotions = GetComponent<TrackaCatEmotions>();
    }

    void OnDestroy()
    {
        if (currentCat == this)
        {
            currentCat = null;
        }
    }

    /// <summary>
    /// Leaves any activity and follows the new target with the given mood.
    /// </summary>
    public void SetTarget(GameObject newTarget, TrackaCatEmotionState emotion)
    {
        if (activity != null)
        {
            activity.clearAgentFromActivity(gameObject);
            activity = null;
        }
        busyWithActivity = false;
        target = newTarget;
        state = TrackaCatState.following;
        if (emotions)
        {
            emotions.setState(emotion);
        }
    }

    public void goToOtherActivity(Vector3 activityPos)
    {
        if (agent && agent.enabled && agent.isOnNavMesh)
        {
            agent.SetDestination(activityPos);
        }
    }

    void Update()
    {
        if (busyWithActivity || target == null || agent == null || !agent.isOnNavMesh)
        {
            return;
        }

        Vector3 toCat = transform.position - target.transform.position;
        if (toCat.magnitude > followDistance)
        {
            // Heads for the point followDistance short of the target, on the cat's side of it.
            agent.SetDestination(target.transform.position + toCat.normalized * followDistance * 0.9f);
        }
        else if (state == TrackaCatState.locating)
        {
            state = TrackaCatState.stopped;
            if (emotions)
            {
                emotions.setState(TrackaCatEmotionState.spotting);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (nemesisFoundAction != null && other.GetComponent<NemesisPathing>() != null)
        {
            UnityAction found = nemesisFoundAction;
            nemesisFoundAction = null;
            if (emotions)
            {
                emotions.setState(TrackaCatEmotionState.spotting);
            }
            found();
        }
    }
}
