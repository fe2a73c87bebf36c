using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Navigation of an armed agent (guards, police, gang members), on its Armature beside the
/// NavMeshAgent. The engine's messages run the pathing hooks that the kinds of agent override:
/// pathingStart, pathingUpdate and pathingDestroy. It keeps the agent's state (ragdolling, disabled,
/// falling from a drop ship, busy at an activity) and flees a grenade that lands beside it.
/// </summary>
public class AgentEnforcerPathing : MonoBehaviour {

	public float walkSpeed = 1.5f;
	public float runSpeed = 5f;
	public float grenadeEscapeDistance = 8f;
	public float evacuateTime = 10f;					// police leave this long after the danger passed

	[HideInInspector] public NavMeshAgent agent;
	[HideInInspector] public Animator animator;
	[HideInInspector] public AgentEnforcerAnimationController anim;
	[HideInInspector] public Rigidbody body;
	[HideInInspector] public Collider thisCollider;
	[HideInInspector] public Renderer skin;
	[HideInInspector] public AgentEnforcerReactions reactions;
	[HideInInspector] public AgentEnforcerBallistics ballistics;
	[HideInInspector] public WeaponInventory inventory;
	[HideInInspector] public AgentEnforcerWeaponSwitch weaponSwitch;
	[HideInInspector] public FactionDetails faction;
	[HideInInspector] public AgentEnforcerSync sync;

	[HideInInspector] public bool isNetworked;
	[HideInInspector] public bool isRagdolling;
	[HideInInspector] public bool isDisabled;
	[HideInInspector] public bool isFalling;
	[HideInInspector] public bool jumpingOffEdge;
	public bool aggroDisabled;

	[HideInInspector] public bool busyWithActivity;
	[HideInInspector] public CivilianActivity activity;

	[HideInInspector] public ClearObjective clearObjectiveObject;
	[HideInInspector] public GuardPost guardPost;
	[HideInInspector] public RestrictedArea guardingArea;

	[HideInInspector] public bool isThreatenedByGrenade;
	[HideInInspector] public GameObject threateningGrenade;
	[HideInInspector] public Vector3 safePlaceAwayFromGrenade;

	[HideInInspector] public Vector3 velocity;			// the movement of the last frame
	private Vector3 previousPos;
	private Vector3 lastDestination;

	public virtual void Awake(){
		agent = GetComponent<NavMeshAgent> ();
		animator = GetComponent<Animator> ();
		anim = GetComponent<AgentEnforcerAnimationController> ();
		body = GetComponent<Rigidbody> ();
		thisCollider = GetComponent<Collider> ();
		skin = GetComponentInChildren<SkinnedMeshRenderer> ();
		reactions = GetComponent<AgentEnforcerReactions> ();
		ballistics = GetComponent<AgentEnforcerBallistics> ();
		inventory = GetComponent<WeaponInventory> ();
		weaponSwitch = GetComponent<AgentEnforcerWeaponSwitch> ();
		faction = GetComponent<FactionDetails> ();
		if (transform.parent != null) {
			sync = transform.parent.GetComponent<AgentEnforcerSync> ();
		}
	}

	void Start(){
		pathingStart ();
	}

	void Update(){
		pathingUpdate (Time.deltaTime);
	}

	void OnDestroy(){
		pathingDestroy ();
	}

	/// <summary>An agent dropping from a drop ship starts once it lands.</summary>
	public virtual void pathingStart(){
		previousPos = transform.position;
		if (agent && agent.enabled && agent.isOnNavMesh) {
			agent.speed = walkSpeed;
		}
		if (!isFalling) {
			beginHunters ();
		}
	}

	public virtual void pathingDestroy(){
		CancelInvoke ();
	}

	public virtual void beginHunters(){
	}

	public virtual void pathingUpdate(float dt){
		velocity = transform.position - previousPos;
		previousPos = transform.position;
	}

	public bool getIsRagdolling(){
		return isRagdolling;
	}

	public void setDisabled(bool disabled){
		isDisabled = disabled;
	}

	/// <summary>Sets a new destination unless it is within half a unit of the current one (or forced).</summary>
	public void setNewDestination(Vector3 destination, bool forceUpdate){
		if (forceUpdate || !agent.hasPath || (lastDestination - destination).magnitude > 0.5f) {
			lastDestination = destination;
			agent.SetDestination (destination);
		}
	}

	public virtual void goToOtherActivity(Vector3 activityPos){
		if (agent && agent.enabled && agent.isOnNavMesh) {
			agent.SetDestination (activityPos);
		}
	}

	/// <summary>Dropped from a drop ship: physics carries the agent until it lands (BodyGuardPathing.OnCollisionEnter).</summary>
	public void setEnforcerFalling(){
		isFalling = true;
		if (agent) {
			agent.enabled = false;
		}
		if (body) {
			body.isKinematic = false;
		}
		if (anim) {
			anim.setJumping (true);
		}
	}

	/// <summary>Police whose danger has passed stop reacting and are taken away after a while.</summary>
	public void evacuateOffEdge(){
		jumpingOffEdge = true;
		aggroDisabled = true;
		Destroy (transform.parent != null ? transform.parent.gameObject : gameObject, evacuateTime);
	}

	/// <summary>Where to run from the grenade: grenadeEscapeDistance straight away from it, on the NavMesh if there is one.</summary>
	public virtual void calculateSafePlaceFromGrenade(){
		Vector3 away = transform.position - threateningGrenade.transform.position;
		away.y = 0f;
		if (away == Vector3.zero) {
			away = -transform.forward;
		}
		safePlaceAwayFromGrenade = transform.position + away.normalized * grenadeEscapeDistance;
		NavMeshHit hit;
		if (agent && NavMesh.SamplePosition (safePlaceAwayFromGrenade, out hit, grenadeEscapeDistance, agent.areaMask)) {
			safePlaceAwayFromGrenade = hit.position;
		}
	}

	/// <summary>A live grenade landing beside the agent makes it run until the grenade is gone.</summary>
	public virtual void OnTriggerEnter(Collider other){
		if (isRagdolling || isThreatenedByGrenade || other.GetComponent<GrenadeLife> () == null) {
			return;
		}
		threateningGrenade = other.gameObject;
		isThreatenedByGrenade = true;
		calculateSafePlaceFromGrenade ();
		if (agent && agent.enabled && agent.isOnNavMesh) {
			agent.speed = runSpeed;
		}
		InvokeRepeating ("checkGrenadeThreatPassed", 0.5f, 0.5f);
	}

	void checkGrenadeThreatPassed(){
		if (threateningGrenade == null || !threateningGrenade.activeInHierarchy) {
			CancelInvoke ("checkGrenadeThreatPassed");
			isThreatenedByGrenade = false;
			threateningGrenade = null;
		}
	}

	public virtual void OnCollisionEnter(Collision collision){
	}
}
