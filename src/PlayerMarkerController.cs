using UnityEngine;

/// <summary>
/// The markers around the player: the ring on the floor under the player with the line down to
/// it, the rotation group that points where the player moves, the jump indicator's animator and
/// the planar marker's animator (special-weapon state). A mission can hide them all.
/// </summary>
public class PlayerMarkerController : MonoBehaviour
{
	public static PlayerMarkerController controller;

	public Transform ringMarker;
	public Transform downLine;
	public Transform rotationGroup;
	public Animator jumpIndicator;
	public GameObject planarAnimator;
	public GameObject markerGroup;

	void Awake()
	{
		controller = this;
	}

	public void passFloatToJumpIndicator(string parameter, float value)
	{
		jumpIndicator.SetFloat(parameter, value);
	}

	public void passBoolToJumpIndicator(string parameter, bool value)
	{
		jumpIndicator.SetBool(parameter, value);
	}

	public void pointRotationGroupAtRelativePosition(Vector3 relativePosition)
	{
		if (relativePosition != Vector3.zero) {
			rotationGroup.rotation = Quaternion.LookRotation(relativePosition, Vector3.up);
		}
	}

	public void setPositionOfRingMarker(Vector3 position)
	{
		ringMarker.position = position;
	}

	/// <summary>The line runs down from the ring to the floor: its length is the floor's distance.</summary>
	public void setHeightOfDownLine(float height)
	{
		downLine.localScale = new Vector3(downLine.localScale.x, height, downLine.localScale.z);
	}

	public void hidePlayerMarker(bool hide)
	{
		markerGroup.SetActive(!hide);
	}
}
