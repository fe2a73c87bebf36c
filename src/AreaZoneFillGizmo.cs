/*
 * Draws the attached BoxCollider's volume in the Scene view as a translucent filled box with a
 * black outline. It is blue normally and overdrawn in green while selected. The collider is looked
 * up on first draw and cached, and nothing is drawn if there is none.
 */
using UnityEngine;

public class AreaZoneFillGizmo : MonoBehaviour
{
	BoxCollider box;

	void OnDrawGizmos()
	{
		if (box == null) {
			box = GetComponent<BoxCollider> ();
		}

		if (box != null) {
			// Drawing in the object's local space lets the local box.center and box.size come out
			// positioned, rotated and scaled like the collider.
			Matrix4x4 rotationMatrix = Matrix4x4.TRS (transform.position, transform.rotation, transform.localScale);
			Gizmos.matrix = rotationMatrix;
			Gizmos.color = new Color (14f/255f, 178f/255f, 232f/255f, 0.5f);
			Gizmos.DrawCube (box.center, box.size);

			Gizmos.color = Color.black;
			Gizmos.DrawWireCube (box.center, box.size);
		}
	}

	void OnDrawGizmosSelected()
	{
		if (box == null) {
			box = GetComponent<BoxCollider> ();
		}

		if (box != null) {
			Matrix4x4 rotationMatrix = Matrix4x4.TRS (transform.position, transform.rotation, transform.localScale);
			Gizmos.matrix = rotationMatrix;
			Gizmos.color = new Color (0f, 1f, 8f/255f, 0.5f);
			Gizmos.DrawCube (box.center, box.size);

			Gizmos.color = Color.black;
			Gizmos.DrawWireCube (box.center, box.size);
		}
	}
}
