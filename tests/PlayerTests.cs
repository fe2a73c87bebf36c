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
        internal static Weapon pistol, rifle;
        internal static Grenade frag, banana;

        internal static GameObject Child(GameObject parent, string path)
        {
            GameObject go = null;
            Transform at = parent == null ? null : parent.transform;
            foreach (string name in path.Split('/'))
            {
                Transform found = at == null ? null : at.Find(name);
                if (found == null) { go = new GameObject(name); if (at != null) go.transform.SetParent(at); found = go.transform; }
                at = found;
            }
            return at.gameObject;
        }

        static void Counter(GameObject hud, string name)
        {
            GameObject group = Child(hud, "CanvasSinglePlayer/SystemScaler/" + name);
            Child(group, "AmmoText").AddComponent<Text>();
            Child(group, "NoAmmoImage").AddComponent<Image>();
        }

        internal static void World()
        {
            ApplicationModel.gameType = GameType.singlePlayer;
            GameSaveManager.CreateInstance();
            GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
            NetworkServer.Listen(7777);
            pistol = new Weapon { weaponName = "Pistol", weaponClass = WeaponType.pistol, weaponSubId = 0, ammoType = WeaponType.pistol, weaponPower = 10, projectile = new WeaponProjectile() };
            rifle = new Weapon { weaponName = "Rifle", weaponClass = WeaponType.rifle, weaponSubId = 0, ammoType = WeaponType.rifle, weaponPower = 20, projectile = new WeaponProjectile() };
            frag = new Grenade { id = 0, grenadeName = "Frag" };
            banana = new Grenade { id = 1, grenadeName = "Banana" };
            var registries = new GameObject("Registries");
            registries.AddComponent<WeaponRegistry>().weaponArray = new[] { pistol, rifle };
            registries.AddComponent<GrenadeRegistry>().grenadeArray = new[] { frag, banana };
            var skins = registries.AddComponent<SkinRegistry>();
            skins.weaponSkins = new[] { new Skin { id = 0, type = SkinType.weapon }, new Skin { id = 1, type = SkinType.weapon } };
            skins.coatSkins = new[] { new Skin { id = 0, type = SkinType.coat } };
            skins.catSkins = new[] { new Skin { id = 0, type = SkinType.cat }, new Skin { id = 1, type = SkinType.cat } };
            registries.AddComponent<GameControls>();
            registries.AddComponent<KeyLocking>();
            registries.AddComponent<GamePauseController>();
            registries.AddComponent<PlayerJuice>();
            var sound = new GameObject("SoundLoops");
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
            var hud = new GameObject("00_BasicFunctionality");
            Counter(hud, "MainWeaponCanvasGroup");
            Counter(hud, "GrenadeCanvasGroup");
            Child(hud, "Pivot/Pivot");
        }

        /// <summary>The player prefab: the synced root and its Armature with the player's scripts; the local player.</summary>
        internal static GameObject Player()
        {
            var root = new GameObject("Player");
            root.SetActive(false);
            root.AddComponent<NetworkIdentity>();
            root.AddComponent<PlayerSyncOverflow>();
            var arm = Child(root, "Armature");
            Child(arm, "RootJoint");
            Child(arm, "Locator").AddComponent<Animator>();
            foreach (string s in new[] { "WalkingFeet", "RunningFeet", "JumpUp", "JumpLand" })
                Child(arm, "PlayerSounds/" + s).AddComponent<AudioSource>();
            arm.AddComponent<Rigidbody>();
            arm.AddComponent<Animator>();
            arm.AddComponent<AudioSource>();
            var movement = arm.AddComponent<PlayerMovement>();
            movement.playerCapsule = arm.AddComponent<CapsuleCollider>();
            movement.airCollider = arm.AddComponent<BoxCollider>();
            arm.AddComponent<PlayerAudio>();
            arm.AddComponent<PlayerAnimationController>();
            arm.AddComponent<PlayerWeaponInventory>().possibleWeaponNames = new string[0];
            arm.AddComponent<PlayerWeaponSwitch>();
            arm.AddComponent<PlayerBallistics>();
            arm.AddComponent<PlayerReactions>();
            root.SetActive(true);
            NetworkServer.AddPlayerForConnection(new NetworkConnection(), root, 0);
            return arm;
        }
    }

    [Fact]
    public void PauseHoldsUntilTheLastObserverResumes()
    {
        var pause = Make<GamePauseController>();
        object wheel = new object(), terminal = new object();

        pause.pauseForObserver(wheel);
        pause.pauseForObserver(terminal);
        pause.resumeForObserver(wheel);
        Assert.True(GamePauseController.paused);
        Assert.Equal(0f, Time.timeScale);

        pause.resumeForObserver(terminal);
        Assert.False(GamePauseController.paused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WeaponsJoinTheBeltOnceAreSavedAndSpendRounds()
    {
        Scene.World();
        var inventory = Scene.Player().GetComponent<PlayerWeaponInventory>();
        Engine.Step();

        Assert.True(inventory.addWeaponToBelt(Scene.pistol, true));
        Assert.False(inventory.addWeaponToBelt(Scene.pistol, true));
        Assert.True(inventory.addGrenadeToInventory(Scene.banana, true));
        Assert.Equal(1, GameSaveManager.Instance.GetInventoryStatus().holsterSlots.Length);
        Assert.Equal(new[] { 0, 1 }, GameSaveManager.Instance.GetInventoryStatus().grenadeIds);

        inventory.addAmmoForWeaponType(2, WeaponType.pistol);
        PlayerWeaponSwitch.current.changeToWeaponType(WeaponType.pistol);
        Text shown = GameObject.Find("00_BasicFunctionality/CanvasSinglePlayer/SystemScaler/MainWeaponCanvasGroup/AmmoText").GetComponent<Text>();
        Assert.True(inventory.useAmmoForWeaponType(WeaponType.pistol));
        Assert.Equal("1", shown.text);
        inventory.useAmmoForWeaponType(WeaponType.pistol);
        Assert.False(inventory.useAmmoForWeaponType(WeaponType.pistol));
        Assert.True(shown.transform.parent.Find("NoAmmoImage").GetComponent<Image>().enabled);
    }
}
