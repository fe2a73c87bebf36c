using UnityEngine;


/// <summary>
/// Turns this transform toward the target by at most aimSpeed degrees per axis each frame; the step
/// is not scaled by frame time. linedUp reports whether forward is within linedUpThresholdAngle of
/// the aim vector.
/// </summary>
public class WeaponAimLerp : MonoBehaviour {
	// Vars
	public AimRestriction restriction;
	public float aimSpeed;
    public bool linedUp;
    public float linedUpThresholdAngle;
    public bool shouldUseBottonYLimit;
    public float bottomY;
	private Vector3 requiredVector;
    public bool shouldAimAtFeet;

	[HideInInspector]
	public bool shouldTrack;
	[HideInInspector]
	public Transform targetTransform;


	// Methods
	public void setTargetTransform(Transform targTran)
	{
		targetTransform = targTran;
	}

	private void Update()
	{
		if (GamePauseController.paused) return;

		if (targetTransform != null && shouldTrack)
		{
            Vector3 additionalHeight = Vector3.zero;
            CapsuleCollider collider = targetTransform.GetComponent<CapsuleCollider>();
            if (collider)
            {
                if (shouldAimAtFeet)
                {
                    // Aims a quarter of the collider height above the target's position, e.g.
                    // height 2 gives 0.5.
                    additionalHeight = new Vector3(0, collider.height / 4.0f, 0);
                }
                else
                {
                    // Aims 0.5 below the collider height, e.g. height 2 gives 1.5.
                    additionalHeight = new Vector3(0, collider.height - 0.5f, 0);
                }
            }
			requiredVector = targetTransform.position + additionalHeight - transform.position;
			Quaternion rotationToTurnToward = Quaternion.LookRotation(requiredVector, Vector3.up);
			switch (restriction) // Checks the aimRestriction
			{
			// Time to turn toward time
			case AimRestriction.none: // Aims both
                // & does not short-circuit, so yaw and pitch are both adjusted every frame.
                linedUp = adjustHorizontallyToRotation(rotationToTurnToward) & adjustVerticallyToRotation(rotationToTurnToward);
            break;
			case AimRestriction.horizontalOnly: // Aims only horizontally
				linedUp = adjustHorizontallyToRotation(rotationToTurnToward);
			break;
			case AimRestriction.VerticalOnly: // Aims only vertically
                linedUp = adjustVerticallyToRotation(rotationToTurnToward);
			break;
			}
		}

	}

	private bool adjustHorizontallyToRotation(Quaternion rotationToTurnToward)
	{
		// No step is taken when the gap is within aimSpeed, so the turret does not overshoot back
		// and forth. Euler angles are in [0, 360), so 359 against 1 reads as 358 and still turns.
		if (Mathf.Abs(transform.rotation.eulerAngles.y - rotationToTurnToward.eulerAngles.y) > aimSpeed) // Checks to see if the misalignment is enough to turn calculate new rotation
		{	
			
			float yValue = 0; // The assigned value at the end
			
			// Picks the shorter way across the 0/360 seam. Current 350, target 10: 10 < 170, so it
			// adds and passes through 360. Current 200, target 10: 10 < 20, so it also adds.
			if (transform.rotation.eulerAngles.y > 180.0f && rotationToTurnToward.eulerAngles.y < 180.0f) // Fixes how transform.localrotation is incorrectly updated in Awake compared to rotation (which is correct)
			{
				if (rotationToTurnToward.eulerAngles.y < transform.rotation.eulerAngles.y - 180.0f) // Checks the direction it should turn
				{
					yValue = transform.localRotation.eulerAngles.y + aimSpeed;
				}
				else
				{
					yValue = transform.localRotation.eulerAngles.y - aimSpeed;
				}
				
			} else if (transform.rotation.eulerAngles.y < 180.0f && rotationToTurnToward.eulerAngles.y > 180.0f) // Fixes how transform.localrotation is incorrectly updated in Awake compared to rotation (which is correct)
			{
				// Mirror case: current 10, target 350: 10 < 170, so it subtracts and passes
				// through 0.
				if (transform.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y - 180.0f) // Checks the direction it should turn
				{
					yValue = transform.localRotation.eulerAngles.y - aimSpeed;
				}
				else
				{
					yValue = transform.localRotation.eulerAngles.y + aimSpeed;
				}
			} else
			{
				if (transform.rotation.eulerAngles.y > rotationToTurnToward.eulerAngles.y) // Checks the direction it should turn
				{
					yValue = transform.localRotation.eulerAngles.y - aimSpeed;
				}
				if (transform.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y) // Checks the direction it should turn
				{
					yValue = transform.localRotation.eulerAngles.y + aimSpeed;
				}
			}
			// The direction is chosen from world angles, but the step is written to local angles,
			// keeping local x and z.
			transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, yValue, transform.localRotation.eulerAngles.z);
			
		}

		// The threshold is checked against the full 3D aim vector. A horizontal-only turret
		// reports lined up only if the height difference also fits within it.
		return Vector3.Angle(requiredVector, transform.forward) < linedUpThresholdAngle;
	}
	
	private bool adjustVerticallyToRotation(Quaternion rotationToTurnToward)
	{
		if (Mathf.Abs(transform.rotation.eulerAngles.x - rotationToTurnToward.eulerAngles.x) > aimSpeed) // Checks to see if the misalignment is enough to turn calculate new rotation
		{
			float xValue = 0; // The assigned value at the end
			
			if (transform.rotation.eulerAngles.x > 180.0f && rotationToTurnToward.eulerAngles.x < 180.0f) // Fixes how transform.localrotation is incorrectly updated in Awake compared to rotation (which is correct)
			{
				if (rotationToTurnToward.eulerAngles.x < transform.rotation.eulerAngles.x - 180.0f) // Checks the direction it should turn
				{
					xValue = transform.localRotation.eulerAngles.x + aimSpeed;
				}
				else
				{
					xValue = transform.localRotation.eulerAngles.x - aimSpeed;
				}
				
			} else if (transform.rotation.eulerAngles.x < 180.0f && rotationToTurnToward.eulerAngles.x > 180.0f) // Fixes how transform.localrotation is incorrectly updated in Awake compared to rotation (which is correct)
			{
				if (transform.rotation.eulerAngles.x < rotationToTurnToward.eulerAngles.x - 180.0f) // Checks the direction it should turn
				{
					xValue = transform.localRotation.eulerAngles.x - aimSpeed;
				}
				else
				{
					xValue = transform.localRotation.eulerAngles.x + aimSpeed;
				}
			} else
			{
				if (transform.rotation.eulerAngles.x > rotationToTurnToward.eulerAngles.x) // Checks the direction it should turn
				{
					xValue = transform.localRotation.eulerAngles.x - aimSpeed;
				}
				if (transform.rotation.eulerAngles.x < rotationToTurnToward.eulerAngles.x) // Checks the direction it should turn
				{
					xValue = transform.localRotation.eulerAngles.x + aimSpeed;
				}
			}
			
			// Positive x pitches downward. A step landing in (bottomY, 180) is cancelled and the
			// current pitch is kept, e.g. with bottomY 30 a step to 32 is dropped.
			if (shouldUseBottonYLimit && xValue > bottomY && xValue < 180) // Checks to see if the corner should stop descending past a certian value
			{
				xValue = transform.localRotation.eulerAngles.x;
			}
			
			transform.localRotation = Quaternion.Euler(xValue, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
		}

		return Vector3.Angle(requiredVector, transform.forward) < linedUpThresholdAngle;
	}
}
