/*
 * Lets the player open a shop while standing in its trigger and pressing interact. Nothing happens
 * while paused or while terminals are disabled.
 */
using UnityEngine;


public class ShopCounter : MonoBehaviour 
{
	[HideInInspector]
	public bool playerInZone;
	[HideInInspector]
	public Vector3 worldPosition;

	[HideInInspector]
	public int shopId;

	void Awake()
	{
		worldPosition = transform.position;
	}
	
	void Update () 
	{
		if (GamePauseController.paused)
			return;

		if(playerInZone && GameControls.controls.interactKeyPressed() && MissionManager.manager.terminalsDisabled == false)
		{
			// Locks further interaction, then shows the shop canvas for the id set by the owning
			// shop.
			KeyLocking.shared.interactLocked = true;
			ShopBargeSpawnManager.shared.showCanvasForShopId(shopId);
		}
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player" && MissionManager.manager.terminalsDisabled == false)
		{
			InteractPromptController.controller.setInteractPromptVisible(true);
			playerInZone = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		// Leaving always hides the prompt, even if terminals were disabled on entry.
		if(other.gameObject.tag == "Player")
		{
			InteractPromptController.controller.setInteractPromptVisible(false);
			playerInZone = false;
		}
	}

}
