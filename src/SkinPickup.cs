using UnityEngine;

/// <summary>A skin lying in the world ("SkinPickupCollider"): a weapon, cat or coat skin by type and id.</summary>
public class SkinPickup : Pickup
{
	public SkinType skinType;
	public int skinId;
}
