/*
 * Wraps the base hit reactions with a shield flag: while switchBodyShield(true) is in effect,
 * bullet, grenade, melee and bike hits are dropped, and otherwise each goes to the base class.
 */
using UnityEngine;
using UnityEngine.Networking;

public class M_37_MarieReactions : NemesisReactions {
	
	private bool 		shieldOn;
	private Animator 	shieldAnim;
	
	public override void Awake() {
		base.Awake();
		// Only a direct child named BodyShield is looked up; if there is none, shieldAnim stays
		// null.
		Transform shieldTransform = transform.FindChild("BodyShield");
		if (shieldTransform != null) {
			shieldAnim = shieldTransform.GetComponent<Animator>();
		}
	}
	
	public void switchBodyShield(bool shieldToggle) {
		shieldOn = shieldToggle;
		// The flag is set before the trigger fires, so hits are blocked from this call onward,
		// whatever the animation is showing.
		shieldAnim.SetTrigger (!shieldOn ? "shieldOff" : "shieldOn");
	}
	// Immune to all hits while the shield is on
	public override void hitByBullet(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, bool fromExtraTrigger) {
		if(!shieldOn) {
			base.hitByBullet(collisionPoint,bulletVelocity,bulletForce,bulletOwnerId,fromExtraTrigger);
		}
	}

	public override void hitByGrenade(Vector3 forceVec, NetworkInstanceId grenadeOwnerId) {
		if(!shieldOn) {
			base.hitByGrenade(forceVec,grenadeOwnerId);
		}
	}

	public override void hitByMelee(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if(!shieldOn) {
			base.hitByMelee(collisionPoint,forceVec,meleeOwnerId);
		}
	}

	public override void hitByBike(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if(!shieldOn) {
			base.hitByBike(collisionPoint,forceVec,meleeOwnerId);
		}
	}
}
