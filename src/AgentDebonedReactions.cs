/*
 * Builds the ragdoll with the debone factory on the parent object instead, then sets each body it
 * made to dynamic with gravity and makes its collider solid.
 */
using UnityEngine;

public class AgentDebonedReactions : AgentReactions {

	public override void injectRagdoll(){
		
		
		RagdollFactoryGeneratedDebone rfg = new RagdollFactoryGeneratedDebone();
		
		rfg.CreateRagdollComponents (this.transform.parent.gameObject);
		
		
		foreach(Rigidbody rigidbody_i in rfg.allRigidbodies){
			rigidbody_i.isKinematic = false;
			rigidbody_i.useGravity = true;
			if(rigidbody_i.GetComponent<Collider>() != null){
				rigidbody_i.GetComponent<Collider>().isTrigger = false;
			}
		}
		
		
	}

}
