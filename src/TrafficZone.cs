/*
 * A box trigger that tells the traffic controller when the player enters and tracks whether the
 * player is inside. Exiting sends nothing to the controller.
 */
using UnityEngine;

public class TrafficZone : MonoBehaviour {

	public int zoneId;

	private BoxCollider zoneCollider;

	private GameObject playerObj;

	private bool playerInZone;

	void Awake () {
		zoneCollider = GetComponent<BoxCollider>();
	}
	
	public void OnTriggerEnter(Collider other) {
		if(PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject) {
			playerInZone = true;
			if(TrafficController.shared != null) {
				TrafficController.shared.playerEnteredZone(this);
			}
		}
	}

	public void OnTriggerExit(Collider other) {
		if(PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject) {
			// The flag is cleared only when the player's position really lies outside the box's
			// bounds.
			if(!zoneCollider.bounds.Contains(PlayerMovement.current.transform.position)) {
				playerInZone = false;
			}
		}
	}
}
