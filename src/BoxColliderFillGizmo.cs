/*
 * Fills the attached BoxCollider's volume in magenta in the Scene view, using the object's
 * local-space matrix. While the object is selected it is overdrawn in green with a black outline.
 */
using UnityEngine;

public class BoxColliderFillGizmo : MonoBehaviour
{
	BoxCollider box;

	void OnDrawGizmos()
	{
		// If no BoxCollider is attached, box stays null, so the lookup is retried on every draw.
		if (box == null) {
			box = GetComponent<BoxCollider> ();
		}

		if (box != null) {
			Matrix4x4 rotationMatrix = Matrix4x4.TRS (transform.position, transform.rotation, transform.localScale);
			Gizmos.matrix = rotationMatrix;
			Gizmos.color = Color.magenta;
			Gizmos.DrawCube (box.center, box.size);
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
			Gizmos.color = Color.green;
			Gizmos.DrawCube (box.center, box.size);

			Gizmos.color = Color.black;
			Gizmos.DrawWireCube (box.center, box.size);
		}
	}
}
