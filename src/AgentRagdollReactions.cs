/*
 * Holds the per-civilian sphere state and the component that stands a fallen agent back up. Once
 * setSphereIndex gives a CivilianBoundingSphere its slot, the sphere pushes its position to
 * CivilianRegister.shared every frame. While the sphere is inactive but on a path, slowUpdate has
 * the register move that slot along the path by the time elapsed. CivSphereDetails is a plain
 * record of one slot, cleared by resetSphere. AgentRagdollReactions sits on the RootJoint child
 * and restores its parent armature.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class CivilianBoundingSphere: MonoBehaviour {

	public const float timeToWaitInBetweenUses = 2.0f;

	/// <summary>
	/// Set by setSphereIndex and cleared on destroy, this flag decides whether Update reports
	/// positions or slowUpdate simulates path movement.
	/// </summary>
	public bool sphereActive;
	public int sphIndex;
	public bool isOnPath;
	public NavMeshPath path;
	public float timeSinceHidden;
	public AgentPathing civPathing;

	private void Awake(){
		civPathing = GetComponent<AgentPathing>();
	}	

	public void setSphereIndex(int index){
		sphereActive = true;
		sphIndex = index;
	}

	private void Update(){

		if (sphereActive) {
			// Keeps the register's copy of this slot in step with the live object each frame.
			CivilianRegister.shared.moveSphereAtIndex (sphIndex, transform.position);	
		}

	}

	[ContextMenu("debugSpherePosition")]
	public void debugSpherePosition(){

		// Draws the sphere, pending sphere and register slot positions as red, green and blue rays
		// of different heights for 20 seconds; sphIndex must be a valid slot.
		if(CivilianRegister.shared.civSpheres[sphIndex].civSphere != null){
			Debug.DrawRay(CivilianRegister.shared.civSpheres[sphIndex].civSphere.transform.position,24.0f * Vector3.up,Color.red,20.0f);	
		}
		if(CivilianRegister.shared.civSpheres[sphIndex].pendingCivSphere != null){
			Debug.DrawRay(CivilianRegister.shared.civSpheres[sphIndex].pendingCivSphere.transform.position,20.0f * Vector3.up,Color.green,20.0f);	
		}
		Debug.DrawRay(CivilianRegister.shared.spheres[sphIndex].position, 16.0f * Vector3.up, Color.blue,20.0f);
		
	}

	public CivilianBoundingSphere(){
	
	}

	public CivSphereDetails currentDetails;

	public void slowUpdate(){

		// The elapsed time is realtimeSinceStartup minus timeSinceHidden, so timeSinceHidden must
		// hold the moment of hiding, not a duration.
		if (!sphereActive && isOnPath && path != null) {
			CivilianRegister.shared.simpleMove (path, Time.realtimeSinceStartup  - timeSinceHidden, sphIndex, 3.0f);
		}

	}

	void OnDestroy(){
		// Code reading sphereActive then treats this slot as no longer driven by a live object.
		sphereActive = false;
	}

}

[System.Serializable] 
public class CivSphereDetails{

	public CivilianBoundingSphere civSphere;
	public CivilianBoundingSphere pendingCivSphere;
	
	public bool isOnPath;
	public NavMeshPath path;
	
	public bool busyWithActivity;
	public CivilianActivity activityBusyWith;
	
	public bool hasFaction;
	public Faction civFaction;

	public CivilianSpawner civSpawner;

	public CivilianWaypoint startingWaypoint;

	public bool isLeaving;
	
	/// <summary>
	/// civFaction and startingWaypoint keep their values; hasFaction set to false is what marks the
	/// faction as unset.
	/// </summary>
	public void resetSphere(){
		
		this.civSphere = null;
		this.pendingCivSphere = null;
		
		this.isOnPath = false;
		this.path = null;
		
		this.busyWithActivity = false;
		this.activityBusyWith = null;
		
		this.hasFaction = false;
		
		this.civSpawner = null;

		this.isLeaving = false;
	}
}

/// <summary>
/// Added by AgentReactions to the fallen civilian's RootJoint. While it lives the civilian counts as
/// ragdolling and keeps the killer's id. After the stay-down time (varied by up to half either way
/// unless the time is constant) the civilian gets up, or CivilianRegister stands a reused body up
/// at once through disableRagdoll and enableAgent.
/// </summary>
public class AgentRagdollReactions : MonoBehaviour {

	/// <summary>
	/// Copied from AgentReactions, as the inverse of stayDownTimeConstant, before Start runs.
	/// </summary>
	public bool shouldHaveStayDownRandomness = true;
	public float avgStayDownTime = 15.0f;
	/// <summary>
	/// Tells disableRagdoll whether to remove the single body and box added for a fake ragdoll or
	/// to freeze a full ragdoll's bones.
	/// </summary>
	public bool isAFakeRagdoll;
	public NetworkInstanceId killerNetworkViewId = NetworkInstanceId.Invalid;

	private AgentPathing pathing;
	private AgentReactions reactions;

	/// <summary>
	/// Setting isRagdolling as soon as the component is added makes further hit methods in
	/// AgentReactions skip setup and only add force.
	/// </summary>
	void Awake(){
		pathing = transform.parent.GetComponent<AgentPathing> ();
		reactions = transform.parent.GetComponent<AgentReactions> ();
		if (pathing) {
			pathing.isRagdolling = true;
		}
	}

	void Start(){
		float stayDownTime = avgStayDownTime;
		if (shouldHaveStayDownRandomness) {
			// With the default average of 15 seconds, the agent stays down between 7.5 and 22.5
			// seconds.
			stayDownTime *= Random.Range (0.5f, 1.5f);
		}
		Invoke ("getUp", stayDownTime);
	}

	public void setKillerNetworkViewId(NetworkInstanceId killerId){
		killerNetworkViewId = killerId;
	}

	public void getUp(){
		// Cancelling first stops a pending timed call from running the teardown a second time
		// after an early call.
		CancelInvoke ("getUp");
		disableRagdoll ();
		enableAgent ();
		if (reactions) {
			reactions.gotUpFromRagDoll ();
		}
	}

	/// <summary>Stops the bones' physics: the fake ragdoll's body and box go, a full ragdoll's bodies turn kinematic.</summary>
	public void disableRagdoll(){
		if (isAFakeRagdoll) {
			Destroy (GetComponent<BoxCollider> ());
			Destroy (GetComponent<Rigidbody> ());
		} else {
			foreach (Rigidbody bone in transform.parent.GetComponentsInChildren<Rigidbody> ()) {
				// The armature's own body is skipped, so only the limb bodies freeze.
				if (bone.transform != transform.parent) {
					bone.isKinematic = true;
				}
			}
		}
	}

	/// <summary>Stands the agent up where its body lies and hands it back to navigation and animation.</summary>
	public void enableAgent(){
		Transform armature = transform.parent;
		// The height is kept and only x and z follow the body: RootJoint at (4, 0.3, 7) with the
		// armature at (0, 1, 0) moves the armature to (4, 1, 7).
		armature.position = new Vector3 (transform.position.x, armature.position.y, transform.position.z);
		// Only the yaw is kept, so the agent stands upright while facing the way it fell.
		armature.rotation = Quaternion.Euler (0f, armature.rotation.eulerAngles.y, 0f);
		Rigidbody armatureBody = armature.GetComponent<Rigidbody> ();
		if (armatureBody) {
			// This restores the frozen rotation that the fake-ragdoll path in AgentReactions
			// turned off.
			armatureBody.freezeRotation = true;
		}
		Collider armatureCollider = armature.GetComponent<Collider> ();
		if (armatureCollider) {
			// The hit methods disabled this collider, so it is turned back on here.
			armatureCollider.enabled = true;
		}
		Animator animator = armature.GetComponent<Animator> ();
		if (animator) {
			animator.enabled = true;
		} else if (armature.GetComponent<Animation> ()) {
			armature.GetComponent<Animation> ().enabled = true;
		}
		NavMeshAgent navAgent = armature.GetComponent<NavMeshAgent> ();
		if (navAgent) {
			navAgent.enabled = true;
		}
		if (pathing) {
			pathing.isRagdolling = false;
		}
		if (reactions) {
			// Clearing the reference lets the next hit add a fresh AgentRagdollReactions.
			reactions.ragReact = null;
		}
		Destroy (this);
	}
}
