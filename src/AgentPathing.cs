using UnityEngine;
using System.Collections;

/// <summary>
/// A civilian's walking, on its Armature beside the NavMeshAgent. It wanders from one waypoint of
/// its area to another at random, stops at activities it is sent to, and when panicked runs to the
/// nearest spawner to leave the area. Civilians of a standing crowd stay where they were put until
/// they panic; fearless ones never panic. The animation is given the speed at which it really moves.
/// </summary>
public class AgentPathing : MonoBehaviour {

	public float walkSpeed = 1.5f;
	public float runSpeed = 6f;
	public float speedCheckInterval = 0.2f;
	public GameObject skin;
	public Vector3 presetDestination;
	public bool presetDestinationFlag;

	[HideInInspector] public NavMeshAgent agent;
	[HideInInspector] public Rigidbody body;
	[HideInInspector] public Collider thisCollider;
	[HideInInspector] public AgentAnimationController civAnim;
	[HideInInspector] public FactionDetails faction;
	[HideInInspector] public ClothingInventory clothing;
	[HideInInspector] public AgentReactions reactions;
	[HideInInspector] public CivilianBoundingSphere civBoundingSphere;

	[HideInInspector] public CivilianSpawner originSpawn;
	[HideInInspector] public CivilianWaypoint startingWayPoint;
	[HideInInspector] public StandingCrowdSpawner parentCrowdSpawner;
	[HideInInspector] public GameObject[] pathTargets;

	[HideInInspector] public bool busyWithActivity;
	[HideInInspector] public CivilianActivity activity;

	[HideInInspector] public bool isPanicked;
	[HideInInspector] public bool isLeaving;
	[HideInInspector] public bool isRagdolling;
	[HideInInspector] public bool fearless;
	[HideInInspector] public bool agentEnabled;
	[HideInInspector] public bool agentsWerePaused;
	[HideInInspector] public bool isVisible;

	[HideInInspector] public Vector3 previousPos;
	private Vector3 lastDestination;

	public virtual void Awake(){
		agent = GetComponent<NavMeshAgent> ();
		body = GetComponent<Rigidbody> ();
		thisCollider = GetComponent<Collider> ();
		civAnim = GetComponent<AgentAnimationController> ();
		faction = GetComponent<FactionDetails> ();
		clothing = GetComponent<ClothingInventory> ();
		reactions = GetComponent<AgentReactions> ();
		civBoundingSphere = GetComponent<CivilianBoundingSphere> ();
		if (skin == null) {
			skin = gameObject;
		}
	}

	public virtual void Start(){
		previousPos = transform.position;
		agentEnabled = true;
		if (presetDestinationFlag && !busyWithActivity && agent.isOnNavMesh) {
			walkTo (presetDestination);
		} else if (!busyWithActivity) {
			beginHunters ();
		}
		InvokeRepeating ("setRotationAtInterval", 0, 0.05f);
		InvokeRepeating ("updateAnimatorSpeed", 0, speedCheckInterval);
	}

	public virtual void OnDestroy(){
		CancelInvoke ("setRotationAtInterval");
		CancelInvoke ("updateAnimatorSpeed");
	}

	/// <summary>Turns the body to face the way the agent walks.</summary>
	void setRotationAtInterval(){
		if (agent && agent.enabled && !isRagdolling) {
			Vector3 heading = new Vector3 (agent.velocity.x, 0f, agent.velocity.z);
			if (heading.sqrMagnitude > 0.01f) {
				transform.rotation = Quaternion.LookRotation (heading, Vector3.up);
			}
		}
	}

	/// <summary>Nothing moves on while paused. A wanderer that arrived picks its next waypoint.</summary>
	public virtual void Update(){
		if (GamePauseController.paused) {
			if (!agentsWerePaused) {
				agentsWerePaused = true;
			}
			return;
		}
		agentsWerePaused = false;
		if (agentEnabled && !isRagdolling && !busyWithActivity && !isLeaving && parentCrowdSpawner == null
			&& agent.enabled && agent.isOnNavMesh && (!agent.hasPath || (transform.position - lastDestination).magnitude < 1f)) {
			changeTargetToNewRandom ();
		}
	}

