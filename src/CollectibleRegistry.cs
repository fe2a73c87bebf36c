using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps count of what the player has collected. The cash collectibles placed in the level are
/// listed here (their id is their index): a collected one is gone from the world, and stays gone
/// once saved. Whenever something is collected, tryUpdateCollectibleStatus saves the collected
/// cash ids, the opened secret doors and the total of unlocked items (weapons, grenades, skins,
/// coats, cat skins, cash, secret doors and sights).
/// </summary>
public class CollectibleRegistry : MonoBehaviour
{
	public static CollectibleRegistry shared;

	public List<MoneyPickup> cashCollectibles = new List<MoneyPickup>();

	public List<int> collectedCollectibleIds = new List<int>();

	void Start()
	{
		collectedCollectibleIds = GameSaveManager.Instance.GetCollectiblesStatus().collectedCollectibleIds.ToList();
		foreach (int id in collectedCollectibleIds) {
			if (id < cashCollectibles.Count && cashCollectibles[id] != null) {
				cashRoot(cashCollectibles[id]).SetActive(false);
			}
		}
		shared = this;
	}

	static GameObject cashRoot(MoneyPickup pickup)
	{
		return (pickup.transform.parent != null ? pickup.transform.parent : pickup.transform).gameObject;
	}

	public static void tryUpdateCollectibleStatus()
	{
		if (shared != null) {
			shared.updateCollectibleStatus();
		}
	}

	void findCollectedCash()
	{
		for (int id = 0; id < cashCollectibles.Count; id++) {
			MoneyPickup pickup = cashCollectibles[id];
			if ((pickup == null || !cashRoot(pickup).activeSelf) && !collectedCollectibleIds.Contains(id)) {
				collectedCollectibleIds.Add(id);
			}
		}
	}

	public void updateCollectibleStatus()
	{
		findCollectedCash();
		int total = collectedCollectibleIds.Count;
		if (PlayerWeaponInventory.current != null) {
			total += PlayerWeaponInventory.current.getNumberOfOwnedWeaponsAndGrenades() + PlayerWeaponInventory.current.getNumberOfOwnedSkins();
		}
		if (PlayerClothing.current != null) {
			total += PlayerClothing.current.ownedCoatSkins.Count;
		}
		if (PlayerTrackaInventory.current != null) {
			total += PlayerTrackaInventory.current.ownedCatSkins.Count;
		}
		if (SecretDoorController.shared != null) {
			total += SecretDoorController.shared.openedDoorIds.Count;
			SecretDoorController.shared.saveDoorOpenedStatus();
		}
		if (TokyoTourismController.shared != null) {
			total += TokyoTourismController.shared.touredTriggerIds.Count;
		}
		CollectiblesStatus status = new CollectiblesStatus();
		status.totalNumberOfUnlockedItems = total;
		status.collectedCollectibleIds = collectedCollectibleIds.ToArray();
		GameSaveManager.Instance.SetCollectiblesStatus(status);
	}

	public string getCashCollectiblesText()
	{
		findCollectedCash();
		return string.Empty + collectedCollectibleIds.Count + "/" + cashCollectibles.Count;
	}
}
