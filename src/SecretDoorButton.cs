/*
 * Activates the switch when the current player's object enters its trigger.
 */
using UnityEngine;

public class SecretDoorButton : SecretDoorActivator 
{


	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == PlayerMovement.current.gameObject) 
		{
			activateSwitch();
		}
	}
	
}
