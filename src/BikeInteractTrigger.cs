using UnityEngine;

/// <summary>The zone around a bike where the interact key gets the player on it, or off it again.</summary>
public class BikeInteractTrigger : MonoBehaviour
{
	public BikeMovement bike;
	public bool playerInZone;

	void Update()
	{
		if (playerInZone && GameControls.controls.interactKeyPressed() && !PlayerMovement.current.frozenInAnim) {
			bike.useBike(!bike.bikeActive);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject) {
			playerInZone = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject) {
			playerInZone = false;
		}
	}
}
