/*
 * Describes one shop entry, where type selects which id fields matter. Equality and ownership
 * checks both switch on type and read only that type's fields.
 */
using UnityEngine;

[System.Serializable]
public class ShopItem  
{
	public ShopItemType type;

	public int yenCost;
	public WeaponType weaponId;
	public float weaponSubId;

	public int grenadeId;

	public int trackaId;

	public int outfitId;

	public int ammoAmount;

	public SkinType skinType;
	public int skinId;

	public float propertyHeight;


	public override bool Equals (object obj)
	{
		if (obj == null) 
		{
			return false;
		}

		ShopItem objectAsShopItem = obj as ShopItem;
		if (objectAsShopItem == null) 
		{
			return false;
		}

		// Items of different types are never equal, and cost and ammoAmount are ignored. Weapons
		// match on type and sub id, but ammo matches on weapon type alone, so two ammo packs for
		// one weapon with different amounts compare equal.
		if (type == objectAsShopItem.type) 
		{
			switch(type)
			{
			case ShopItemType.weapon:
				return (weaponId == objectAsShopItem.weaponId && weaponSubId == objectAsShopItem.weaponSubId);
			case ShopItemType.grenade:
				return grenadeId == objectAsShopItem.grenadeId;
			case ShopItemType.tracka:
				return trackaId == objectAsShopItem.trackaId;
			case ShopItemType.outfit:
				return outfitId == objectAsShopItem.outfitId;
			case ShopItemType.ammo:
				return weaponId == objectAsShopItem.weaponId;
			case ShopItemType.skin:
				return (skinType == objectAsShopItem.skinType && skinId == objectAsShopItem.skinId);
			}
		}
				
		return false;
	
	}


	/// <summary>
	/// Resolves the item through its registry and asks the player's matching inventory. Ammo counts
	/// as owned, and any unlisted type or skin type returns false.
	/// </summary>
	public bool checkIfItemIsOwnedByPlayer()
	{

		switch(type)
		{
		case ShopItemType.weapon:
			return PlayerWeaponInventory.current.checkIfWeaponExists(WeaponRegistry.registry.getWeaponWithTypeAndId(weaponId, weaponSubId));
		case ShopItemType.grenade:
			return PlayerWeaponInventory.current.checkIfGrenadeIsOwned(GrenadeRegistry.registry.getGrenadeWithId(grenadeId));
		case ShopItemType.tracka:
			return PlayerTrackaInventory.current.checkIfTrackaIsOwned(TrackaRegistry.registry.getTrackaWithId(trackaId));
		case ShopItemType.outfit:
			return PlayerClothing.current.checkIfOutfitIsOwned(OutfitRegistry.registry.getOutfitWithId(outfitId));
		case ShopItemType.ammo:
			return true;
		case ShopItemType.skin:
		
			// The skin is looked up once, then the owning inventory is picked by skin type: weapon
			// skins from weapons, cat skins from trackas, coats from clothing.
			Skin skin = SkinRegistry.registry.getSkinWithTypeAndId(skinType, skinId);
			switch(skinType)
			{
			case SkinType.weapon:
				return PlayerWeaponInventory.current.checkIfSkinIsOwned(skin);
			case SkinType.cat:
				return PlayerTrackaInventory.current.checkIfCatSkinIsOwned(skin);
			case SkinType.coat:
				return PlayerClothing.current.checkIfCoatIsOwned(skin);
			default:
				return false;
			}
		}

		return false;
	}




}
