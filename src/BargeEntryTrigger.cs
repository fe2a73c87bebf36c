/*
 * Starts the barge entry of the grandparent's spawner when the player enters.
 */
using UnityEngine;



public class BargeEntryTrigger : MonoBehaviour 
{


	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player") 
		{
			transform.parent.parent.GetComponent<ShopBargeSpawner>().spawnBargeIn();

		}
	}


}
