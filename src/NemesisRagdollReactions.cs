using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Added by NemesisReactions to a fallen nemesis's RootJoint. A nemesis that should stay down sinks
/// into the floor after stayDownTime (and drops his cash); otherwise he gets up again then. While
/// he lies there he counts as ragdolling; his fall scares the civilians around.
/// </summary>
public class NemesisRagdollReactions : MonoBehaviour {

	public float stayDownTime = 5f;
	public float panicRadius = 15f;
	[HideInInspector] public bool shouldSkipScore;
	[HideInInspector] public bool shouldStayDown;
	[HideInInspector] public NetworkInstanceId killerNetworkViewId = NetworkInstanceId.Invalid;

	private NemesisPathing pathing;
	private NemesisReactions reactions;
	private NemesisSync sync;

	void Awake(){
		pathing = transform.parent.GetComponent<NemesisPathing> ();
		reactions = transform.parent.GetComponent<NemesisReactions> ();
		if (transform.parent.parent != null) {
			sync = transform.parent.parent.GetComponent<NemesisSync> ();
		}
		if (pathing) {
			pathing.isRagdolling = true;
			pathing.setBehaviour (NemesisBehaviour.dead);
		}
	}

	void Start(){
		if (sync == null || sync.isLocal ()) {
			if (sync) {
				sync.SetCreatePanicBubble (panicRadius);
			} else {
				createPanicBubble (panicRadius);
			}
			Invoke ("stayDownTimeOver", stayDownTime);
		}
	}

	public void setKillerNetworkViewId(NetworkInstanceId killerId){
		killerNetworkViewId = killerId;
	}

	void stayDownTimeOver(){
		if (shouldStayDown) {
			reactions.sinkBeforeDestroying ();
		} else if (sync) {
			sync.SetGetUp ();
		} else {
			getUp ();
		}
	}

	/// <summary>Civilians within the radius run off.</summary>
	public void createPanicBubble(float radius){
		foreach (Collider col in Physics.OverlapSphere (transform.position, radius, 1 << LayerMask.NameToLayer ("Agents"))) {
			AgentPathing civilian = col.GetComponent<AgentPathing> ();
			if (civilian) {
				civilian.setBeginToPanic (transform.position);
			}
		}
	}

	/// <summary>The bones stop being physical and stay where they lie.</summary>
	public void disableRagdoll(){
		foreach (Rigidbody bone in transform.parent.GetComponentsInChildren<Rigidbody> ()) {
			if (bone.transform != transform.parent) {
				bone.isKinematic = true;
			}
		}
	}

	/// <summary>Stands the nemesis up where he lies and gives him back to his pathing.</summary>
	public void getUp(){
		CancelInvoke ("stayDownTimeOver");
		disableRagdoll ();
		Transform armature = transform.parent;
		armature.position = new Vector3 (transform.position.x, armature.position.y, transform.position.z);
		if (armature.GetComponent<Collider> ()) {
			armature.GetComponent<Collider> ().enabled = true;
		}
		if (armature.GetComponent<Animator> ()) {
			armature.GetComponent<Animator> ().enabled = true;
		}
		if (armature.GetComponent<NavMeshAgent> ()) {
			armature.GetComponent<NavMeshAgent> ().enabled = true;
		}
		if (pathing) {
			pathing.isRagdolling = false;
			pathing.setBehaviour (NemesisBehaviour.engaging);
		}
		if (reactions && reactions.nemesisGetUpAction != null) {
			reactions.nemesisGetUpAction ();
		}
		Destroy (this);
	}
}
