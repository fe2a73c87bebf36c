/*
 * Turns the parent object into a ragdoll: it generates ragdoll components on it, then makes every
 * created Rigidbody dynamic with gravity and its Collider solid.
 */
using UnityEngine;

public class M_37_MarieRagdoll : MonoBehaviour {

	#region methods
	public void generalRagdollMarie() {
		RagdollFactoryGenerated ragdollFactory = new RagdollFactoryGenerated();
		ragdollFactory.CreateRagdollComponents(transform.parent.gameObject);
		foreach(Rigidbody enemyRigid in ragdollFactory.allRigidbodies) {
			enemyRigid.isKinematic = false;
			enemyRigid.useGravity = true;
			if (enemyRigid.GetComponent<Collider>() != null) {
				enemyRigid.GetComponent<Collider>().isTrigger = false;
			}
		}
	}
	#endregion
}
