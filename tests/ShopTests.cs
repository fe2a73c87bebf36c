/*
 * Drives the shop, skin, clothing and tracka features through small hand-built scenes on top of
 * the world and player that PlayerTests.Scene provides. Spawner and Carousel build the few objects
 * those components are given: a tagged barge spawner with a placeholder model and an inactive
 * ShopCounter under Triggers/ShopTrigger, and an inactive skin carousel with its image, animator
 * and text children. Each test seeds state through GameSaveManager.Instance or the registries,
 * steps the engine so the components set themselves up, then calls them directly or presses keys
 * through Input.SetKey, taking the keys from the saved PC key bindings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// Builds a barge spawner for one shop id with the given items. The counter child starts
    /// inactive; the first test shows it being switched on only after the barge's entrance.
    /// </summary>
    static ShopBargeSpawner Spawner(int shopId, params ShopItem[] items)
    {
        var spawner = Make<ShopBargeSpawner>("Barge" + shopId);
        spawner.gameObject.tag = "ShopBargeSpawn";
        spawner.shopId = shopId;
        spawner.items = items;
        // A bare object with an Animator serves as the barge model the spawner creates.
        spawner.bargePrefab = new GameObject("BargeModel");
        spawner.bargePrefab.AddComponent<Animator>();
        var counter = PlayerTests.Scene.Child(spawner.gameObject, "Triggers/ShopTrigger");
        counter.AddComponent<ShopCounter>();
        counter.SetActive(false);
        return spawner;
    }

    // A saved barge comes back on start; unlocking another spawns it, saves both ids, and
    // after its entrance the counter opens for that shop.
    [Fact]
    public void BargesAreUnlockedSpawnedSavedAndTheirCounterSwitchedOn()
    {
        PlayerTests.Scene.World();
        // Barge 5 is marked unlocked in the save data before the manager exists, so the first step
        // spawns it and leaves barge 3 unspawned.
        GameSaveManager.Instance.SetShopUnlockStatus(new ShopUnlockStatus { unlockedBarges = new[] { 5 } });
        var saved = Spawner(5);
        var barge = Spawner(3);
        Make<ShopBargeSpawnManager>();
        Engine.Step();
        Assert.True(saved.isSpawned);
        Assert.False(barge.isSpawned);

        // Unlocking shop 3 spawns its barge at once and appends 3 after the saved 5 in the save's
        // list.
        ShopBargeSpawnManager.shared.spawnBargeForShop(3, true);
        Assert.True(barge.isSpawned);
        Assert.Equal(new[] { 5, 3 }, GameSaveManager.Instance.GetShopUnlockStatus().unlockedBarges);
        var counter = barge.transform.Find("Triggers/ShopTrigger").GetComponent<ShopCounter>();
        // The counter switches on between 3.9 and 4.1 seconds after the spawn: still off at 3.9,
        // on after another 0.2.
        Engine.RunFor(3.9f);
        Assert.False(counter.gameObject.activeSelf);
        Engine.RunFor(0.2f);
        Assert.True(counter.gameObject.activeSelf);
        // The counter is given the id of the shop whose barge it belongs to.
        Assert.Equal(3, counter.shopId);
    }

    // At the counter, interact opens the shop with the barge's items, one row each; the
    // buy button takes the price and gives the weapon; an owned item is not sold again; the row
    // picked whose price the purse can't pay is refused with the warning.
    [Fact]
    public void TheCounterOpensTheShopWhichSellsWhatThePurseCanPay()
    {
        PlayerTests.Scene.World();
        // Both items cost 60 against a purse of 100, so buying the rifle leaves 40 and the grenade
        // can no longer be paid for.
        var rifle = new ShopItem { type = ShopItemType.weapon, weaponId = WeaponType.rifle, yenCost = 60 };
        var banana = new ShopItem { type = ShopItemType.grenade, grenadeId = 1, yenCost = 60 };
        var barge = Spawner(3, rifle, banana);
        // The canvas sits inactive under a wrapper whose ChildCanvasEnabler is pointed at it.
        var wrapper = new GameObject("ShopWrapper");
        var canvasGo = PlayerTests.Scene.Child(wrapper, "ShopCanvas");
        canvasGo.SetActive(false);
        var shop = canvasGo.AddComponent<ShopCanvas>();
        shop.warningGroup = PlayerTests.Scene.Child(canvasGo, "Warning");
        shop.listParent = PlayerTests.Scene.Child(canvasGo, "List").transform;
        shop.listItemPrefab = new GameObject("ItemRow");
        shop.listItemPrefab.AddComponent<ShopListItem>();
        // Each list row is cloned from this prefab with a ShopListItem and an ItemListButton
        // child.
        PlayerTests.Scene.Child(shop.listItemPrefab, "ItemListButton");
        wrapper.AddComponent<ChildCanvasEnabler>().childTransform = canvasGo.transform;
        Make<ShopBargeSpawnManager>();
        Make<MissionManager>();
        Make<InteractPromptController>();
        var purse = Make<PlayerPurse>();
        var arm = PlayerTests.Scene.Player();
        arm.tag = "Player";
        Engine.Step();
        purse.playerMoney = 100;
        // Switches the counter on directly instead of waiting out the barge's entrance.
        barge.activatePurchaseTrigger();
        var counter = barge.GetComponentInChildren<ShopCounter>();

        // SendMessage calls the counter's OnTriggerEnter as if the player's collider had walked
        // into it.
        counter.SendMessage("OnTriggerEnter", arm.GetComponent<Collider>());
        KeyCode interact = GameSaveManager.Instance.GetPCKeyBindings().getKeyCodeForAction(VELVELOR_KeyAction.eUse);
        // The use key, read from the saved bindings, is held for two engine runs, then released.
        Input.SetKey(interact, true);
        Engine.Run(2);
        Input.SetKey(interact, false);
        Assert.True(ShopCanvas.isShowing);
        // Opening the shop selects the first row, the rifle.
        Assert.Same(rifle, shop.selectedItem);

        shop.buyPressed();
        // 100 minus the rifle's 60 leaves 40.
        Assert.Equal(40, purse.playerMoney);
        Assert.True(PlayerWeaponInventory.current.checkIfWeaponExists(PlayerTests.Scene.rifle));
        // The rifle is now owned, so a second buy charges nothing.
        shop.buyPressed();
        Assert.Equal(40, purse.playerMoney);
        // Picking the second row selects the grenade.
        shop.listParent.GetChild(1).GetComponent<ShopListItem>().itemSelected();
        Assert.Same(banana, shop.selectedItem);
        // 40 cannot pay the 60, so the warning shows and neither the purse nor the inventory
        // changes.
        shop.buyPressed();
        Assert.True(shop.warningGroup.activeSelf);
        Assert.Equal(40, purse.playerMoney);
        Assert.False(PlayerWeaponInventory.current.checkIfGrenadeIsOwned(PlayerTests.Scene.banana));
    }

    // Ownership per type: each type asks its own inventory, ammo is always owned.
    [Fact]
    public void OwnershipIsCheckedPerType()
    {
        PlayerTests.Scene.World();
        PlayerTests.Scene.Player();
        Engine.Step();
        // On a fresh player, grenade 0, outfit 0 and cat skin 0 count as owned, while grenade 1
        // and weapon skin 1 do not.
        Assert.True(new ShopItem { type = ShopItemType.grenade, grenadeId = 0 }.checkIfItemIsOwnedByPlayer());
        Assert.False(new ShopItem { type = ShopItemType.grenade, grenadeId = 1 }.checkIfItemIsOwnedByPlayer());
        Assert.True(new ShopItem { type = ShopItemType.outfit, outfitId = 0 }.checkIfItemIsOwnedByPlayer());
        Assert.False(new ShopItem { type = ShopItemType.skin, skinType = SkinType.weapon, skinId = 1 }.checkIfItemIsOwnedByPlayer());
        Assert.True(new ShopItem { type = ShopItemType.skin, skinType = SkinType.cat, skinId = 0 }.checkIfItemIsOwnedByPlayer());
        Assert.True(new ShopItem { type = ShopItemType.ammo, weaponId = WeaponType.sniper }.checkIfItemIsOwnedByPlayer());
    }

    /// <summary>
    /// Builds a carousel of the given type, kept inactive so the test can activate it once
    /// typeCarousel is set.
    /// </summary>
    static SkinSelectButton Carousel(SkinType type)
    {
        var button = new GameObject("SkinCarousel" + type);
        button.SetActive(false);
        PlayerTests.Scene.Child(button, "Skin_Image_Wrapper").AddComponent<Animator>();
        PlayerTests.Scene.Child(button, "Skin_Image_Wrapper/Skin_Image").AddComponent<Image>();
        PlayerTests.Scene.Child(button, "TextButton").AddComponent<Text>();
        var carousel = button.AddComponent<SkinSelectButton>();
        carousel.typeCarousel = type;
        return carousel;
    }

    // The weapon skin carousel steps through the owned skins and wraps, selecting each on
    // the inventory; the clothing key toggles the outfit on and off; an NPC's clothing takes its
    // material from the registry.
    [Fact]
    public void SkinsWrapClothingTogglesAndNpcsAreDressed()
    {
        PlayerTests.Scene.World();
        var arm = PlayerTests.Scene.Player();
        Engine.Step();
        var inventory = PlayerWeaponInventory.current;
        // Adding weapon skin 1 gives the player two skins, ids 0 and 1.
        inventory.addSkinToInventory(SkinRegistry.registry.weaponSkins[1], false);
        var carousel = Carousel(SkinType.weapon);
        carousel.gameObject.SetActive(true);
        Engine.Step();
        // With two owned skins, one switch moves to id 1 and the next wraps back to id 0 at index
        // 0.
        carousel.switchImages();
        Assert.Equal(1, inventory.selectedSkin.id);
        carousel.switchImages();
        Assert.Equal(0, inventory.selectedSkin.id);
        Assert.Equal(0, inventory.selectedSkinIndex);

        PlayerClothing.current.addOutfitToWardrobe(OutfitRegistry.registry.getOutfitWithId(1), false);
        var clothing = new GameObject("ClothingButton");
        PlayerTests.Scene.Child(clothing, "ButtonImage/ClothingImage").AddComponent<Animator>();
        PlayerTests.Scene.Child(clothing, "ButtonImage/Rotate_MaskImage").AddComponent<Animator>();
        var button = clothing.AddComponent<ClothingButton>();
        // The toggle's value changes are routed to the button's clothing change.
        clothing.AddComponent<Toggle>().onValueChanged.AddListener(button.changeClothingToIdSet);
        Engine.Step();
        KeyCode key = GameSaveManager.Instance.GetPCKeyBindings().getKeyCodeForAction(VELVELOR_KeyAction.eClothing);
        // A press, step, release and step switch to the owned outfit 1; the next press switches
        // back to 0.
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
        Assert.Equal(1, PlayerClothing.current.currentOutfitId);
        Input.SetKey(key, true);
        Engine.Step();
        Assert.Equal(0, PlayerClothing.current.currentOutfitId);

        var material = new Material();
        // The registry is reduced to a single material, so the NPC's clothing can only take this
        // one.
        OutfitRegistry.registry.allMaterials = new[] { material };
        // An Armature object with a Skin renderer and a ClothingInventory stands in for an NPC;
        // after one step its renderer holds the registry material.
        var npc = new GameObject("Armature");
        PlayerTests.Scene.Child(npc, "Skin").AddComponent<SkinnedMeshRenderer>();
        npc.AddComponent<ClothingInventory>();
        Engine.Step();
        Assert.Same(material, npc.transform.Find("Skin").GetComponent<SkinnedMeshRenderer>().sharedMaterial);
    }

    // A tracka and a cat skin join once and are saved; the last cat skin awards the
    // achievement; the cat toggle spawns the cat wearing the selected skin.
    [Fact]
    public void TrackasAndCatSkinsAreKeptAndTheCatWearsTheSkin()
    {
        PlayerTests.Scene.World();
        // The SteamManager is created so that achievements reach Steamworks.SteamHost, where the
        // test checks them.
        Make<SteamManager>();
        var tracka = new TrackaAnimal { id = 4 };
        // The registry holds only tracka 4, so it is the one id expected in the save.
        TrackaRegistry.registry.trackaArray = new[] { tracka };
        // The cat prefab has a NetworkIdentity and a CatTech_Armature child carrying TrackaCat and
        // the mesh it colours.
        var catPrefab = new GameObject("TrackaCat");
        catPrefab.AddComponent<NetworkIdentity>();
        var catArmature = PlayerTests.Scene.Child(catPrefab, "CatTech_Armature");
        catArmature.AddComponent<TrackaCat>().catMesh = catArmature.AddComponent<MeshRenderer>();
        var catButton = new GameObject("CatButton");
        // The button stays inactive until its prefab and toggle are assigned.
        catButton.SetActive(false);
        catButton.AddComponent<TrackaCatButton>().TrackaCatPrefab = catPrefab;
        TrackaCatButton buttonScript = catButton.GetComponent<TrackaCatButton>();
        buttonScript.catToggle = catButton.AddComponent<Toggle>();
        catButton.SetActive(true);
        PlayerTests.Scene.Player();
        Engine.Step();
        var trackas = PlayerTrackaInventory.current;

        Assert.True(trackas.addTrackaToInventory(tracka, true));
        // Adding a tracka or cat skin returns true the first time and false for a duplicate.
        Assert.False(trackas.addTrackaToInventory(tracka, true));
        Skin spotted = SkinRegistry.registry.catSkins[1];
        // Cat skin 1 gets its own material so the spawned cat's material can be compared against
        // it.
        spotted.skinMaterial = new Material();
        Assert.False(Steamworks.SteamHost.IsAchieved("CatPerson"));
        Assert.True(trackas.addCatSkinToInventory(spotted, true));
        Assert.False(trackas.addCatSkinToInventory(spotted, true));
        // Adding cat skin 1 awards the CatPerson achievement.
        Assert.True(Steamworks.SteamHost.IsAchieved("CatPerson"));
        var saved = GameSaveManager.Instance.GetTrackaInventoryStatus();
        Assert.Equal(new[] { 4 }, saved.ownedTrackaIds);
        // Cat skin 0 is already owned at the start, so the saved list reads 0 then 1.
        Assert.Equal(new[] { 0, 1 }, saved.ownedCatSkinIds);

        trackas.setSelectedCatSkin(spotted);
        // Turning the toggle on after selecting the spotted skin spawns the cat on the next step,
        // and its mesh takes that skin's material.
        buttonScript.catToggle.isOn = true;
        Engine.Step();
        Assert.NotNull(TrackaCat.currentCat);
        Assert.Same(spotted.skinMaterial, TrackaCat.currentCat.catMesh.material);
    }
}
