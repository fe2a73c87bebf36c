using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// What happens to an armed agent that is hit: it drops as a ragdoll at once (bones go physical, the
/// hit pushes the body) and stays down. The kinds of agent add their own consequences on top.
/// </summary>
public class AgentEnforcerReactions : MonoBehaviour {

	public Transform bloodSpray;
	public LayerMask worldColliderAndLowWallLayerMask;

	[HideInInspector] public bool markedForRagdoll;
	[HideInInspector] public AgentEnforcerPathing pathing;
	[HideInInspector] public AgentEnforcerBallistics ballistics;
	[HideInInspector] public AgentEnforcerSync sync;

	public virtual void Awake(){
		pathing = GetComponent<AgentEnforcerPathing> ();
		ballistics = GetComponent<AgentEnforcerBallistics> ();
		if (transform.parent != null) {
			sync = transform.parent.GetComponent<AgentEnforcerSync> ();
		}
		if (worldColliderAndLowWallLayerMask == 0) {
			worldColliderAndLowWallLayerMask = 1 << LayerMask.NameToLayer ("WorldCollider") | 1 << LayerMask.NameToLayer ("LowWallCollider");
		}
	}

	public virtual void OnTriggerEnter(Collider other){
	}

	public virtual void hitByBullet(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, bool fromExtraTrigger){
		ragdollAgent (collisionPoint, bulletVelocity.normalized * bulletForce);
	}

	public virtual void hitByGrenade(Vector3 forceVec, NetworkInstanceId grenadeOwnerId){
		ragdollAgent (transform.position, forceVec);
	}

	public virtual void hitByMelee(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		ragdollAgent (collisionPoint, forceVec);
	}

	public virtual void hitByBike(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		ragdollAgent (collisionPoint, forceVec);
	}

	/// <summary>The first hit takes the agent off its feet, his marker showing Dead first
	/// (EmotionalController.setDead refuses a ragdolling agent); later hits only push the body.</summary>
	void ragdollAgent(Vector3 collisionPoint, Vector3 forceVec){
		Transform rootj = transform.Find ("RootJoint");
		if (!markedForRagdoll) {
			markedForRagdoll = true;
			if (pathing) {
				EmotionalController emotions = GetComponent<EmotionalController> ();
				if (emotions) {
					emotions.setDead ();
				}
				pathing.isRagdolling = true;
				if (pathing.agent) {
					pathing.agent.enabled = false;
				}
				if (pathing.animator) {
					pathing.animator.enabled = false;
				}
				if (pathing.thisCollider) {
					pathing.thisCollider.enabled = false;
				}
			}
			if (ballistics) {
				ballistics.isDisabled = true;
			}
			foreach (Rigidbody bone in GetComponentsInChildren<Rigidbody> ()) {
				if (bone.transform != transform) {
					bone.isKinematic = false;
				}
			}
		}
		if (bloodSpray != null && forceVec != Vector3.zero) {
			Instantiate (bloodSpray, collisionPoint, Quaternion.LookRotation (forceVec, Vector3.up));
		}
		if (rootj != null && rootj.GetComponent<Rigidbody> () != null) {
			rootj.GetComponent<Rigidbody> ().AddForce (StaticMethods.getFixedRateModifier () * forceVec, ForceMode.Impulse);
		}
	}
}
