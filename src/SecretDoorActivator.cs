/*
 * Base for a door switch that forwards a hit to its door and shows the result. On success it
 * latches as activated; on failure it plays a fail animation and stays usable.
 */
using UnityEngine;





public class SecretDoorActivator : MonoBehaviour 
{

	[HideInInspector]
	public SecretDoor parentDoor;
	public bool activated;
	Animator switchAnimator;

	public virtual void Awake()
	{
		switchAnimator = GetComponent<Animator>();
	}



	public void activateSwitch()
	{
		// Already activated switches ignore further hits, so the door never counts one switch
		// twice.
		if (!activated) 
		{
			if(parentDoor != null)
			{

				bool sw = parentDoor.switchTriggeredForActivator(this);
				
				if(sw)
				{
					SoundLoopController.controller.secretDoorButtonSuccess();
					
					switchAnimator.SetBool("activated", true);
					activated = true;
				}
				else
				{
					SoundLoopController.controller.secretDoorButtonFailure();

					switchAnimator.SetTrigger("failHit");
				}
				
			}
		}
	}



	
	public void resetIfNecessary()
	{
		if (activated) 
		{
			activated = false;
			switchAnimator.SetBool("activated", false);
		}
	}
	
	public void setActiveFromController()
	{
		switchAnimator.SetBool("activated", true);
		activated = true;
	}
}
