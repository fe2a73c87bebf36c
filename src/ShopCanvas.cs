/*
 * Showing the canvas rebuilds the item rows, selects the first item and pauses the game, and
 * hiding it resumes the game. Selecting an item shows its cost and enables buying only for ammo or
 * items not yet owned. A purchase first checks that the item can be bought and paid for, then
 * takes the money, gives the item and appends it to the saved purchase list. After that it either
 * closes the shop and runs postShopAction, or selects the item again to refresh the buy button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The shop screen: lists the items of the shop that opened it, and buys the selected one when
/// the purse can pay, giving the item to the inventory of its type. Owned items (other than ammo)
/// are not sold again. A mission may ask the shop to close after one particular purchase and then
/// run its postShopAction.
/// </summary>
public class ShopCanvas : MonoBehaviour
{
	public static ShopCanvas shared;
	/// <summary>
	/// isShowing is set by OnEnable and cleared by OnDisable.
	/// </summary>
	public static bool isShowing;

	[HideInInspector]
	public ShopItem[] shopItems = new ShopItem[0];
	[HideInInspector]
	public ShopItem selectedItem;

	[HideInInspector]
	public bool shouldHideAfterParticularPurchase;
	/// <summary>
	/// The bought item is compared with this one through Equals.
	/// </summary>
	[HideInInspector]
	public ShopItem itemToCloseAfterPurchaseOf;
	public System.Action postShopAction;

	public GameObject listItemPrefab;
	public Transform listParent;
	public ScrollRect mainScroll;
	public Text costText;
	public Button buyButton;
	public GameObject warningGroup;

	/// <summary>
	/// These rows are made by fillList and destroyed when it runs again.
	/// </summary>
	List<GameObject> listObjects = new List<GameObject>();

	void Awake()
	{
		shared = this;
	}

	void OnEnable()
	{
		shared = this;
		isShowing = true;
		fillList();
		if (GamePauseController.controller != null) {
			// This pause is paired with resumeForObserver in OnDisable, so hiding the canvas lifts
			// it.
			GamePauseController.controller.pauseForObserver(this);
		}
	}

	void OnDisable()
	{
		isShowing = false;
		if (GamePauseController.controller != null) {
			GamePauseController.controller.resumeForObserver(this);
		}
	}

	void Update()
	{
		if (GameControls.controls == null) {
			return;
		}
		if (GameControls.controls.escapeKeyPressed() ||
			(GameControls.controls.GetInputState() == InputState.Controller && GameControls.controls.backButtonPressed())) {
			KeyLocking.shared.skinLocked = true;
			hideShop();
		}
	}

	void fillList()
	{
		// Clearing the old rows first keeps a reopened shop from listing its items twice.
		foreach (GameObject old in listObjects) {
			Destroy(old);
		}
		listObjects.Clear();
		selectedItem = null;

		if (listItemPrefab != null) {
			foreach (ShopItem item in shopItems) {
				GameObject row = (GameObject)Instantiate(listItemPrefab, listParent);
				ShopListItem listItem = row.GetComponent<ShopListItem>();
				listItem.item = item;
				listItem.parentCanvas = this;
				if (mainScroll != null) {
					listItem.setMailScrollForButton(mainScroll);
				}
				listObjects.Add(row);
			}
		}
		// Selecting the first item fills in the cost and the buy button. In an empty shop
		// selectedItem stays null and buyPressed does nothing.
		if (shopItems.Length > 0) {
			itemSelected(shopItems[0], null);
		}
	}

	public void itemSelected(ShopItem item, GameObject button)
	{
		selectedItem = item;
		if (costText != null) {
			costText.text = item.yenCost.ToString();
		}
		if (buyButton != null) {
			buyButton.interactable = canBeBought(item);
		}
	}

	bool canBeBought(ShopItem item)
	{
		return item.type == ShopItemType.ammo || !item.checkIfItemIsOwnedByPlayer();
	}

	public void buyPressed()
	{
		if (selectedItem != null) {
			purchaseItem(selectedItem);
		}
	}

	/// <summary>
	/// Pays for the item and gives it. Without the money, the warning shows instead.
	/// </summary>
	void purchaseItem(ShopItem item)
	{
		// The rule is checked again here, because buying does not go through the buy button's
		// state.
		if (!canBeBought(item)) {
			return;
		}
		// With 500 held and a cost of 800, the warning shows and nothing is paid.
		if (PlayerPurse.current.playerMoney < item.yenCost) {
			if (warningGroup != null) {
				warningGroup.SetActive(true);
			}
			return;
		}

		PlayerPurse.current.addFunds(-item.yenCost, true);
		giveItem(item);

		// The saved purchases array is copied into a list so the new one can be appended, and the
		// array is then written back.
		PurseContents purse = GameSaveManager.Instance.GetPurseContent();
		List<Purchase> purchases = new List<Purchase>(purse.purchases);
		purchases.Add(new Purchase(item));
		purse.purchases = purchases.ToArray();
		GameSaveManager.Instance.SetPurseContents(purse);

		// Both flags are cleared and the action is taken out before it runs, so it runs once. Any
		// new action it sets is not wiped.
		if (shouldHideAfterParticularPurchase && item.Equals(itemToCloseAfterPurchaseOf)) {
			shouldHideAfterParticularPurchase = false;
			itemToCloseAfterPurchaseOf = null;
			hideShop();
			System.Action action = postShopAction;
			postShopAction = null;
			if (action != null) {
				action();
			}
		} else {
			// Selecting the item again refreshes the buy button: a weapon just bought is now
			// owned, so the button turns off, while ammo stays buyable.
			itemSelected(item, null);
		}
	}

	void giveItem(ShopItem item)
	{
		switch (item.type) {
		case ShopItemType.weapon:
			PlayerWeaponInventory.current.addWeaponToBelt(WeaponRegistry.registry.getWeaponWithTypeAndId(item.weaponId, item.weaponSubId), true);
			break;
		case ShopItemType.grenade:
			PlayerWeaponInventory.current.addGrenadeToInventory(GrenadeRegistry.registry.getGrenadeWithId(item.grenadeId), true);
			break;
		case ShopItemType.tracka:
			PlayerTrackaInventory.current.addTrackaToInventory(TrackaRegistry.registry.getTrackaWithId(item.trackaId), true);
			break;
		case ShopItemType.outfit:
			PlayerClothing.current.addOutfitToWardrobe(OutfitRegistry.registry.getOutfitWithId(item.outfitId), true);
			break;
		case ShopItemType.ammo:
			// Only the ammo case saves the inventory status here.
			PlayerWeaponInventory.current.addAmmoForWeaponType(item.ammoAmount, item.weaponId);
			PlayerWeaponInventory.current.saveInventoryStatus();
			break;
		case ShopItemType.skin:
			Skin skin = SkinRegistry.registry.getSkinWithTypeAndId(item.skinType, item.skinId);
			// A skin goes to the weapon inventory, the cat inventory or the wardrobe, according to
			// its skin type.
			switch (item.skinType) {
			case SkinType.weapon:
				PlayerWeaponInventory.current.addSkinToInventory(skin, true);
				break;
			case SkinType.cat:
				PlayerTrackaInventory.current.addCatSkinToInventory(skin, true);
				break;
			case SkinType.coat:
				PlayerClothing.current.addCoatSkinToWardrobe(skin, true);
				break;
			}
			break;
		}
	}

	public void hideShop()
	{
		// Hiding goes through the parent's ChildCanvasEnabler rather than switching this object
		// off directly.
		transform.parent.GetComponent<ChildCanvasEnabler>().setShouldShow(false);
	}

	/// <summary>
	/// The warning's animation has gone back to idle: the warning hides.
	/// </summary>
	public void idleReached()
	{
		// The warning shown for a failed purchase is hidden here.
		if (warningGroup != null) {
			warningGroup.SetActive(false);
		}
	}
}
