/*
 * Activates the switch when an object tagged Projectile enters its trigger.
 */
using UnityEngine;

public class SecretDoorTarget : SecretDoorActivator 
{

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Projectile") 
		{
			activateSwitch();
		}
	}

}
