/*
 * Exercises the player's single-player behaviour. Every test first builds the level with
 * Scene.World, and most then add the player with Scene.Player. Each test steps frames through
 * Engine, drives Input, and asserts on components and static singletons. Scene builds everything
 * in code. Child creates or reuses objects along a slash path, so later lookups by path
 * (GameObject.Find, transform.Find) reach the same objects. Components whose fields must be set
 * before they wake are added to inactive objects and activated afterwards. Wheel, DeathAndRespawn,
 * Pickup, Popup and Effect add the extra parts single tests need.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : EngineTest
{
    /// <summary>The scene around a single player level: registries, HUD, cursors, markers, and the player prefab.</summary>
    internal static class Scene
    {
        /// <summary>
        /// Shared by every test; World builds new instances on each call, so no test sees another
        /// test's weapon or grenade objects.
        /// </summary>
        internal static Weapon pistol, rifle;
        internal static Grenade frag, banana;

        /// <summary>
        /// Walks the path one segment at a time, taking an existing child of that name or creating
        /// and parenting a new one, and returns the last. Calling it again with a path that already
        /// exists returns the same object, which Wheel relies on when it adds several components
        /// along one branch. With a null parent the first segment always becomes a new root object,
        /// because Find is never tried without a transform. For example, Child(null, "KillText")
        /// makes a root named KillText.
        /// </summary>
        internal static GameObject Child(GameObject parent, string path)
        {
            GameObject go = null;
            Transform at = parent == null ? null : parent.transform;
            foreach (string name in path.Split('/'))
            {
                Transform found = at == null ? null : at.Find(name);
                // A new object is only parented when there is a current transform, so the very
                // first segment under a null parent stays at the root.
                if (found == null) { go = new GameObject(name); if (at != null) go.transform.SetParent(at); found = go.transform; }
                at = found;
            }
            return at.gameObject;
        }

        /// <summary>
        /// Gives one HUD counter group an AmmoText Text and a NoAmmoImage Image under the canvas
        /// path. The first test finds them by this full path and by its sibling name NoAmmoImage.
        /// </summary>
        static void Counter(GameObject hud, string name)
        {
            GameObject group = Child(hud, "CanvasSinglePlayer/SystemScaler/" + name);
            Child(group, "AmmoText").AddComponent<Text>();
            Child(group, "NoAmmoImage").AddComponent<Image>();
        }

        /// <summary>
        /// Builds the single-player level that the player's scripts expect: game type, save data, a
        /// listening server, two weapons and two grenades, and the registries and controllers on
        /// one Registries object. It also adds the sound loops, cursors, markers and the HUD
        /// counters. Call it before Player, since the player is added to this server and its
        /// scripts find these objects.
        /// </summary>
        internal static void World()
        {
            // The game type is set before the save manager is created and loaded with the default
            // save, so both work in single-player mode.
            ApplicationModel.gameType = GameType.singlePlayer;
            GameSaveManager.CreateInstance();
            GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
            // The server must be listening before Player calls
            // NetworkServer.AddPlayerForConnection.
            NetworkServer.Listen(7777);
            // Both weapons get a WeaponProjectile; the bullet test later fills the pistol's
            // projectile prefab and muzzle animation.
            pistol = new Weapon { weaponName = "Pistol", weaponClass = WeaponType.pistol, weaponSubId = 0, ammoType = WeaponType.pistol, weaponPower = 10, projectile = new WeaponProjectile() };
            rifle = new Weapon { weaponName = "Rifle", weaponClass = WeaponType.rifle, weaponSubId = 0, ammoType = WeaponType.rifle, weaponPower = 20, projectile = new WeaponProjectile() };
            frag = new Grenade { id = 0, grenadeName = "Frag" };
            banana = new Grenade { id = 1, grenadeName = "Banana" };
            var registries = new GameObject("Registries");
            registries.AddComponent<PLManager>();
            // The registries' arrays define the ids the save refers to: pistol and rifle are
            // weapons 0 and 1, frag and banana are grenades 0 and 1.
            registries.AddComponent<WeaponRegistry>().weaponArray = new[] { pistol, rifle };
            registries.AddComponent<GrenadeRegistry>().grenadeArray = new[] { frag, banana };
            var skins = registries.AddComponent<SkinRegistry>();
            skins.weaponSkins = new[] { new Skin { id = 0, type = SkinType.weapon }, new Skin { id = 1, type = SkinType.weapon } };
            skins.coatSkins = new[] { new Skin { id = 0, type = SkinType.coat } };
            skins.catSkins = new[] { new Skin { id = 0, type = SkinType.cat }, new Skin { id = 1, type = SkinType.cat } };
            registries.AddComponent<OutfitRegistry>().outfitArray = new[] { new Outfit { id = 0 }, new Outfit { id = 1 } };
            registries.AddComponent<TrackaRegistry>();
            registries.AddComponent<GameControls>();
            registries.AddComponent<KeyLocking>();
            registries.AddComponent<GamePauseController>();
            registries.AddComponent<PlayerJuice>();
            var sound = new GameObject("SoundLoops");
            // Inactive while the component is added, so its Awake is held back until
            // cityZoneSoundScapes has been set to an empty array.
            sound.SetActive(false);
            sound.AddComponent<SoundLoopController>().cityZoneSoundScapes = new CityZoneSoundScape[0];
            sound.SetActive(true);
            registries.AddComponent<MouseCursorScript>().animator = registries.AddComponent<Animator>();
            MouseCursorScript.shared.modifiedAnimator = MouseCursorScript.shared.animator;
            registries.AddComponent<GuiCursorScript>().mainAnim = MouseCursorScript.shared.animator;
            var markers = registries.AddComponent<PlayerMarkerController>();
            markers.planarAnimator = new GameObject("Planar");
            markers.planarAnimator.AddComponent<Animator>();
            markers.jumpIndicator = MouseCursorScript.shared.animator;
            markers.ringMarker = new GameObject("Ring").transform;
            markers.downLine = new GameObject("DownLine").transform;
            markers.rotationGroup = new GameObject("RotationGroup").transform;
            // These names make up the path
            // "00_BasicFunctionality/CanvasSinglePlayer/SystemScaler/MainWeaponCanvasGroup/AmmoText",
            // which the first test looks up with GameObject.Find.
            var hud = new GameObject("00_BasicFunctionality");
            Counter(hud, "MainWeaponCanvasGroup");
            Counter(hud, "GrenadeCanvasGroup");
            Child(hud, "Pivot/Pivot");
        }

        /// <summary>The game's string table, for the screens that show localised names.</summary>
        internal static void Strings()
        {
            // Strings are added only by tests whose screens show localised names, such as the
            // pickup popups, the wheel, the death screen and the zoom test.
            var strings = new GameObject("Strings");
            strings.AddComponent<PL_UpdateFirst>();
            strings.AddComponent<PL_LocalisationManager>();
            strings.AddComponent<LocalizableStrings>();
        }

        /// <summary>The player prefab: the synced root and its Armature with the player's scripts; the local player.</summary>
        internal static GameObject Player()
        {
            // The root stays inactive while the children and components are added, so no Awake
            // runs before fields such as playerCapsule, airCollider and the step clips are
            // assigned. SetActive(true) at the end wakes them all with their fields in place.
            var root = new GameObject("Player");
            root.SetActive(false);
            root.AddComponent<NetworkIdentity>();
            root.AddComponent<PlayerSyncOverflow>();
            // Player returns this Armature object, not the root. Tests reach the root through
            // arm.transform.parent, for example to destroy the whole player.
            var arm = Child(root, "Armature");
            // Every bone chain hangs under RootJoint/Pelvis/Spine_Bot; the hit test later checks
            // RootJoint for a PlayerRagdollReactions component.
            foreach (string bones in new[] { "L_Thigh/L_LowerLeg", "R_Thigh/R_LowerLeg",
                "Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/Head",
                "Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm/L_Forearm",
                "Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm/R_Forearm" })
                Child(arm, "RootJoint/Pelvis/Spine_Bot/" + bones);
            Child(arm, "Locator").AddComponent<Animator>();
            // The animation test finds PlayerSounds/WalkingFeet to check that the footsteps start
            // and stop.
            foreach (string s in new[] { "WalkingFeet", "RunningFeet", "JumpUp", "JumpLand" })
                Child(arm, "PlayerSounds/" + s).AddComponent<AudioSource>();
            arm.AddComponent<Rigidbody>();
            arm.AddComponent<Animator>();
            arm.AddComponent<AudioSource>();
            var movement = arm.AddComponent<PlayerMovement>();
            movement.playerCapsule = arm.AddComponent<CapsuleCollider>();
            movement.airCollider = arm.AddComponent<BoxCollider>();
            var steps = arm.AddComponent<PlayerAudio>();
            steps.walkSteps = new[] { new AudioClip() };
            steps.runSteps = new[] { new AudioClip() };
            arm.AddComponent<PlayerAnimationController>();
            arm.AddComponent<PlayerWeaponInventory>().possibleWeaponNames = new string[0];
            arm.AddComponent<PlayerWeaponSwitch>();
            arm.AddComponent<PlayerBallistics>();
            arm.AddComponent<PlayerReactions>();
            arm.AddComponent<PlayerClothing>();
            arm.AddComponent<PlayerTrackaInventory>();
            root.SetActive(true);
            // Adding the root for a fresh connection with controller id 0 registers it as the
            // player of that connection. This happens only after activation, so the scripts are
            // awake.
            NetworkServer.AddPlayerForConnection(new NetworkConnection(), root, 0);
            return arm;
        }
    }

    /// <summary>
    /// The belt refuses a second copy of a weapon and the inventory is written to the save. Using
    /// rounds updates the HUD counter: 2 rounds, one used shows "1", the second empties it, a third
    /// use fails, and the no-ammo image is enabled.
    /// </summary>
    [Fact]
    public void WeaponsJoinTheBeltOnceAreSavedAndSpendRounds()
    {
        Scene.World();
        var inventory = Scene.Player().GetComponent<PlayerWeaponInventory>();
        // One frame lets the freshly woken player scripts run their first update before the
        // inventory is used.
        Engine.Step();

        Assert.True(inventory.addWeaponToBelt(Scene.pistol, true));
        Assert.False(inventory.addWeaponToBelt(Scene.pistol, true));
        Assert.True(inventory.addGrenadeToInventory(Scene.banana, true));
        // Read from the save, not the inventory: adding with the flag true is expected to save
        // straight away, leaving one holster slot for the one pistol.
        Assert.Equal(1, GameSaveManager.Instance.GetInventoryStatus().holsterSlots.Length);
        Assert.Equal(new[] { 0, 1 }, GameSaveManager.Instance.GetInventoryStatus().grenadeIds);

        inventory.addAmmoForWeaponType(2, WeaponType.pistol);
        // The pistol has to be the current weapon, or the main weapon counter would not be showing
        // pistol rounds.
        PlayerWeaponSwitch.current.changeToWeaponType(WeaponType.pistol);
        Text shown = GameObject.Find("00_BasicFunctionality/CanvasSinglePlayer/SystemScaler/MainWeaponCanvasGroup/AmmoText").GetComponent<Text>();
        Assert.True(inventory.useAmmoForWeaponType(WeaponType.pistol));
        Assert.Equal("1", shown.text);
        inventory.useAmmoForWeaponType(WeaponType.pistol);
        Assert.False(inventory.useAmmoForWeaponType(WeaponType.pistol));
        Assert.True(shown.transform.parent.Find("NoAmmoImage").GetComponent<Image>().enabled);
    }

    /// <summary>
    /// The collider object is a child of a new PickupRoot, so each pickup has its own root. The
    /// tests check that this parent is deactivated once the pickup is taken.
    /// </summary>
    static T Pickup<T>(string colliderName) where T : Pickup
    {
        var root = new GameObject("PickupRoot");
        return Scene.Child(root, colliderName).AddComponent<T>();
    }

    /// <summary>
    /// Puts Text and Image on the same object before T, so the tests can point T's text fields at
    /// that object's own Text.
    /// </summary>
    static GameObject Popup<T>() where T : MonoBehaviour
    {
        var popup = new GameObject(typeof(T).Name);
        popup.AddComponent<Text>();
        popup.AddComponent<Image>();
        popup.AddComponent<T>();
        return popup;
    }

    // Pickups: ammo and weapons go to the inventory with their pop-up (a weapon already
    // owned gives its rounds, shown as ammo), a skin to its inventory, money to the purse and the
    // cash collectibles' count;
    // each pickup flies into the player and is gone.
    [Fact]
    public void PickupsGiveAmmoWeaponsSkinsAndMoney()
    {
        Scene.World();
        var purse = Make<PlayerPurse>();
        var arm = Scene.Player();
        var inventory = arm.GetComponent<PlayerWeaponInventory>();
        var ammoPopup = Popup<AmmoPickupPopup>();
        ammoPopup.GetComponent<AmmoPickupPopup>().amountText = ammoPopup.GetComponent<Text>();
        // The long lifeTime keeps the ammo popups alive for the text asserts at the end of the
        // test.
        ammoPopup.GetComponent<AmmoPickupPopup>().lifeTime = 100f;
        inventory.ammoPickupPopupPrefab = ammoPopup;
        var weaponPopup = Popup<WeaponPickupPopup>();
        weaponPopup.GetComponent<WeaponPickupPopup>().nameText = weaponPopup.GetComponent<Text>();
        inventory.weaponPickupPopupPrefab = weaponPopup;
        var titlePopup = Popup<GenericPickupPopup>();
        titlePopup.GetComponent<GenericPickupPopup>().titleText = titlePopup.GetComponent<Text>();
        arm.GetComponent<PlayerReactions>().genericPickupPopupPrefab = titlePopup;
        Scene.Strings();
        Engine.Step();

        var ammo = Pickup<AmmoPickup>("AmmoBoxCollider");
        ammo.ammoType = WeaponType.rifle;
        ammo.ammoAmount = 5;
        // The collider is added to the pickup's own object and passed straight into the
        // inventory's trigger handler, so no physics contact is needed.
        inventory.OnTriggerEnter(ammo.gameObject.AddComponent<BoxCollider>());
        var gun = Pickup<WeaponPickup>("GunPickupCollider");
        gun.weaponType = WeaponType.rifle;
        gun.ammoToStart = 3;
        inventory.OnTriggerEnter(gun.gameObject.AddComponent<BoxCollider>());
        // A second rifle pickup after the rifle is owned; with 5 from the box, 3 from the first
        // gun and these 2, the rifle ammo comes to 10, and its popup shows "+2".
        var again = Pickup<WeaponPickup>("GunPickupCollider");
        again.weaponType = WeaponType.rifle;
        again.ammoToStart = 2;
        inventory.OnTriggerEnter(again.gameObject.AddComponent<BoxCollider>());
        var cash = Pickup<MoneyPickup>("MoneyPickupCollider");
        cash.amountOfMoneyToAdd = 250;
        // The cash pickup is registered as a collectible before the frame at 204, and only then
        // triggered, so the collected count reads "1/1".
        Make<CollectibleRegistry>().cashCollectibles.Add(cash);
        Engine.Step();
        // SendMessage calls OnTriggerEnter by name on PlayerReactions, which handles money and
        // skins; the inventory's handler handled ammo and weapons above.
        arm.GetComponent<PlayerReactions>().SendMessage("OnTriggerEnter", cash.gameObject.AddComponent<BoxCollider>());
        var skin = Pickup<SkinPickup>("SkinPickupCollider");
        skin.skinType = SkinType.weapon;
        skin.skinId = 1;
        arm.GetComponent<PlayerReactions>().SendMessage("OnTriggerEnter", skin.gameObject.AddComponent<BoxCollider>());
        // One second lets each pickup's flight into the player finish before the parents' active
        // state is checked.
        Engine.RunFor(1f);

        Assert.Equal(10, inventory.rifleAmmo);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "+2");
        Assert.Equal("1/1", CollectibleRegistry.shared.getCashCollectiblesText());
        Assert.True(inventory.checkIfSkinIsOwned(SkinRegistry.registry.weaponSkins[1]));
        Assert.False(skin.transform.parent.gameObject.activeSelf);
        Assert.True(inventory.checkIfWeaponExists(Scene.rifle));
        Assert.Equal(250, purse.playerMoney);
        Assert.False(ammo.transform.parent.gameObject.activeSelf);
        Assert.False(cash.transform.parent.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "+5");
    }

    /// <summary>The wheel's scene: the wrapper shows the canvas; nine segments share the centre's details.</summary>
    static WeaponWheelCanvas Wheel()
    {
        // Builds a deactivated canvas under a wrapper with a ChildCanvasEnabler. It has a central
        // details group with cycle and details animators, three texts and three sliders, and nine
        // segments, each with ammo and weapon display animators, an Ammo text and a WeaponImage.
        Scene.Strings();
        var wrapper = new GameObject("WeaponWheelWrapper");
        var canvasGo = Scene.Child(wrapper, "WeaponWheelCanvas");
        wrapper.AddComponent<ChildCanvasEnabler>().childTransform = canvasGo.transform;
        canvasGo.AddComponent<Animator>();
        foreach (string a in new[] { "WeaponCycleAnimator/WeaponNumberText", "WeaponDetailsAnimator/WeaponNameText", "WeaponDetailsAnimator/JustTextGroup/WeaponDescriptionText" })
            Scene.Child(canvasGo, "CentralDetailsGroup/" + a).AddComponent<Text>();
        Scene.Child(canvasGo, "CentralDetailsGroup/WeaponCycleAnimator").AddComponent<Animator>();
        Scene.Child(canvasGo, "CentralDetailsGroup/WeaponDetailsAnimator").AddComponent<Animator>();
        foreach (string a in new[] { "FireRateSlider", "BulletSpeedSlider", "LoudnessSlider" })
            Scene.Child(canvasGo, "CentralDetailsGroup/WeaponDetailsAnimator/FullDetailsGroup/" + a).AddComponent<Slider>();
        // Builds one segment under Segments and returns its WeaponWheelSegment, added after the
        // children so they already exist when it is created.
        System.Func<string, WeaponWheelSegment> segment = name =>
        {
            var seg = Scene.Child(canvasGo, "Segments/" + name);
            seg.AddComponent<Animator>();
            Scene.Child(seg, "AmmoDisplay/AmmoDisplayAnimator").AddComponent<Animator>();
            Scene.Child(seg, "AmmoDisplay/AmmoDisplayAnimator/Ammo").AddComponent<Text>();
            Scene.Child(seg, "WeaponDisplay/WeaponDisplayAnimator").AddComponent<Animator>();
            Scene.Child(seg, "WeaponDisplay/WeaponDisplayAnimator/WeaponImage").AddComponent<Image>();
            return seg.AddComponent<WeaponWheelSegment>();
        };
        // The names' order fixes the indices used just below: 0 unarmed to 8 pet.
        var segments = new[] { "Unarmed", "Melee", "Pistol", "Rifle", "Sniper", "Special", "Grenade", "Clothing", "Pet" }.Select(segment).ToArray();
        // Deactivated before WeaponWheelCanvas is added, so its Awake is held back until the
        // canvas is activated, after every segment field below is assigned.
        canvasGo.SetActive(false);
        var canvas = canvasGo.AddComponent<WeaponWheelCanvas>();
        canvas.highlightAnim = canvasGo.GetComponent<Animator>();
        canvas.unarmed = segments[0]; canvas.melee = segments[1]; canvas.pistol = segments[2];
        canvas.rifle = segments[3]; canvas.sniper = segments[4]; canvas.special = segments[5];
        canvas.grenade = segments[6]; canvas.clothing = segments[7]; canvas.pet = segments[8];
        // The controller sits on its own object; the tests reach it through
        // WeaponWheelController.controller.
        new GameObject("Wheel").AddComponent<WeaponWheelController>();
        return canvas;
    }

    // The wheel key opens the wheel; the mouse up and right of centre highlights the rifle;
    // releasing fire confirms it and closes the wheel, and at the end of the exit animation the
    // rifle is the holstered weapon and the changed grenade is equipped.
    [Fact]
    public void TheWheelOpensHighlightsConfirmsAndApplies()
    {
        Scene.World();
        var inventory = Scene.Player().GetComponent<PlayerWeaponInventory>();
        var wheel = Wheel();
        Engine.Step();
        inventory.addWeaponToBelt(Scene.pistol, false);
        inventory.addWeaponToBelt(Scene.rifle, false);
        inventory.addGrenadeToInventory(Scene.banana, false);
        PlayerWeaponSwitch.current.changeToWeaponType(WeaponType.pistol);

        // The key is read from the save's PC bindings, so the test follows whatever key the
        // default save binds to the wheel.
        KeyCode wheelKey = GameSaveManager.Instance.GetPCKeyBindings().getKeyCodeForAction(VELVELOR_KeyAction.eWeaponWheel);
        Input.SetKey(wheelKey, true);
        // Held for two frames and then released.
        Engine.Run(2);
        Input.SetKey(wheelKey, false);
        Assert.True(WeaponWheelCanvas.isShowing);

        // An offset of 50 right and 100 up is about 26.6 degrees clockwise from straight up (atan
        // of 50/100). That falls in the first 40-degree sector, the rifle's, and not the pistol's
        // last sector, which ends at 360.
        Input.mousePosition = new Vector3(Screen.width / 2 + 50, Screen.height / 2 + 100, 0);
        Engine.Step();
        Assert.True(wheel.rifle.highlighted);
        Assert.False(wheel.pistol.highlighted);

        inventory.selectedGrenade = Scene.banana;
        // Set by hand so the wheel also applies the grenade chosen on the line above when it
        // closes.
        WeaponWheelController.controller.grenadeChanged = true;
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        // Two frames after releasing the button, the rifle has been chosen but not yet applied;
        // the holster only changes after hidingFinished.
        Engine.Run(2);
        Assert.Same(Scene.rifle, WeaponWheelController.controller.weaponToChangeTo);

        // Calls the exit animation's hidingFinished handler by name; the following frame applies
        // the weapon and grenade.
        wheel.SendMessage("hidingFinished", null);
        Engine.Step();
        Assert.Equal(WeaponType.rifle, inventory.holsteredWeaponType);
        Assert.Same(Scene.banana, PlayerWeaponSwitch.current.equippedGrenade);
        Assert.False(WeaponWheelCanvas.isShowing);
    }

    /// <summary>
    /// Looks the action up in the bindings of the save that World loads, so the tests do not depend
    /// on a fixed key.
    /// </summary>
    static KeyCode Key(VELVELOR_KeyAction action)
    {
        return GameSaveManager.Instance.GetPCKeyBindings().getKeyCodeForAction(action);
    }

    /// <summary>
    /// Holds the key for exactly one frame. The release is only read at the next Step, which is why
    /// a second Press of the same action is seen as a fresh press.
    /// </summary>
    static void Press(VELVELOR_KeyAction action)
    {
        Input.SetKey(Key(action), true);
        Engine.Step();
        Input.SetKey(Key(action), false);
    }

    // The up key walks the player along the camera's forward (camera position 1: +x+z) at
    // walk speed, and sprints with run held; the camera key turns the cameras one step, and a
    // mission's swivel turns the movement with it; crouch shrinks the capsule; jump leaves the ground.
    [Fact]
    public void ControlsMoveAndTurnThePlayerRelativeToTheCamera()
    {
        Scene.World();
        var cameras = new GameObject("Cameras");
        // Movement is relative to MainCameraController's position, so the camera controllers must
        // be present before the player wakes.
        cameras.AddComponent<MainCameraController>();
        cameras.AddComponent<MapCameraController>();
        var movement = Scene.Player().GetComponent<PlayerMovement>();
        Engine.Step();

        Input.SetKey(Key(VELVELOR_KeyAction.eUp), true);
        Engine.Step();
        // Walking is 3.5 along the normalised +x+z direction, about (2.475, 0, 2.475).
        Assert.Equal(3.5f * new Vector3(1, 0, 1).normalized, movement.translatingVelocity);
        Input.SetKey(Key(VELVELOR_KeyAction.eRun), true);
        Engine.Step();
        // Only the magnitude is compared, to three decimals, since the direction is the same as
        // for walking.
        Assert.Equal(7.5f, movement.translatingVelocity.magnitude, 3);
        Input.SetKey(Key(VELVELOR_KeyAction.eUp), false);
        Input.SetKey(Key(VELVELOR_KeyAction.eRun), false);

        Press(VELVELOR_KeyAction.eCSpin);
        // One press moves the camera from position 1 to position 2.
        Assert.Equal(2, MainCameraController.controller.cameraInteger);
        MainCameraController.controller.autoSwivelToCorrectRotation(5);
        Input.SetKey(Key(VELVELOR_KeyAction.eUp), true);
        Engine.Step();
        // After the swivel the up key moves along -x-z, the opposite of camera position 1; only
        // the direction is compared.
        Assert.Equal(new Vector3(-1, 0, -1).normalized, movement.translatingVelocity.normalized);
        Input.SetKey(Key(VELVELOR_KeyAction.eUp), false);
        Press(VELVELOR_KeyAction.eCrouch);
        Assert.True(movement.crouching);
        Assert.Equal(PlayerMovement.crouchHeight, movement.playerCapsule.height);
        // The second crouch press stands the player up again before the jump.
        Press(VELVELOR_KeyAction.eCrouch);
        Press(VELVELOR_KeyAction.eJump);
        Assert.True(movement.jumping);
    }

    // A new value goes to the animator (through the sync) and starts the footsteps; the
    // same value again sends nothing; stopping stops the steps.
    [Fact]
    public void OnlyChangedAnimationValuesGoToTheSyncAndTheFootsteps()
    {
        // Each test rebuilds the world, and this one needs no extra parts beyond the player.
        Scene.World();
        var arm = Scene.Player();
        Engine.Step();
        var anim = arm.GetComponent<PlayerAnimationController>();
        var animator = arm.GetComponent<Animator>();
        var walking = arm.transform.Find("PlayerSounds/WalkingFeet").GetComponent<AudioSource>();

        anim.setIsMoving(true);
        Assert.True(animator.GetBool("isMoving"));
        Assert.True(walking.isPlaying);
        // The bool is reset directly on the Animator, behind the controller's back.
        animator.SetBool("isMoving", false);
        // The same true value again leaves the Animator false, showing that the controller skips
        // values that have not changed, not that it writes every call.
        anim.setIsMoving(true);
        Assert.False(animator.GetBool("isMoving"));

        anim.setIsMoving(false);
        // PlayerAudio's flag clears at once, but the walking source is only expected to stop after
        // the next frame.
        Assert.False(arm.GetComponent<PlayerAudio>().isMoving);
        Engine.Step();
        Assert.False(walking.isPlaying);
    }

    /// <summary>The single player level's death and respawn parts: score board, death screen, prompt, and one coffee machine that was saved at.</summary>
    static CoffeeMachine DeathAndRespawn()
    {
        Scene.Strings();
        // Child with a null parent makes these root objects, named as the death screen code finds
        // them.
        Scene.Child(null, "KillCanvasGroup").AddComponent<Animator>();
        Scene.Child(null, "KillText").AddComponent<Text>();
        var level = new GameObject("Level");
        level.AddComponent<NetworkIdentity>();
        level.AddComponent<ScoreBoard>();
        // Two seconds to respawn; the tests then run 2.5 seconds, which goes past it.
        level.AddComponent<DeathScreenController>().timeToRespawn = 2f;
        level.AddComponent<InteractPromptController>();
        level.AddComponent<CoffeeMachineController>();
        // The spawn point sits under the machine at (40, 0, 12). The machine is made the current
        // save machine, so the hit test expects the respawn there.
        var machine = Make<CoffeeMachine>("CoffeeMachine");
        machine.spawnLocation = Scene.Child(machine.gameObject, "Spawn").transform;
        machine.spawnLocation.position = new Vector3(40, 0, 12);
        CoffeeMachineController.controller.currentSaveMachine = machine;
        return machine;
    }

    // A bullet ragdolls the player and reports the death; after the respawn time the player
    // gets up at the coffee machine. In god mode a hit does nothing.
    [Fact]
    public void AHitRagdollsThePlayerWhoRespawnsAtTheCoffeeMachine()
    {
        Scene.World();
        var machine = DeathAndRespawn();
        var arm = Scene.Player();
        var reactions = arm.GetComponent<PlayerReactions>();
        var movement = arm.GetComponent<PlayerMovement>();
        // hitByBullet needs the blood spray transform, so it is set before the player is hit.
        reactions.bloodSpray = new GameObject("Blood").transform;
        Engine.Step();

        reactions.godMode = true;
        // With god mode the same hit leaves the player standing.
        reactions.hitByBullet(Vector3.zero, Vector3.forward, 1f, NetworkInstanceId.Invalid, WeaponType.pistol, 0, false);
        Assert.False(movement.isRagdolling);

        reactions.godMode = false;
        reactions.hitByBullet(Vector3.zero, Vector3.forward, 1f, NetworkInstanceId.Invalid, WeaponType.pistol, 0, false);
        Assert.True(movement.isRagdolling);
        Assert.True(DeathScreenController.controller.isVisible);
        // While ragdolling, the Armature's Animator is off.
        Assert.False(arm.GetComponent<Animator>().enabled);

        Engine.RunFor(2.5f);
        Assert.False(movement.isRagdolling);
        Assert.False(DeathScreenController.controller.isVisible);
        // After respawn no PlayerRagdollReactions is left on RootJoint, and the player stands at
        // (40, 0, 12).
        Assert.Null(arm.transform.Find("RootJoint").GetComponent<PlayerRagdollReactions>());
        Assert.Equal(machine.spawnLocation.position, arm.transform.position);
        Assert.Equal(CoffeeMachineState.saved, machine.state);
    }

    /// <summary>
    /// Builds an inactive effect with the Animation and AudioSource that T sits beside. It starts
    /// inactive so copies made from it start off until used.
    /// </summary>
    static GameObject Effect<T>(string name) where T : MonoBehaviour
    {
        var effect = new GameObject(name);
        effect.AddComponent<Animation>();
        effect.AddComponent<AudioSource>();
        effect.AddComponent<T>();
        effect.SetActive(false);
        return effect;
    }

    // Aiming and firing the pistol spends a round and sends a pooled bullet; a shield
    // reflects it and it flies on; a turret takes the hit and the bullet goes back to the pool,
    // so the next shot reuses it; the ricochet effect returns to its pool after its time.
    [Fact]
    public void BulletsHitReflectAndReturnToTheirPools()
    {
        Scene.World();
        var bulletPrefab = new GameObject("Bullet");
        bulletPrefab.AddComponent<Rigidbody>();
        bulletPrefab.AddComponent<SphereCollider>();
        bulletPrefab.AddComponent<ProjectileDetails>();
        bulletPrefab.AddComponent<BasicBulletTrigger>();
        // The prefab is inactive, and Object.FindObjectsOfType skips inactive objects, so the
        // Single below finds the one fired bullet and not the prefab.
        bulletPrefab.SetActive(false);
        Scene.pistol.projectile.projectilePrefab = bulletPrefab;
        Scene.pistol.projectile.muzzleAnimation = Effect<BulletBurstTimedReset>("Burst");
        Make<ProjectilesInSceneController>().ricochetPrefab = Effect<RicochetTimedReset>("Ricochet");
        var inventory = Scene.Player().GetComponent<PlayerWeaponInventory>();
        Engine.Step();
        inventory.addWeaponToBelt(Scene.pistol, false);
        inventory.addAmmoForWeaponType(5, WeaponType.pistol);
        PlayerWeaponSwitch.current.changeToWeaponType(WeaponType.pistol);

        // Button 1 aims and stays held for both shots; button 0 fires for one frame.
        Input.SetMouseButton(1, true);
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Assert.Equal(4, inventory.pistolAmmo);
        var bullet = Object.FindObjectsOfType<ProjectileDetails>().Single();
        Assert.True(bullet.gameObject.activeSelf);

        var shield = new GameObject("Shield");
        shield.tag = "Shield";
        bullet.bulletBody.velocity = new Vector3(0, 0, 10);
        // A velocity of (0, 0, 10) against a Shield-tagged object comes back as (0, 0, -10) with
        // the bullet still active.
        bullet.bulletTrigger.evalCollisionWithObject(shield, false, new Vector3(0, 0, 10));
        Assert.True(bullet.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, -10), bullet.bulletBody.velocity);

        var turret = Make<TurretAgent>();
        // A turret hit deactivates the bullet and spawns at least one ricochet effect.
        bullet.bulletTrigger.evalCollisionWithObject(turret.gameObject, false, Vector3.zero);
        Assert.False(bullet.gameObject.activeSelf);
        var ricochets = Object.FindObjectsOfType<RicochetTimedReset>();
        Assert.NotEmpty(ricochets);
        // 1.5 seconds outlast the ricochets' timed reset, so all of them are inactive again.
        Engine.RunFor(1.5f);
        Assert.All(ricochets, r => Assert.False(r.gameObject.activeSelf));

        Input.SetMouseButton(0, true);
        Engine.Step();
        // The second shot finds the same ProjectileDetails as the only active bullet, showing the
        // pooled bullet is reused and not a new one made.
        Assert.Same(bullet, Object.FindObjectsOfType<ProjectileDetails>().Single());
        Assert.True(bullet.gameObject.activeSelf);
    }

    // A scroll up eases the zoom from 7 toward 5, a step smaller each frame, and lands on 5.
    [Fact]
    public void ZoomEasesToItsLevel()
    {
        Scene.World();
        Scene.Strings();
        // The zoom runs through the input stack, so these managers are made before ControllerZoom.
        Make<PL_IdentityManager>();
        Make<PLID_ControllerManager>();
        Make<PLID_UserManager>();
        Make<PLI_ControllerInputDefinitionManager>();
        Make<PL_InputManager>();
        Make<ControllerZoom>();
        Engine.Step();

        Input.SetAxis("Mouse ScrollWheel", 1f);
        Engine.Step();
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Engine.Step();
        // first is how far the zoom moved from 7 in the first frame after the scroll. second is
        // the next frame's move. For example, zoom levels of 6 and then 5.5 would give first 1 and
        // second 0.5.
        float first = 7f - GameControls.controls.zoomLevel;
        Engine.Step();
        float second = 7f - first - GameControls.controls.zoomLevel;
        Assert.True(first > second && second > 0f);
        Engine.RunFor(3f);
        // Three seconds let the easing land exactly on zoomedInDefault.
        Assert.Equal(ControllerZoom.zoomedInDefault, GameControls.controls.zoomLevel);
    }

    // On the pad the player takes the backpack; holding jump boosts and burns juice until
    // none is left; switched off, the backpack is back on its pad.
    [Fact]
    public void TheJetpackBurnsJuice()
    {
        Scene.World();
        var arm = Scene.Player();
        var backpack = new GameObject("Backpack");
        // The backpack and its named children are built inactive; the jetpack turns them on when
        // worn.
        backpack.SetActive(false);
        Scene.Child(backpack, "Asset42_particle").AddComponent<ParticleSystem>();
        Scene.Child(backpack, "Asset42LightSound");
        Scene.Child(backpack, "Asset42_OnObject");
        // The Armature is deactivated while PlayerAsset42 is added, so assetObject is set before
        // its Awake; the root stays active.
        arm.SetActive(false);
        arm.AddComponent<PlayerAsset42>().assetObject = backpack;
        arm.SetActive(true);
        var pad = Make<Asset42SpawnPad>();
        // The pad shows its own Backpack child until the player takes it.
        pad.padAsset = Scene.Child(pad.gameObject, "Backpack");
        Engine.Step();
        // Juice starts full at 1.
        PlayerJuice.current.updateJuiceBarAmount(1f);

        // The Armature's collider enters the pad trigger by name through SendMessage.
        pad.SendMessage("OnTriggerEnter", arm.GetComponent<Collider>());
        Assert.True(PlayerAsset42.current.isActive);
        Assert.False(pad.padAsset.activeSelf);

        Input.SetKey(Key(VELVELOR_KeyAction.eJump), true);
        Engine.Step();
        Assert.True(PlayerAsset42.current.isBoosting);
        // Holding jump burns 0.4 in the first frame, leaving 0.6.
        Assert.Equal(0.6f, PlayerJuice.current.currentJuice, 3);
        Engine.Run(3);
        Assert.False(PlayerAsset42.current.isBoosting);
        // Three more frames leave 0.2 and boosting stopped.
        Assert.Equal(0.2f, PlayerJuice.current.currentJuice, 3);

        PlayerAsset42.current.setActive(false);
        Assert.True(pad.padAsset.activeSelf);
    }

    // Rules of the belt: a class without a slot gets one holding the weapon as current; another
    // weapon of the class joins that slot; the belt, ammo and grenade choice saved come back on
    // the next player's load.
    [Fact]
    public void HolsterSlotsAreKeptPerClassAndComeBackFromTheSave()
    {
        Scene.World();
        // A second pistol with sub id 1; ammoType pistol, so it shares the pistol ammo.
        var pistol2 = new Weapon { weaponName = "Pistol2", weaponClass = WeaponType.pistol, weaponSubId = 1, ammoType = WeaponType.pistol, projectile = new WeaponProjectile() };
        // The registry array is replaced after World so pistol2 is among the registered weapons
        // when the save is read back.
        WeaponRegistry.registry.weaponArray = new[] { Scene.pistol, pistol2, Scene.rifle };
        var arm = Scene.Player();
        var inventory = arm.GetComponent<PlayerWeaponInventory>();
        Engine.Step();
        inventory.addWeaponToBelt(Scene.pistol, false);
        inventory.addWeaponToBelt(pistol2, false);
        inventory.addWeaponToBelt(Scene.rifle, false);
        // Three weapons give two slots: one for pistols, one for the rifle.
        Assert.Equal(2, inventory.holsterSlots.Count);
        WeaponHolsterSlot pistols = inventory.getHolsterSlotForType(WeaponType.pistol);
        Assert.Equal(new[] { Scene.pistol, pistol2 }, pistols.weapons);
        // The first weapon added to a class stays current when another of the class joins its
        // slot.
        Assert.Same(Scene.pistol, pistols.current);

        inventory.addAmmoForWeaponType(7, WeaponType.sniper);
        inventory.addGrenadeToInventory(Scene.banana, false);
        inventory.setSelectedGrenadeIndex(1);
        PlayerWeaponSwitch.current.changeToWeaponType(WeaponType.rifle);
        inventory.saveInventoryStatus();
        // Destroys the whole player through the Armature's parent, so the next Player starts a
        // fresh inventory that can only get its state from the save.
        Object.DestroyImmediate(arm.transform.parent.gameObject);

        var loaded = Scene.Player().GetComponent<PlayerWeaponInventory>();
        Engine.Step();
        // The five owned weapons and grenades, the holstered rifle, 7 sniper rounds and the banana
        // choice all come back from saveInventoryStatus.
        Assert.Equal(5, loaded.getNumberOfOwnedWeaponsAndGrenades());
        Assert.Equal(WeaponType.rifle, loaded.holsteredWeaponType);
        Assert.Equal(7, loaded.sniperAmmo);
        Assert.Same(Scene.banana, loaded.selectedGrenade);
        // 7 rounds cover a need of 7 but not 8; melee with a need of 0 is still expected to fail.
        Assert.True(loaded.checkAmmoForWeaponType(WeaponType.sniper, 7));
        Assert.False(loaded.checkAmmoForWeaponType(WeaponType.sniper, 8));
        Assert.False(loaded.checkAmmoForWeaponType(WeaponType.melee, 0));
    }

    // The wheel's sectors: nine of 40 degrees clockwise from straight up (rifle first); the angle
    // is truncated, so 39.9 is still the rifle's.
    [Fact]
    public void TheWheelsSectorsRunClockwiseFromTheTop()
    {
        Scene.World();
        Scene.Player();
        var wheel = Wheel();
        Engine.Step();
        // The wheel is opened through the controller directly, not by the key, and one frame shows
        // it.
        WeaponWheelController.controller.showWeaponWheel();
        Engine.Step();
        // Places the mouse 100 pixels from the centre at the given bearing, clockwise from
        // straight up: x uses sin and y uses cos. After a frame it returns the single highlighted
        // segment.
        System.Func<float, WeaponWheelSegment> at = degrees =>
        {
            float r = degrees * Mathf.Deg2Rad;
            Input.mousePosition = new Vector3(Screen.width / 2 + 100 * Mathf.Sin(r), Screen.height / 2 + 100 * Mathf.Cos(r), 0);
            Engine.Step();
            // The array lists the segments in clockwise sector order, so index n covers degrees
            // 40n up to 40n + 40.
            return new[] { wheel.rifle, wheel.sniper, wheel.special, wheel.grenade, wheel.clothing, wheel.pet, wheel.unarmed, wheel.melee, wheel.pistol }.Single(seg => seg.highlighted);
        };
        // Truncation gives sectors 39.9 to 0 (rifle), 40.5 to 1 (sniper), 140 to 3 (grenade), 270
        // to 6 (unarmed) and 359 to 8 (pistol).
        Assert.Same(wheel.rifle, at(39.9f));
        Assert.Same(wheel.sniper, at(40.5f));
        Assert.Same(wheel.grenade, at(140f));
        Assert.Same(wheel.unarmed, at(270f));
        Assert.Same(wheel.pistol, at(359f));
    }

    // The other respawn: a frozen player is not hit; with no coffee machine saved at, the
    // player gets up at the spawn point closest to where he fell.
    [Fact]
    public void WithoutASaveMachineThePlayerRespawnsAtTheClosestSpawnPoint()
    {
        Scene.World();
        DeathAndRespawn();
        // The machine that DeathAndRespawn set is cleared, so respawn has to fall back to the
        // spawn points.
        CoffeeMachineController.controller.currentSaveMachine = null;
        var points = new GameObject("SpawnPoints");
        var near = Scene.Child(points, "Near").AddComponent<SpawnPoint>();
        // The player falls at the origin, 5 from Near and 50 from Far, so Near is expected.
        near.transform.position = new Vector3(5, 0, 0);
        Scene.Child(points, "Far").AddComponent<SpawnPoint>().transform.position = new Vector3(50, 0, 0);
        points.AddComponent<SpawnPointController>();
        var arm = Scene.Player();
        var reactions = arm.GetComponent<PlayerReactions>();
        reactions.bloodSpray = new GameObject("Blood").transform;
        Engine.Step();

        // While the player is frozen in an animation the hit is ignored and no death screen shows.
        arm.GetComponent<PlayerMovement>().setFrozenInAnim(true, false);
        reactions.hitByBullet(Vector3.zero, Vector3.forward, 1f, NetworkInstanceId.Invalid, WeaponType.pistol, 0, false);
        Assert.False(DeathScreenController.controller.isVisible);
        arm.GetComponent<PlayerMovement>().setFrozenInAnim(false, false);
        reactions.hitByBullet(Vector3.zero, Vector3.forward, 1f, NetworkInstanceId.Invalid, WeaponType.pistol, 0, false);
        Engine.RunFor(2.5f);
        // Compared with near.worldPosition, the spawn point's own reported position, after the 2.5
        // seconds pass the respawn time of 2.
        Assert.Equal(near.worldPosition, arm.transform.position);
    }
}
