using UnityEngine;

/// <summary>Cash lying in the world ("MoneyPickupCollider"), dropped as loot or placed as a collectible.</summary>
public class MoneyPickup : Pickup
{
	public int amountOfMoneyToAdd;
}
