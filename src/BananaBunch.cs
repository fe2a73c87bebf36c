/*
 * A grenade variant whose countdown does nothing; launching passes the velocity to each child
 * piece that has a Rigidbody and moves it to this object's parent.
 */
using UnityEngine;

public class BananaBunch : GrenadeLife {

	public Transform[] subBananas;

    public BananaBunch() { }
	public override void startCountDown(float time){

	}

	public override void setVelocityOfComponents(Vector3 velocity){
		foreach (Transform ban in subBananas) {
			Rigidbody rigidB = ban.GetComponent<Rigidbody>();
			if(rigidB != null){
				rigidB.velocity = velocity;
				rigidB.transform.parent = this.transform.parent;
			}
			
		}
	}
}
