/*
 * Reports any collision from the Projectiles layer as a rear hit on the TankDamage two levels up.
 */
using UnityEngine;

public class TankPoopPlate : MonoBehaviour
{
	private TankDamage dmg;
	
	void Awake()
	{
		dmg = transform.parent.parent.GetComponent<TankDamage>();
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Projectiles"))
		{
			dmg.rearHit();
		}
	}
	
		

}