	/// <summary>The speed it really moved at since the last check, for the animation.</summary>
	void updateAnimatorSpeed(){
		float speed = (transform.position - previousPos).magnitude / speedCheckInterval;
		previousPos = transform.position;
		if (civAnim && !isRagdolling) {
			civAnim.setMovementSpeed (speed);
		}
	}

	/// <summary>Starts walking: first to the waypoint it was spawned for, if any.</summary>
	public virtual void beginHunters(){
		if (parentCrowdSpawner != null || agent == null || !agent.enabled || !agent.isOnNavMesh) {
			return;
		}
		agent.speed = isLeaving ? runSpeed : walkSpeed;
		if (startingWayPoint != null) {
			walkTo (startingWayPoint.transform.position);
			startingWayPoint = null;
		} else {
			changeTargetToNewRandom ();
		}
	}

	/// <summary>A random waypoint of its spawner's area (CivilianRegister keeps them by area); a patroller keeps to his AgentPatrolScript's points.</summary>
	public virtual void changeTargetToNewRandom(){
		if (agent == null || !agent.enabled || !agent.isOnNavMesh || GetComponent<AgentPatrolScript> () != null) {
			return;
		}
		if ((pathTargets == null || pathTargets.Length == 0) && CivilianRegister.shared != null) {
			pathTargets = CivilianRegister.shared.getPathTargetsForSpawner (originSpawn);
		}
		if (pathTargets != null && pathTargets.Length > 0) {
			walkTo (pathTargets [Random.Range (0, pathTargets.Length)].transform.position);
		}
	}

	public virtual void goToOtherActivity(Vector3 activityPos){
		if (agent.enabled && agent.isOnNavMesh) {
			agent.speed = walkSpeed;
			walkTo (activityPos);
		}
	}

	/// <summary>Drops any activity and runs off to the spawner nearest to it, away from the threat's side.</summary>
	public virtual void setBeginToPanic(Vector3 threatPosition){
		if (fearless || isRagdolling) {
			return;
		}
		isPanicked = true;
		gameObject.layer = LayerMask.NameToLayer ("PanicAgent");
		if (busyWithActivity && activity != null) {
			activity.clearAgentFromActivity (gameObject);
		}
		busyWithActivity = false;
		activity = null;
		if (CivilianRegister.shared != null) {
			GameObject despawn = CivilianRegister.shared.getClosestDespawnToPoint (2f * transform.position - threatPosition);
			if (despawn != null) {
				setLeaveArea (despawn, null);
			}
		}
	}

	/// <summary>Heads for the despawn point (along the given path when there is one) at a run.</summary>
	public virtual void setLeaveArea(GameObject despawnObject, NavMeshPath pathToUse){
		isLeaving = true;
		if (agent.enabled && agent.isOnNavMesh) {
			agent.speed = runSpeed;
			if (pathToUse != null) {
				agent.SetPath (pathToUse);
			} else {
				walkTo (despawnObject.transform.position);
			}
		}
	}

	/// <summary>Arriving at its activity starts the activity's animation. It is looked at once the
	/// frame's triggers are through: a patroller is given the activity by his AgentPatrolScript on
	/// the same arrival.</summary>
	public virtual void OnTriggerEnter(Collider other){
		StartCoroutine (startActivityAt (other.gameObject));
	}

	IEnumerator startActivityAt(GameObject spot){
		yield return null;
		if (busyWithActivity && activity != null && spot == activity.activityLocationObject) {
			activity.setAgentActivity (gameObject);
		}
	}

	void walkTo(Vector3 destination){
		lastDestination = destination;
		agent.SetDestination (destination);
	}
}
