using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    static ShopBargeSpawner Spawner(int shopId, params ShopItem[] items)
    {
        var spawner = Make<ShopBargeSpawner>("Barge" + shopId);
        spawner.gameObject.tag = "ShopBargeSpawn";
        spawner.shopId = shopId;
        spawner.items = items;
        spawner.bargePrefab = new GameObject("BargeModel");
        spawner.bargePrefab.AddComponent<Animator>();
        var counter = PlayerTests.Scene.Child(spawner.gameObject, "Triggers/ShopTrigger");
        counter.AddComponent<ShopCounter>();
        counter.SetActive(false);
        return spawner;
    }

    // Job 29: a saved barge comes back on start; unlocking another spawns it, saves both ids, and
    // after its entrance the counter opens for that shop.
    [Fact]
    public void BargesAreUnlockedSpawnedSavedAndTheirCounterSwitchedOn()
    {
        PlayerTests.Scene.World();
        GameSaveManager.Instance.SetShopUnlockStatus(new ShopUnlockStatus { unlockedBarges = new[] { 5 } });
        var saved = Spawner(5);
        var barge = Spawner(3);
        Make<ShopBargeSpawnManager>();
        Engine.Step();
        Assert.True(saved.isSpawned);
        Assert.False(barge.isSpawned);

        ShopBargeSpawnManager.shared.spawnBargeForShop(3, true);
        Assert.True(barge.isSpawned);
        Assert.Equal(new[] { 5, 3 }, GameSaveManager.Instance.GetShopUnlockStatus().unlockedBarges);
        var counter = barge.transform.Find("Triggers/ShopTrigger").GetComponent<ShopCounter>();
        Engine.RunFor(3.9f);
        Assert.False(counter.gameObject.activeSelf);
        Engine.RunFor(0.2f);
        Assert.True(counter.gameObject.activeSelf);
        Assert.Equal(3, counter.shopId);
    }

    // Job 30: at the counter, interact opens the shop with the barge's items; buying takes the
    // price and gives the weapon; an owned item is not sold again; what the purse can't pay is
    // refused with the warning.
    [Fact]
    public void TheCounterOpensTheShopWhichSellsWhatThePurseCanPay()
    {
        PlayerTests.Scene.World();
        var rifle = new ShopItem { type = ShopItemType.weapon, weaponId = WeaponType.rifle, yenCost = 60 };
        var banana = new ShopItem { type = ShopItemType.grenade, grenadeId = 1, yenCost = 60 };
        var barge = Spawner(3, rifle, banana);
        var wrapper = new GameObject("ShopWrapper");
        var canvasGo = PlayerTests.Scene.Child(wrapper, "ShopCanvas");
        canvasGo.SetActive(false);
        var shop = canvasGo.AddComponent<ShopCanvas>();
        shop.warningGroup = PlayerTests.Scene.Child(canvasGo, "Warning");
        wrapper.AddComponent<ChildCanvasEnabler>().childTransform = canvasGo.transform;
        Make<ShopBargeSpawnManager>();
        Make<MissionManager>();
        Make<InteractPromptController>();
        var purse = Make<PlayerPurse>();
        var arm = PlayerTests.Scene.Player();
        arm.tag = "Player";
        Engine.Step();
        purse.playerMoney = 100;
        barge.activatePurchaseTrigger();
        var counter = barge.GetComponentInChildren<ShopCounter>();

        counter.SendMessage("OnTriggerEnter", arm.GetComponent<Collider>());
        KeyCode interact = GameSaveManager.Instance.GetPCKeyBindings().getKeyCodeForAction(VELVELOR_KeyAction.eUse);
        Input.SetKey(interact, true);
        Engine.Run(2);
        Input.SetKey(interact, false);
        Assert.True(ShopCanvas.isShowing);
        Assert.Same(rifle, shop.selectedItem);

        Assert.True(shop.purchaseItem(rifle));
        Assert.Equal(40, purse.playerMoney);
        Assert.True(PlayerWeaponInventory.current.checkIfWeaponExists(PlayerTests.Scene.rifle));
        Assert.False(shop.purchaseItem(rifle));
        Assert.False(shop.purchaseItem(banana));
        Assert.True(shop.warningGroup.activeSelf);
        Assert.Equal(40, purse.playerMoney);
    }

    // Job 30, ownership per type: each type asks its own inventory, ammo is always owned.
    [Fact]
    public void OwnershipIsCheckedPerType()
    {
        PlayerTests.Scene.World();
        PlayerTests.Scene.Player();
        Engine.Step();
        Assert.True(new ShopItem { type = ShopItemType.grenade, grenadeId = 0 }.checkIfItemIsOwnedByPlayer());
        Assert.False(new ShopItem { type = ShopItemType.grenade, grenadeId = 1 }.checkIfItemIsOwnedByPlayer());
        Assert.True(new ShopItem { type = ShopItemType.outfit, outfitId = 0 }.checkIfItemIsOwnedByPlayer());
        Assert.False(new ShopItem { type = ShopItemType.skin, skinType = SkinType.weapon, skinId = 1 }.checkIfItemIsOwnedByPlayer());
        Assert.True(new ShopItem { type = ShopItemType.skin, skinType = SkinType.cat, skinId = 0 }.checkIfItemIsOwnedByPlayer());
        Assert.True(new ShopItem { type = ShopItemType.ammo, weaponId = WeaponType.sniper }.checkIfItemIsOwnedByPlayer());
    }
}
