using UnityEngine;

/// <summary>
/// The pad that holds 42, the backpack: the player walking onto it takes the backpack (PlayerAsset42
/// turns on) and the pad shows empty; when the backpack is switched off the pad shows it again.
/// </summary>
public class Asset42SpawnPad : MonoBehaviour
{
	public static Asset42SpawnPad shared;

	public GameObject padAsset;

	void Awake()
	{
		shared = this;
	}

	void OnTriggerEnter(Collider other)
	{
		if (PlayerAsset42.current == null || other.gameObject != PlayerAsset42.current.gameObject) {
			return;
		}
		if (padAsset != null && padAsset.activeSelf) {
			padAsset.SetActive(false);
			PlayerAsset42.current.setActive(true);
		}
	}

	public void respawnAsset()
	{
		if (padAsset != null) {
			padAsset.SetActive(true);
		}
	}
}
