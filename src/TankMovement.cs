using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the parent tank towards a target through its NavMeshAgent and turns it by hand. It also
/// feeds the agent's velocity to the audio and animation.
/// </summary>
public class TankMovement : MonoBehaviour
{
	[HideInInspector]
	public NavMeshAgent agent;
	
	public float rotationSpeed;
	
	//whichever object we are currently following.
	private Transform targetTransform;
	
	private TankBehaviour behaviour;
	private TankAnimationController anim;
	private TankAudio tankAudio;
	private TankOffMeshLinkBehaviour tankOffMeshLink;
		
	// Use this for initialization
	void Awake ()
	{
		agent = transform.parent.GetComponent<NavMeshAgent>();
		// Turning is done by adjustHorizontallyToRotation, so the agent must not rotate the parent
		// as well.
		agent.updateRotation = false;
		
		behaviour = GetComponent<TankBehaviour>();
		anim = GetComponent<TankAnimationController>();
		tankAudio = GetComponent<TankAudio>();
		tankOffMeshLink = transform.parent.GetComponent<TankOffMeshLinkBehaviour>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (behaviour.currentBehaviour == TankBehaviourState.tracking || behaviour.currentBehaviour == TankBehaviourState.engaging)
		{
			if (targetTransform != null)
			{
				//move towards the target if we are too far away.
				if (Vector3.Distance(transform.position, targetTransform.position) > 5f && agent.enabled)
				{
					// Within 5 units the agent keeps its previous destination instead of closing
					// in further.
					agent.SetDestination(targetTransform.position);
				}
				
				//look at the target adjusting only rotation on the horizontal plane.
				Quaternion lookRotation = Quaternion.LookRotation(targetTransform.position - transform.position, Vector3.up);
				adjustHorizontallyToRotation(lookRotation);
				
				

			}
		}
		
		
		//set the tank's animations to match its speed.
		tankAudio.setSpeed(agent.velocity.magnitude);
		anim.setMovementVector(agent.velocity);
	}

	//This is public just so we can call it when we wish to start following our target.
	public void setTracking(Transform transformToFollow)
	{
		tankAudio.startTank();
		StartCoroutine(waitBeforeStartingTank(transformToFollow));
	}

	/// <summary>
	/// The target is set only after the start-up clip's length. Until then Update has nothing to
	/// follow, so the tank stays put while the engine sound plays.
	/// </summary>
	private IEnumerator waitBeforeStartingTank(Transform transformToFollow)
	{
		yield return new WaitForSeconds(tankAudio. startUp.length);
		targetTransform = transformToFollow;	
	}
	
	/// <summary>
	/// Turns the parent's yaw by a fixed rotationSpeed degrees per call, not scaled by frame time.
	/// No turn happens while the difference is within rotationSpeed.
	/// </summary>
	private void adjustHorizontallyToRotation(Quaternion rotationToTurnToward)
	{
		Transform ownerTankTransform = transform.parent.transform;
		//we need to adjust our rotation to the target.
		if (Mathf.Abs(transform.rotation.eulerAngles.y - rotationToTurnToward.eulerAngles.y) > rotationSpeed)
		{
			float newYRotation = 0;
			
			//adjust for turning over 360-0
			if (ownerTankTransform.rotation.eulerAngles.y > 180 && rotationToTurnToward.eulerAngles.y < 180)
			{
				// This takes the short way across 0/360. For example, with the owner at 350, the
				// target at 10 and a speed of 5, 10 < 170, so the yaw goes to 355 and wraps
				// towards 10.
				if(rotationToTurnToward.eulerAngles.y < (ownerTankTransform.rotation.eulerAngles.y - 180))
				{
					newYRotation = ownerTankTransform.localRotation.eulerAngles.y + rotationSpeed;
				}
				else
				{
					newYRotation = ownerTankTransform.localRotation.eulerAngles.y - rotationSpeed;
				}
			}
			else if (ownerTankTransform.rotation.eulerAngles.y < 180 && rotationToTurnToward.eulerAngles.y > 180)
			{
				if(ownerTankTransform.rotation.eulerAngles.y < (rotationToTurnToward.eulerAngles.y - 180))
				{
					newYRotation = ownerTankTransform.localRotation.eulerAngles.y - rotationSpeed;
					
				}
				else
				{
					newYRotation = ownerTankTransform.localRotation.eulerAngles.y + rotationSpeed;
					
				}
			}
		//standard adjustments from 0-360
			else
			{
				if(ownerTankTransform.rotation.eulerAngles.y > rotationToTurnToward.eulerAngles.y)
				{
					newYRotation = ownerTankTransform.localRotation.eulerAngles.y - rotationSpeed;
					
				}
				
				if(ownerTankTransform.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y)
				{
					newYRotation = ownerTankTransform.localRotation.eulerAngles.y + rotationSpeed;
				}
				
			}
			
			// Only yaw changes; the existing x and z tilt are kept.
			ownerTankTransform.localRotation = Quaternion.Euler(ownerTankTransform.localRotation.eulerAngles.x, newYRotation, ownerTankTransform.localRotation.eulerAngles.z);
		}
	}
}
