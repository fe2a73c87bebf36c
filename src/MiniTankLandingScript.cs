/*
 * Forwards the parent's collisions to the Armature's MiniTankBallistics only while isFalling is
 * set.
 */
using UnityEngine;

public class MiniTankLandingScript : MonoBehaviour {
	[HideInInspector]
	public bool isFalling = false;
	
	private MiniTankBallistics ballistics;
	
	private void Awake() {
		ballistics = transform.FindChild("Armature").GetComponent<MiniTankBallistics>();
	}

	private void OnCollisionEnter (Collision collision) {
		if (isFalling) {
			ballistics.parentCollision(collision);
		}
	}
}
