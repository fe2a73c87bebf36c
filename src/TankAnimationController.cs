using UnityEngine;

/// <summary>Drives the spider tank's Animator: movement direction and speed, jump and landing on off-mesh links.</summary>
public class TankAnimationController : MonoBehaviour
{
	[HideInInspector]
	public Animator anim;

	private bool isMoving;

	void Awake()
	{
		anim = GetComponent<Animator>();
	}

	/// <summary>Below 0.2 m/s the tank counts as stopped; otherwise the move angle (0..360, clockwise from the hull's forward) is set.</summary>
	public void setMovementVector(Vector3 moveVec)
	{
		bool moving = moveVec.magnitude > 0.2f;
		if (moving != isMoving)
		{
			isMoving = moving;
			anim.SetBool("isMoving", isMoving);
		}
		if (moving)
		{
			float moveAngle = Vector3.Angle(moveVec, transform.parent.forward);
			if (Vector3.Dot(Vector3.Cross(transform.parent.forward, moveVec), Vector3.up) < 0)
			{
				moveAngle = 360 - moveAngle;
			}
			anim.SetFloat("moveAngleFloat", moveAngle);
		}
	}

	public void setJump()
	{
		anim.SetTrigger("jump");
	}

	public void setLand()
	{
		anim.SetTrigger("land");
	}
}
