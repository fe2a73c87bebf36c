using UnityEngine;

/// <summary>
/// Added to the player's RootJoint when the player goes down as a ragdoll. While it lives the
/// player counts as ragdolling; getUp (the respawn's get-up, through the sync) stands the player
/// where the body lies: the bones stop their physics, the player's collider, animator and body
/// come back, and the get-up animation plays face up or face down.
/// </summary>
public class PlayerRagdollReactions : MonoBehaviour
{
	PlayerMovement movement;
	PlayerReactions reactions;

	void Awake()
	{
		movement = transform.parent.GetComponent<PlayerMovement>();
		reactions = transform.parent.GetComponent<PlayerReactions>();
		movement.setIsRagdolling(true);
	}

	public void getUp()
	{
		Transform armature = transform.parent;
		bool faceUp = Vector3.Dot(transform.forward, Vector3.up) > 0f;
		foreach (Rigidbody bone in armature.GetComponentsInChildren<Rigidbody>()) {
			if (bone.transform != armature) {
				bone.isKinematic = true;
			}
		}
		armature.position = new Vector3(transform.position.x, armature.position.y, transform.position.z);
		armature.rotation = Quaternion.Euler(0f, armature.rotation.eulerAngles.y, 0f);

		reactions.playerCollider.enabled = true;
		reactions.anim.enabled = true;
		reactions.playerRigidbody.isKinematic = false;
		reactions.anim.SetTrigger(faceUp ? "getUpBack" : "getUpFront");
		movement.setIsRagdolling(false);
		Destroy(this);
	}
}
