/*
 * Integration tests for the game's non-player characters: bodyguards and gangs, the wanted system
 * and its drop ships, mini tanks, the nemesis, swarms and turrets, civilians and the register that
 * pools their bodies. Each test assembles its scene in code, drives the engine with Step, Run or
 * RunFor, and asserts on component state, most of them ending with an empty log. Most static
 * helpers lay objects out the way the game's prefabs do: a root held inactive, an Armature child
 * carrying the scripts, named children created along set paths, then activation and, for networked
 * ones, NetworkServer.Spawn. Objects meant as prefabs sit under the inactive holder from Prefabs,
 * and statics such as PlayerMovement.current and the ApplicationModel settings are set along the
 * way.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class CharacterTests : EngineTest
{
    /// <summary>Children along the path under the parent (made where missing); returns the last.</summary>
    static Transform Child(Transform parent, string path)
    {
        return ChildAtPath(parent, path);
    }

    /// <summary>The local player's armature as the network would have spawned it, held inactive.</summary>
    static GameObject Player(Vector3 position)
    {
        var root = new GameObject("Player");
        // The root is never activated in this helper, so the armature and its components stay
        // inactive in the hierarchy; tests set their fields and call their handlers directly.
        root.SetActive(false);
        Transform armature = Child(root.transform, "Armature");
        armature.position = position;
        // A static that any script asking for the local player reads; each call to Player replaces
        // it.
        PlayerMovement.current = armature.gameObject.AddComponent<PlayerMovement>();
        armature.gameObject.AddComponent<CapsuleCollider>();
        // Returns the armature, not the root: callers reach the root through transform.parent, as
        // WantedScene does for ScoreBoard.ownPlayer.
        return armature.gameObject;
    }

    /// <summary>What the scenes hold for every armed agent: the weapon registry and the marker manager.</summary>
    static void Scene()
    {
        // Starts the server listening before any helper calls NetworkServer.Spawn on a guard, tank
        // or nemesis.
        NetworkServer.Listen(7777);
        // The guards' inventories ask for "pistol" by name, and MiniTankNemesisAndSwarmFight takes
        // weaponArray[0] through the static WeaponRegistry.registry, so this order matters; the
        // second weapon differs only by name and weaponSubId 1.
        Make<WeaponRegistry>().weaponArray = new[] { new Weapon { weaponName = "pistol", weaponClass = WeaponType.pistol, projectile = new WeaponProjectile() },
            new Weapon { weaponName = "enforcerPistol", weaponClass = WeaponType.pistol, weaponSubId = 1, projectile = new WeaponProjectile() } };
        // The emotion marker prefab needs both an Animator and a GuiMarker:
        // EmotionChangesFireTheMarkers reads markerActive and the animator's bools back through
        // the guard's guiMarker.
        var marker = new GameObject("EmotionMarker");
        marker.AddComponent<Animator>();
        marker.AddComponent<GuiMarker>();
        var markers = Make<OnScreenMarkerManager>();
        markers.emotionGuiMarkerPrefab = marker;
        markers.bottomMarkerParent = new GameObject("Markers").transform;
    }

    /// <summary>A guard prefab's parts on an Armature under a networked root, escorting the target.</summary>
    static T Guard<T>(string name, GameObject target, Vector3 position, Transform prefabs = null) where T : BodyGuardPathing
    {
        var root = new GameObject(name);
        // The root stays inactive until every part is added and target is set, so the scripts
        // start with a complete armature and their target.
        root.SetActive(false);
        // A null prefabs leaves the guard at the scene root; a holder from Prefabs keeps it
        // inactive in the hierarchy even after SetActive(true) below, and also skips the spawn.
        root.transform.SetParent(prefabs);
        root.AddComponent<NetworkIdentity>();
        root.AddComponent<AgentEnforcerSync>();
        GameObject arm = Child(root.transform, "Armature").gameObject;
        arm.transform.position = position;
        arm.AddComponent<NavMeshAgent>();
        arm.AddComponent<Rigidbody>();
        arm.AddComponent<CapsuleCollider>();
        arm.AddComponent<Animator>();
        arm.AddComponent<AgentEnforcerAnimationController>();
        arm.AddComponent<FactionDetails>();
        arm.AddComponent<WeaponInventory>().possibleWeaponNames = new[] { "pistol" };
        arm.AddComponent<AgentEnforcerWeaponSwitch>();
        arm.AddComponent<BodyGuardBehaviour>();
        arm.AddComponent<CoverScript>();
        arm.AddComponent<BodyGuardBallistics>();
        arm.AddComponent<BodyGuardReactions>();
        // This Animator is the one EmotionChangesFireTheMarkers finds under "EmotionalMarker" and
        // reads the Aggro, Chill and Dead bools from.
        Child(arm.transform, "EmotionalMarker").gameObject.AddComponent<Animator>();
        // Only the chain of bones down to HeadNub is created; nothing is added to it.
        Child(arm.transform, "RootJoint/RD_SpineVert/RD_SpineTop/RD_Head/HeadNub");
        arm.AddComponent<EmotionalController>();
        // T lets the same parts carry a patrolling or standing guard as well as a plain
        // BodyGuardPathing.
        var guard = arm.AddComponent<T>();
        guard.target = target;
        root.SetActive(true);
        // Only scene guards are spawned; copies under a holder stay unspawned as templates, as
        // GangPrefab and the drop ship's enforcerPrefab use them.
        if (prefabs == null)
            NetworkServer.Spawn(root);
        return guard;
    }

    /// <summary>
    /// The guarded target: active from the start, with no NetworkIdentity, carrying a NavMeshAgent,
    /// CoverScript and the TargetPathing that some tests call directly.
    /// </summary>
    static GameObject Boss(Vector3 position)
    {
        GameObject arm = Child(new GameObject("Boss").transform, "Armature").gameObject;
        arm.transform.position = position;
        arm.AddComponent<NavMeshAgent>();
        arm.AddComponent<CoverScript>();
        arm.AddComponent<TargetPathing>();
        return arm;
    }

    /// <summary>
    /// Horizontal distance: both heights are zeroed on the copies passed in, so (3, 2, 4) against
    /// (0, -1, 0) gives 5; being structs, the caller's vectors are unchanged.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return (a - b).magnitude; }

    // Guards take their ring slots around their target; a guard who sees the player turns
    // the whole group on him, the shield closing between target and player; a shot guard dies;
    // culling an area streams its cover zones off and on, one a frame.
    [Fact]
    public void GuardsTakePositionsProtectAndDie()
    {
        Scene();
        GameObject boss = Boss(Vector3.zero);
        var first = Guard<BodyGuardPathing>("Guard0", boss, new Vector3(-3f, 0f, 0f));
        var second = Guard<BodyGuardPathing>("Guard1", boss, new Vector3(3f, 0f, 0f));
        // 2.5 seconds of engine time for the guards, starting 3 units either side of the boss, to
        // walk to their ring slots.
        Engine.RunFor(2.5f);
        // The first guard made is expected in slot 1 and the second in slot 2; both slots lie 2
        // units from the boss, since 1.73² + 1² ≈ 4, about 60° either side of +z, within 0.1
        // horizontally.
        Assert.Equal(new[] { 1, 2 }, new[] { first.index, second.index });
        Assert.True(Flat(first.transform.position, new Vector3(-1.73f, 0f, 1f)) < 0.1f && Flat(second.transform.position, new Vector3(1.73f, 0f, 1f)) < 0.1f);

        // The player stands straight ahead of the group, 8 units out on +z.
        GameObject player = Player(new Vector3(0f, 0f, 8f));
        Child(player.transform, "PlayerPassivePanicBubble").gameObject.AddComponent<SphereCollider>();
        // The second guard is turned to face +z, toward the player, before the panic bubble's
        // trigger reaches him through SendMessage.
        second.transform.rotation = Quaternion.identity;
        second.SendMessage("OnTriggerEnter", player.transform.Find("PlayerPassivePanicBubble").GetComponent<Collider>());
        // Only the second guard got the trigger, yet both are expected alerted and the first
        // aiming at the player.
        Assert.True(first.threatDetected && second.threatDetected);
        Assert.Equal(player, first.bodyBallistics.target);
        Engine.Step();
        // One Step later the first guard's normalPosition is 2 units from the boss on the line to
        // the player at (0, 0, 8): the shield stands between them.
        Assert.True(Flat(first.normalPosition, new Vector3(0f, 0f, 2f)) < 0.1f);

        // A bullet hit is expected to ragdoll the guard, put him in the dead state and move him to
        // the PanicAgent layer.
        first.GetComponent<BodyGuardReactions>().hitByBullet(first.transform.position, Vector3.forward, 1f, NetworkInstanceId.Invalid, false);
        Assert.True(first.getIsRagdolling());
        Assert.Equal(GuardBehaviourState.dead, first.behavior.currentState);
        Assert.Equal(LayerMask.NameToLayer("PanicAgent"), first.gameObject.layer);

        var area = Make<CulledArea>("Area");
        var zones = new GameObject("CoverZones");
        // The zones' parent stays inactive until both cover zones are under it, so the streamer
        // activates with both children in place.
        zones.SetActive(false);
        zones.transform.SetParent(area.transform);
        Make<CoverZone>("Wall").transform.SetParent(zones.transform);
        Make<CoverZone>("Crates").transform.SetParent(zones.transform);
        var streamer = zones.AddComponent<CoverZoneStreamer>();
        zones.SetActive(true);
        // Hiding the area is expected to disable one zone at once and the other on the next Step,
        // leaving the second child inactive.
        area.setHidden();
        Assert.Single(streamer.disabledZones);
        Engine.Step();
        Assert.Equal(2, streamer.disabledZones.Count);
        Assert.False(streamer.zonesInChildren[1].gameObject.activeSelf);
        // One Step after setVisible, both zones are expected active again.
        area.setVisible();
        Engine.Step();
        Assert.True(streamer.zonesInChildren[0].gameObject.activeSelf && streamer.zonesInChildren[1].gameObject.activeSelf);
        Assert.Empty(log);
    }

    /// <summary>Prefabs wait under an inactive holder: their copies come out active, as from an asset.</summary>
    static Transform Prefabs()
    {
        var holder = new GameObject("Prefabs");
        // Objects parented here stay inactive in the hierarchy, so their scripts do not run while
        // they serve as templates; Guard also skips the spawn for anything given this holder.
        holder.SetActive(false);
        return holder.transform;
    }

    /// <summary>A gang prefab: a leader guarding himself, who spawns guards of the guard prefab.</summary>
    static GameObject GangPrefab(Transform prefabs)
    {
        // Guard returns the armature's component, and transform.parent.gameObject climbs back to
        // the root, which the spawning scripts take as the prefab; the same step recurs for the
        // enforcer and civilian prefabs.
        GameObject guardPrefab = Guard<BodyGuardPathing>("Gangster", null, Vector3.zero, prefabs).transform.parent.gameObject;
        var gang = new GameObject("Gang");
        gang.transform.SetParent(prefabs);
        gang.AddComponent<NetworkIdentity>();
        // The leader is a patrolling guard inside the gang object, whose target is set to himself
        // just below.
        var leader = Guard<BodyGuardPathingPatrol>("Leader", null, Vector3.zero, gang.transform);
        leader.target = leader.gameObject;
        leader.patrolPoints = new GameObject[0];
        // Empty patrol points rather than null, and a TargetPathing whose bodyGuardPrefab is the
        // gangster root the leader's bodyguards are expected to be made from.
        leader.gameObject.AddComponent<TargetPathing>().bodyGuardPrefab = guardPrefab;
        gang.AddComponent<GangGroup>().gangLeader = leader.gameObject;
        return gang;
    }

    static void Shoot(GameObject armature)
    {
        // The same bullet hit as in GuardsTakePositionsProtectAndDie, used to kill a guard
        // outright.
        armature.GetComponent<BodyGuardReactions>().hitByBullet(armature.transform.position, Vector3.forward, 1f, NetworkInstanceId.Invalid, false);
    }

    // A gang spawner's gang comes with its leader and the bodyguards he spawns; killed, it is
    // reported once and removed, and a new one comes after the respawn delay.
    [Fact]
    public void GangSpawnsIsKilledOnceAndRespawns()
    {
        Scene();
        Transform prefabs = Prefabs();
        var spawner = Make<GangSpawner>();
        spawner.gameObject.AddComponent<NetworkIdentity>();
        spawner.gangPrefab = GangPrefab(prefabs);
        spawner.spawnPoint = new GameObject("GangSpawn");
        spawner.patrolPoints = new GameObject[0];
        // The gang is expected to hold 3 guard scripts, the size set here; the faction reaches the
        // guards too, checked on the third for Punks.
        spawner.gangSize = 3;
        spawner.weaponList = new[] { "pistol" };
        spawner.faction = Faction.Punks;
        // With an 8-second delay the test expects: the kill reported within 5 seconds of the
        // shots, the old gang destroyed by 9, and a new gang by 14, the kill count staying at 1.
        spawner.respawnDelay = 8f;
        int killed = 0;
        spawner.gangKilledEvent = delegate { killed++; };
        // Three frames for the spawner to create the gang and the leader his bodyguards.
        Engine.Run(3);
        GangGroup gang = spawner.gangGroupObject.GetComponent<GangGroup>();
        TargetPathing leader = gang.gangLeader.GetComponent<TargetPathing>();
        Assert.Equal(3, leader.guardScripts.Count);
        Assert.Equal(Faction.Punks, leader.guardScripts[2].faction.faction);

        // Iterates a copy, so any change to guardScripts while the guards die cannot break the
        // enumeration.
        foreach (BodyGuardPathing guard in leader.guardScripts.ToArray())
            Shoot(guard.gameObject);
        // allDead is expected at once, with no frame run.
        Assert.True(gang.allDead);
        Engine.RunFor(5f);
        Assert.Equal(1, killed);
        Assert.Null(spawner.gangGroupObject);
        Engine.RunFor(4f);
        // Checked with == rather than Assert.Null: a destroyed component is still a live C#
        // reference, and only the Unity-style == override reports it as null.
        Assert.True(gang == null);
        Engine.RunFor(5f);
        Assert.NotNull(spawner.gangGroupObject);
        Assert.Equal(1, killed);
        Assert.Empty(log);
    }

    static CityZoneSoundScape Scape(CityZone zone)
    {
        // A soundscape for one city zone, with fresh clips for both its ambient and action loops.
        return new CityZoneSoundScape { zone = zone, ambientLoop = new AudioClip(), actionLoop = new AudioClip() };
    }

    /// <summary>The single-player scene's parts the wanted system talks to: its canvas, the music, the player.</summary>
    static WantedSystem WantedScene()
    {
        // Wanted points count only in single player, as
        // WantedPointsCountOnlyInSinglePlayerAndAreCapped shows; this static stays set after the
        // helper returns.
        ApplicationModel.gameType = GameType.singlePlayer;
        WantedCanvas();
        var musicObj = new GameObject("Music");
        // The music object stays inactive until its AudioSource fields are filled, so
        // SoundLoopController starts with all of them set.
        musicObj.SetActive(false);
        var music = musicObj.AddComponent<SoundLoopController>();
        // Type.GetFields() lists the public fields; each of type AudioSource gets its own new
        // source on the music object.
        foreach (var field in typeof(SoundLoopController).GetFields())
            if (field.FieldType == typeof(AudioSource))
                field.SetValue(music, musicObj.AddComponent<AudioSource>());
        music.cityZoneSoundScapes = new[] { Scape(CityZone.apartment) };
        music.mainMixer = new UnityEngine.Audio.AudioMixer();
        musicObj.SetActive(true);
        GameObject player = Player(Vector3.zero);
        // Static like PlayerMovement.current, and set to the same armature.
        PlayerReactions.current = player.AddComponent<PlayerReactions>();
        // The scoreboard's own player is the root above the armature.
        ScoreBoard.ownPlayer = player.transform.parent.gameObject;
        var wanted = Make<WantedSystem>();
        // A plain object as the star prefab; the wanted test expects one child under
        // WantedStarsLayout after the first band.
        wanted.copDropStarPrefab = new GameObject("Star");
        return wanted;
    }

    /// <summary>The wanted system's canvas in the single-player HUD.</summary>
    static void WantedCanvas()
    {
        // GameObject.Find gives null when no active object has that name, so an existing HUD root
        // is reused and otherwise a new one made.
        GameObject hud = GameObject.Find("00_BasicFunctionality") ?? new GameObject("00_BasicFunctionality");
        // Child creates each missing link of the path and returns the last, the canvas group that
        // gets the Animator.
        Transform canvas = Child(hud.transform, "CanvasSinglePlayer/SystemScaler/WantedSystemCanvasGroup");
        canvas.gameObject.AddComponent<Animator>();
        Child(canvas, "ScoreGroup/CurrentScoreText").gameObject.AddComponent<UnityEngine.UI.Text>();
        Child(canvas, "ScoreGroup/AddedScoreGroup/AddedScoreText").gameObject.AddComponent<UnityEngine.UI.Text>();
        // An empty layout for the stars, which the wanted test counts as its children.
        Child(canvas, "WantedStarsLayout");
        // A separate root for the level text, expected to read "LVL 1" after the first band.
        Child(new GameObject("TrackacatCanvasGroup").transform, "CopDropGroup/LvlText_Wrapper/Lvl_Text").gameObject.AddComponent<UnityEngine.UI.Text>();
        Make<Animator>("TrackaCatCanvas").gameObject.AddComponent<TrackaCatCanvasController>();
    }

    // Wanted points raise the level through its bands in single player, each band adding a
    // star and calling a drop ship with its enforcers; the level decays to the band's floor; the
    // score shows what was added.
    [Fact]
    public void WantedLevelRaisesBandsDecaysAndDropsEnforcers()
    {
        Scene();
        WantedSystem wanted = WantedScene();
        Transform prefabs = Prefabs();
        // The drop ship is assembled inactive and activated only once its DropShipScript has both
        // prefabs.
        var ship = new GameObject("EnforcerDropShip");
        ship.SetActive(false);
        ship.AddComponent<Animator>();
        Child(ship.transform, "EnforcerDropshipInnards/EnforcerDropship_PodDropper").gameObject.AddComponent<Animator>();
        // Two capsules, each with a spawn point: i = 1 gives
        // .../EnforcerDropship_Capsule1/enforcerDropSpawn_1. The test later expects two enforcers.
        for (int i = 1; i <= 2; i++)
            Child(ship.transform, "EnforcerDropshipInnards/EnforcerDropship_PodDropper/EnforcerDropship_Capsule" + i + "/enforcerDropSpawn_" + i);
        var drop = ship.AddComponent<DropShipScript>();
        // The enforcer prefab is a guard root under the holder, so it stays inactive and
        // unspawned.
        drop.enforcerPrefab = Guard<BodyGuardPathing>("Enforcer", null, Vector3.zero, prefabs).transform.parent.gameObject;
        // A bare NavMeshAgent object stands in as the mini tank prefab.
        drop.logicMiniPrefab = Make<NavMeshAgent>("LogicMini").gameObject;
        ship.SetActive(true);
        var drops = Make<DropShipManager>();
        drops.currentShipContainer = ship;
        drops.currentShip = drop;
        drops.currentShipAnim = ship.GetComponent<Animator>();
        // One Step before any points, so the ship, manager and wanted system have started.
        Engine.Step();

        // 30 points reach the first band, index 1: one star, LVL 1, the two-enforcer drop
        // configuration and the fly-in animator flag.
        wanted.addWantedPoints(30);
        Assert.Equal(1, wanted.currentThresholdIndex);
        Assert.Equal(1, GameObject.Find("WantedStarsLayout").transform.childCount);
        Assert.Equal("LVL 1", GameObject.Find("Lvl_Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(DropshipConfig.Drop_2, drop.dropConfiguration);
        Assert.True(drops.currentShipAnim.GetBool("eDrop_tutorial_FlyIn"));

        // The drop is triggered by hand; 3.5 seconds later two enforcers are expected, both still
        // falling.
        drop.triggerEnforcerDrop();
        Engine.RunFor(3.5f);
        // FindObjectsOfType skips inactive objects, so the enforcer prefab under the holder is not
        // counted; the two found are the dropped copies.
        BodyGuardPathing[] enforcers = Object.FindObjectsOfType<BodyGuardPathing>();
        Assert.Equal(2, enforcers.Length);
        Assert.All(enforcers, e => Assert.True(e.isFalling));
        // The dropped enforcers guard a target carrying a ResponseTeam.
        Assert.NotNull(enforcers[0].target.GetComponent<ResponseTeam>());

        // 12 seconds of decay bring 30 points down to 20, the expected floor of the first band,
        // and no lower.
        Engine.RunFor(12f);
        Assert.Equal(20, wanted.wantedLevel);
        // From a zero score, adding 50 shows "+50" as added and "50" as the total.
        wanted.addPlayerScore(50);
        Assert.Equal("+50", GameObject.Find("AddedScoreText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("50", GameObject.Find("CurrentScoreText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Empty(log);
    }

    /// <summary>A logic mini prefab's parts: the tank root walking on the NavMesh, its Armature thinking and shooting.</summary>
    static MiniTankBallistics MiniTank(Vector3 position, Weapon gun)
    {
        var root = new GameObject("LogicMini");
        root.SetActive(false);
        // Position goes on the root, which carries the NavMeshAgent and Rigidbody; the Armature
        // carries the scripts.
        root.transform.position = position;
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<Rigidbody>();
        root.AddComponent<NetworkIdentity>();
        Child(root.transform, "EmotionalMarker").gameObject.AddComponent<Animator>();
        GameObject arm = Child(root.transform, "Armature").gameObject;
        arm.AddComponent<CapsuleCollider>();
        arm.AddComponent<Animator>();
        Child(arm.transform, "SmokeWrapper/Smoke").gameObject.AddComponent<Animator>();
        Transform shell = Child(arm.transform, "LogicMini_Eye/LogicMini_Gun_Shell");
        shell.gameObject.AddComponent<Animator>();
        var aim = shell.gameObject.AddComponent<WeaponAimLerp>();
        // The gun shell turns horizontally only and counts as lined up within 30 degrees.
        aim.restriction = AimRestriction.horizontalOnly;
        aim.aimSpeed = 360f;
        aim.linedUpThresholdAngle = 30f;
        Child(shell, "LogicMini_GunBarrel/firingNub");
        var audio = arm.AddComponent<TankAudio>();
        audio.engineSource = arm.AddComponent<AudioSource>();
        audio.effectSource = arm.AddComponent<AudioSource>();
        audio.startUp = new AudioClip();
        arm.AddComponent<MiniTankAnimationController>();
        arm.AddComponent<MiniTankBehaviour>();
        arm.AddComponent<MiniTankMovement>();
        arm.AddComponent<TankEmotionController>().isLogicMini = true;
        var damage = arm.AddComponent<MiniTankDamage>();
        // Two lives of three bullets each; the test expects the tank still engaging after one rear
        // hit, and dead after a second rear hit plus an angled hit, with destroyedAction called
        // once.
        damage.lives = 2;
        damage.numberOfBulletsPerLife = 3;
        var tank = arm.AddComponent<MiniTankBallistics>();
        // The machine gun takes its class and sub-id from the registry weapon passed in, whose
        // projectile prefab the test sets; at one shot per 0.2 seconds, one second of fighting is
        // expected to leave projectiles.
        tank.machineGunWeaponType = gun.weaponClass;
        tank.machineGunWeaponSubId = gun.weaponSubId;
        tank.machineGunFireRate = 0.2f;
        root.AddComponent<MiniTankSync>();
        root.SetActive(true);
        NetworkServer.Spawn(root);
        return tank;
    }

    /// <summary>A nemesis prefab's parts: a full skeleton, his sync and name on the root.</summary>
    static NemesisReactions Nemesis(Vector3 position, GameObject cashPrefab)
    {
        var root = new GameObject("Nemesis");
        root.SetActive(false);
        root.AddComponent<NetworkIdentity>();
        // "Siva" is also the name SpawnedNemesisSoundsTheCue spawns by; after the kill the fight
        // test expects this CharacterDetails gone.
        root.AddComponent<CharacterDetails>().charName = "Siva";
        GameObject arm = Child(root.transform, "Armature").gameObject;
        arm.transform.position = position;
        // Each bone path is created under RootJoint/Pelvis/Spine_Bot/, so the first becomes
        // RootJoint/Pelvis/Spine_Bot/L_Thigh/L_LowerLeg; spineHorizontalControlle is kept as
        // written.
        foreach (string bone in new[] { "L_Thigh/L_LowerLeg", "R_Thigh/R_LowerLeg", "Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/Head",
            "Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm/L_Forearm",
            "Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm/R_Forearm" })
            Child(arm.transform, "RootJoint/Pelvis/Spine_Bot/" + bone);
        arm.AddComponent<NavMeshAgent>();
        arm.AddComponent<Rigidbody>();
        arm.AddComponent<CapsuleCollider>();
        arm.AddComponent<Animator>();
        arm.AddComponent<AgentEnforcerAnimationController>();
        arm.AddComponent<NemesisWeaponSwitch>();
        arm.AddComponent<NemesisPathing>();
        arm.AddComponent<NemesisBallistics>();
        var reactions = arm.AddComponent<NemesisReactions>();
        reactions.bloodSpray = new GameObject("Blood").transform;
        // Stays down when killed and drops cash made from cashPrefab.
        reactions.shouldStayDown = true;
        reactions.shouldDropCash = true;
        reactions.cashPrefab = cashPrefab;
        root.AddComponent<NemesisSync>();
        root.SetActive(true);
        NetworkServer.Spawn(root);
        return reactions;
    }

    // Starting a mission while wanted lets the player evade the cops.
    [Fact]
    public void StartingAMissionClearsTheWantedLevel()
    {
        // No Scene() here: no server, weapons or markers, only the wanted system, the aggro and
        // drop-ship managers and one mission.
        WantedSystem wanted = WantedScene();
        Make<PlayerAggroManager>();
        Make<DropShipManager>();
        MissionDetails details = Make<MissionDetails>();
        // Mission 5, whose primary and optional objectives share one empty array.
        details.missionPrefab = Make<MissionActions>("M_5").gameObject;
        details.missionId = 5;
        details.primaryObjectives = details.optionalObjectives = new MissionObjective[0];
        Make<MissionManager>().availableMissionDetails = new[] { details };
        wanted.responseTeamExists = true;
        Engine.Step();
        wanted.addWantedPoints(30);
        wanted.isWanted = true;

        // Activating the mission is expected to clear both isWanted and the level at once, with no
        // frame run.
        MissionManager.manager.setMissionWithIdAsActive(5);
        Assert.False(wanted.isWanted);
        Assert.Equal(0, wanted.wantedLevel);
    }

    // A nemesis that a mission spawns sounds the music's nemesis cue.
    [Fact]
    public void SpawnedNemesisSoundsTheCue()
    {
        WantedScene();
        // A clip on the spawn player, so isPlaying can turn true when the cue plays.
        SoundLoopController.controller.nemesisSpawnPlayer.clip = new AudioClip();
        // The nemesis made here serves as the manager's prefab.
        GameObject prefab = Nemesis(new Vector3(10f, 0f, 0f), null).transform.parent.gameObject;
        Make<NemesisManager>().nemesisPrefab = prefab;
        NemesisManager.manager.spawnNemesisAtLocationWithTarget(NemesisType.assault, Vector3.zero, PlayerReactions.current.gameObject, null, "Siva", false);
        Assert.True(SoundLoopController.controller.nemesisSpawnPlayer.isPlaying);
    }

    // A logic mini aggroes on the player and fires at him, loses a life a rear hit and dies
    // once; a killed nemesis sinks into the floor and drops his cash; a swarm hunts the player once
    // he sets off its trigger, and a turret above him that it wakes turns and tilts its gun onto him.
    [Fact]
    public void MiniTankNemesisAndSwarmFight()
    {
        Scene();
        Transform prefabs = Prefabs();
        Weapon gun = WeaponRegistry.registry.weaponArray[0];
        // The bullet prefab waits under the holder; the first registry pistol, the tank's gun,
        // fires it.
        var bullet = new GameObject("Bullet");
        bullet.transform.SetParent(prefabs);
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<SphereCollider>();
        bullet.AddComponent<ProjectileDetails>();
        bullet.AddComponent<BasicBulletTrigger>();
        gun.projectile.projectilePrefab = bullet;
        Make<ProjectilesInSceneController>();
        var aggro = Make<PlayerAggroManager>();
        var marker = new GameObject("TankMarker");
        marker.AddComponent<Animator>();
        marker.AddComponent<GuiMarker>();
        // The manager's static instance, made in Scene(), takes the tank's own marker prefab.
        OnScreenMarkerManager.manager.logicMiniEmotionGuiMarkerPrefab = marker;
        GameObject player = Player(new Vector3(0f, 0f, 6f));
        PlayerReactions.current = player.AddComponent<PlayerReactions>();

        MiniTankBallistics tank = MiniTank(Vector3.zero, gun);
        int destroyed = 0;
        tank.destroyedAction = delegate { destroyed++; };
        // One Step so the tank's scripts start before it gets its target.
        Engine.Step();
        // Aggroing on the player is expected to put the tank in the engaging state and mark the
        // aggro manager.
        tank.setAggroOnTarget(player, false);
        Assert.Equal(TankBehaviourState.engaging, tank.GetComponent<MiniTankBehaviour>().currentBehaviour);
        Assert.True(aggro.isAggroed);
        Engine.RunFor(1f);
        // The prefab under the inactive holder is not returned, so anything found is a fired copy.
        Assert.NotEmpty(Object.FindObjectsOfType<ProjectileDetails>());
        var damage = tank.GetComponent<MiniTankDamage>();
        damage.rearHit();
        Assert.Equal(TankBehaviourState.engaging, tank.GetComponent<MiniTankBehaviour>().currentBehaviour);
        damage.rearHit();
        damage.hitFromAngle(0f, true);
        Assert.Equal(TankBehaviourState.dead, tank.GetComponent<MiniTankBehaviour>().currentBehaviour);
        Assert.Equal(1, destroyed);

        // The cash prefab holds its MoneyPickup on a MoneyPickupCollider child.
        var cash = new GameObject("Cash");
        cash.transform.SetParent(prefabs);
        Child(cash.transform, "MoneyPickupCollider").gameObject.AddComponent<MoneyPickup>();
        NemesisReactions nemesis = Nemesis(new Vector3(10f, 0f, 0f), cash);
        Engine.Step();
        // A melee hit ragdolls the nemesis; over 8 seconds he is expected to sink below -1.9,
        // leave a pickup worth nemesisKillCashAward, and lose the CharacterDetails on his root.
        nemesis.hitByMelee(nemesis.transform.position, Vector3.forward, NetworkInstanceId.Invalid);
        Assert.True(nemesis.GetComponent<NemesisPathing>().isRagdolling);
        Engine.RunFor(8f);
        Assert.True(nemesis.transform.position.y < -1.9f);
        Assert.Equal(NemesisReactions.nemesisKillCashAward, Object.FindObjectOfType<MoneyPickup>().amountOfMoneyToAdd);
        // Compared with == so a destroyed component counts as null.
        Assert.True(nemesis.transform.parent.GetComponent<CharacterDetails>() == null);

        GameObject swarmObj = Make<Animator>("Swarm").gameObject;
        swarmObj.AddComponent<NavMeshAgent>();
        var swarm = swarmObj.AddComponent<SwarmMovement>();
        swarm.moveUpdateInterval = 0.5f;
        // The turret sits at (-6, 4, 0), off to the side of and above the player, so its gun has
        // to turn and tilt.
        var turret = Make<TurretAgent>("Turret");
        turret.transform.position = new Vector3(-6f, 4f, 0f);
        // Child<T> returns the WeaponAimLerp on a Gun child, which becomes the turret's aim.
        turret.gunAim = Child<WeaponAimLerp>(turret.transform, "Gun");
        turret.gunAim.aimSpeed = 5f;
        turret.gunAim.linedUpThresholdAngle = 5f;
        var trigger = Make<SwarmTrigger>();
        trigger.swarms = new[] { swarm };
        trigger.turretAgents = new[] { turret };
        // The player's capsule entering the trigger is expected to wake the swarm, set its swarmOn
        // bool, aim it at the player and deactivate the trigger.
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.True(swarm.isActive && swarm.GetComponent<Animator>().GetBool("swarmOn"));
        Assert.Equal(player.transform, swarm.targetTransform);
        Assert.False(trigger.gameObject.activeSelf);
        Engine.RunFor(3f);
        // After 3 seconds the swarm is expected within 6 units of the player and the turret's gun
        // lined up on him within 5 degrees.
        Assert.True((swarm.transform.position - player.transform.position).magnitude < 6f);
        Assert.True(turret.gunAim.linedUp);
        Assert.Empty(log);
    }

    // An emotion change fires its trigger on the agent's marker and on his screen marker,
    // which shows while he is not calm; a guard shot dead fires Dead.
    [Fact]
    public void EmotionChangesFireTheMarkers()
    {
        Scene();
        var guard = Guard<BodyGuardPathing>("Guard", Boss(Vector3.zero), Vector3.right);
        Engine.Step();
        EmotionalController emotions = guard.emotions;
        Animator marker = guard.transform.Find("EmotionalMarker").GetComponent<Animator>();
        // The screen marker starts hidden.
        Assert.False(emotions.guiMarker.markerActive);

        // Each emotion setter is expected to set its named bool on both the EmotionalMarker
        // animator and the screen marker's animator; the screen marker shows for Aggro and hides
        // again for Chill.
        emotions.setAggro();
        Assert.True(marker.GetBool("Aggro") && emotions.guiMarker.anim.GetBool("Aggro"));
        Assert.True(emotions.guiMarker.markerActive);
        emotions.setChill();
        Assert.True(marker.GetBool("Chill"));
        Assert.False(emotions.guiMarker.markerActive);
        Assert.Equal(EmotionState.chill, emotions.state);
        // Shot dead, the guard's marker gets the Dead bool.
        Shoot(guard.gameObject);
        Assert.True(marker.GetBool("Dead"));
        Assert.Empty(log);
    }

    /// <summary>A civilian prefab's parts on its Armature.</summary>
    static AgentPathing Civilian(string name, Vector3 position, Transform prefabs = null)
    {
        var root = new GameObject(name);
        // Built inactive like the guards, but never network-spawned; with a holder the civilian
        // stays inactive as a prefab.
        root.SetActive(false);
        root.transform.SetParent(prefabs);
        GameObject arm = Child(root.transform, "Armature").gameObject;
        arm.transform.position = position;
        Child(arm.transform, "RootJoint");
        arm.AddComponent<NavMeshAgent>();
        arm.AddComponent<Rigidbody>();
        arm.AddComponent<CapsuleCollider>();
        arm.AddComponent<Animator>();
        arm.AddComponent<AgentAnimationController>();
        arm.AddComponent<FactionDetails>();
        arm.AddComponent<AgentReactions>().bloodSpray = new GameObject("Blood").transform;
        arm.AddComponent<CivilianBoundingSphere>();
        var civilian = arm.AddComponent<AgentPathing>();
        root.SetActive(true);
        return civilian;
    }

    static GameObject Point(string name, Vector3 position)
    {
        // Each point has a SphereCollider so tests can pass it to trigger handlers as the collider
        // entered.
        var point = new GameObject(name);
        point.transform.position = position;
        point.AddComponent<SphereCollider>();
        return point;
    }

    // A patrolling civilian walks his points in order and wraps; at an activity area he
    // takes up its pose, waits, and walks on; a standing crowd spawns its civilians around it.
    [Fact]
    public void PatrolsWalkTheirPointsAndCrowdsSpawn()
    {
        // A at (0, 0, 5), B at (5, 0, 5), C at (5, 0, 0): the civilian starts at the origin, 5
        // units from A.
        GameObject a = Point("A", new Vector3(0f, 0f, 5f)), b = Point("B", new Vector3(5f, 0f, 5f)), c = Point("C", new Vector3(5f, 0f, 0f));
        // B stays inactive while its ActivityArea is filled in: one activity setting the idle
        // float to 3, then a 2-second wait.
        b.SetActive(false);
        var area = b.AddComponent<ActivityArea>();
        area.manuallyAssigned = true;
        area.timeToWaitAtActivity = 2f;
        area.activities = new[] { new CivilianActivity { activityLocationObject = b,
            control = new AnimatorCustomControlObject { type = AnimatorControlType.floatType, animatorFloatName = "idle", floatToUse = 3f } } };
        b.SetActive(true);
        // Called for its camera, music, waypoint and register; its outputs are discarded.
        CivilianScene(out _, out _);
        AgentPathing civilian = Civilian("Walker", Vector3.zero);
        var patrol = civilian.gameObject.AddComponent<AgentPatrolScript>();
        patrol.patrolPoints = new[] { a, b, c };
        Engine.Step();

        Engine.RunFor(4f);
        Assert.True((civilian.transform.position - a.transform.position).magnitude < 0.1f);
        // The trigger handler, called directly at A, moves the index from 0 to 1.
        patrol.OnTriggerEnter(a.GetComponent<Collider>());
        Assert.Equal(1, patrol.patrolPointIndex);
        Engine.RunFor(4f);
        // Entering B's collider makes the civilian busy and claims the activity; one Step later
        // the animator's idle float reads 3.
        civilian.SendMessage("OnTriggerEnter", b.GetComponent<Collider>());
        Assert.True(civilian.busyWithActivity);
        Assert.Equal(civilian.gameObject, area.activities[0].agentCurrentlyUsing);
        Engine.Step();
        Assert.Equal(3f, civilian.GetComponent<Animator>().GetFloat("idle"));
        // 2.5 seconds outlast the 2-second wait: the patrol moves on to index 2 and the activity
        // is released.
        Engine.RunFor(2.5f);
        Assert.Equal(2, patrol.patrolPointIndex);
        Assert.Null(area.activities[0].agentCurrentlyUsing);
        // With three points, reaching C at index 2 wraps the index back to 0.
        patrol.OnTriggerEnter(c.GetComponent<Collider>());
        Assert.Equal(0, patrol.patrolPointIndex);

        Transform prefabs = Prefabs();
        var crowd = new GameObject("Crowd");
        // Configured while inactive; on activation and one Step the spawner is expected to hold
        // four fearless civilians.
        crowd.SetActive(false);
        var spawner = crowd.AddComponent<StandingCrowdSpawner>();
        spawner.numberOfCivsToSpawn = 4;
        spawner.radiusToSpawnIn = 3f;
        spawner.civsShouldBeFearless = true;
        spawner.customControls = new AnimatorCustomControlObject[0];
        spawner.materialSuffixes = new string[0];
        spawner.civPrefab = Civilian("CrowdMember", Vector3.zero, prefabs).transform.parent.gameObject;
        crowd.SetActive(true);
        Engine.Step();
        Assert.Equal(4, spawner.spawnedCivs.Count);
        Assert.All(spawner.spawnedCivs, civ => Assert.True(civ.GetComponent<AgentPathing>().fearless));
        Assert.Empty(log);
    }

    // A hit turns a civilian into a ragdoll that keeps the killer and gets up later; the
    // player's panic bubble, or a restricted area his faction may not be in, starts a civilian's panic.
    [Fact]
    public void HitCiviliansFallAndPanicSpreads()
    {
        // PlayerTests.Scene builds the world and the player used here.
        PlayerTests.Scene.World();
        GameObject player = PlayerTests.Scene.Player();
        AgentPathing victim = Civilian("Victim", new Vector3(4f, 0f, 0f));
        AgentPathing bystander = Civilian("Bystander", new Vector3(-4f, 0f, 0f));
        AgentPathing punk = Civilian("Punk", new Vector3(0f, 0f, -4f));
        // The punk differs from the others only by faction, which decides his reaction to the
        // restricted area below.
        punk.faction.faction = Faction.Punks;
        Engine.Step();

        // The killer id is the network id on the player's root, above the returned armature.
        NetworkInstanceId killer = player.transform.parent.GetComponent<NetworkIdentity>().netId;
        // The victim is expected to ragdoll with NavMeshAgent and Animator off, keeping the
        // killer's id; after 23 seconds he is up with both back on.
        victim.reactions.hitByMelee(victim.transform.position, Vector3.right, killer);
        Assert.True(victim.isRagdolling);
        Assert.False(victim.agent.enabled || victim.GetComponent<Animator>().enabled);
        Assert.Equal(killer, victim.reactions.ragReact.killerNetworkViewId);
        Engine.RunFor(23f);
        Assert.False(victim.isRagdolling);
        Assert.True(victim.agent.enabled && victim.GetComponent<Animator>().enabled);

        // A bare sphere collider on an object named PlayerPassivePanicBubble is expected to panic
        // the bystander and move him to the PanicAgent layer.
        var bubble = new GameObject("PlayerPassivePanicBubble").AddComponent<SphereCollider>();
        bystander.reactions.OnTriggerEnter(bubble);
        Assert.True(bystander.isPanicked);
        Assert.Equal(LayerMask.NameToLayer("PanicAgent"), bystander.gameObject.layer);

        // A box tagged RestrictedArea that allows only the Civilian faction: the victim stays calm
        // in it, the punk panics.
        var restricted = Make<BoxCollider>("Courtyard");
        restricted.gameObject.tag = "RestrictedArea";
        restricted.gameObject.AddComponent<RestrictedArea>().allowedFactions = new[] { Faction.Civilian };
        victim.reactions.OnTriggerEnter(restricted);
        Assert.False(victim.isPanicked);
        punk.reactions.OnTriggerEnter(restricted);
        Assert.True(punk.isPanicked);
        // Looser than the other tests: log lines may appear as long as none mentions an exception.
        Assert.DoesNotContain(log, line => line.Contains("Exception"));
    }

    // The civilian register builds its pool of bodies, gives them to the placeholder slots
    // the camera sees, takes them back when the slots leave the view, and reuses them.
    [Fact]
    public void CivilianRegisterPoolsBodiesByVisibility()
    {
        // Both ApplicationModel settings are static, so they are saved here and restored in the
        // finally.
        int maxOnScreen = ApplicationModel.maximumOnScreenCivilians, slots = ApplicationModel.multiplayerCivilianCount;
        // Three bodies at most for four placeholder slots.
        ApplicationModel.maximumOnScreenCivilians = 3;
        ApplicationModel.multiplayerCivilianCount = 4;
        try
        {
            CivilianRegister register = CivilianScene(out Camera camera, out GameObject waypoint);
            // Ten frames build the pool up to the cap of 3 bodies.
            Engine.Run(10);
            Assert.Equal(3, register.civilianArray.Count);

            // Ten more frames: all 4 slots count as visible, no body waits for reuse, and each
            // body stands within 12 units of the waypoint at z = 10.
            Engine.Run(10);
            Assert.Equal(4, register.numberOfVisibleCivs);
            Assert.Empty(register.reuseableCivs);
            Assert.All(register.civilianArray, civ => Assert.True((civ.transform.position - waypoint.transform.position).magnitude < 12f));

            // Turned to face -z, the camera sees no slot: the visible count drops to 0 and all 3
            // bodies go back for reuse.
            camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Engine.Run(10);
            Assert.Equal(0, register.numberOfVisibleCivs);
            Assert.Equal(3, register.reuseableCivs.Count);

            // Facing +z again, the slots take the pooled bodies back, the pool still holding 3
            // bodies in all.
            camera.transform.rotation = Quaternion.identity;
            Engine.Run(10);
            Assert.Empty(register.reuseableCivs);
            Assert.Equal(3, register.civilianArray.Count);
            Assert.Empty(log);
        }
        finally
        {
            ApplicationModel.maximumOnScreenCivilians = maxOnScreen;
            ApplicationModel.multiplayerCivilianCount = slots;
        }
    }

    /// <summary>A camera looking down +z at one waypoint 10 ahead, with its spawner further on, and the register.</summary>
    CivilianRegister CivilianScene(out Camera camera, out GameObject waypoint)
    {
        // Tagged MainCamera; at its default rotation it looks down +z toward the waypoint and the
        // spawner.
        camera = Make<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        var music = new GameObject("Music");
        music.SetActive(false);
        var loops = music.AddComponent<SoundLoopController>();
        // No soundscapes and only a crowd panic source, set while the music object is inactive.
        loops.cityZoneSoundScapes = new CityZoneSoundScape[0];
        loops.crowdPanicPlayer = music.AddComponent<AudioSource>();
        music.SetActive(true);
        // The waypoint 10 units ahead and the spawner 30, each tagged and carrying its component.
        waypoint = Point("Waypoint", new Vector3(0f, 0f, 10f));
        waypoint.tag = "CivilianWaypoint";
        waypoint.AddComponent<CivilianWaypoint>();
        GameObject spawn = Point("Spawner", new Vector3(0f, 0f, 30f));
        spawn.tag = "AgentSpawner";
        spawn.AddComponent<FactionDetails>();
        spawn.AddComponent<CivilianSpawner>();
        Make<WayPointRegistry>();
        Child(new GameObject("01_Characters").transform, "Agents/Agents_People");
        var register = Make<CivilianRegister>();
        // The civilian prefab goes under its own new inactive holder.
        register.civilianPrefab = Civilian("Civilian", Vector3.zero, Prefabs()).transform.parent.gameObject;
        return register;
    }

    // A mission's no-civ box keeps the civilian spheres inside it without bodies while the mission
    // runs; once it ends they take bodies again.
    [Fact]
    public void MissionNoCivZoneKeepsCiviliansOutUntilItEnds()
    {
        // One body and one slot, so the single sphere's state is easy to read.
        ApplicationModel.maximumOnScreenCivilians = 1;
        ApplicationModel.multiplayerCivilianCount = 1;
        CivilianRegister register = CivilianScene(out Camera camera, out GameObject waypoint);
        // The camera starts turned away, so the slot is out of view while the mission is set up.
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // A 4-unit box centred on the waypoint, so sphere 0 at the waypoint lies inside it.
        BoxCollider box = Make<BoxCollider>("NoCivZone");
        box.transform.position = waypoint.transform.position;
        box.size = new Vector3(4f, 4f, 4f);
        MissionDetails details = Make<MissionDetails>();
        details.missionPrefab = Make<MissionActions>("M_5").gameObject;
        details.missionId = 5;
        details.primaryObjectives = details.optionalObjectives = new MissionObjective[0];
        details.colliderToDisallowCivsIn = box;
        Make<MissionManager>().availableMissionDetails = new[] { details };
        Engine.Run(10);

        // With the mission active and the camera facing the slot again, sphere 0 is expected to
        // stay hidden with no body, the body left in the reuse pool.
        MissionManager.manager.setMissionWithIdAsActive(5);
        camera.transform.rotation = Quaternion.identity;
        Engine.Run(10);
        Assert.Equal(new[] { 0 }, register.boundingSphereIndiciesToRemainHidden);
        Assert.Null(register.civSpheres[0].civSphere);
        Assert.Single(register.reuseableCivs);

        // Cancelling clears the hidden list at once; the camera then turns away and back, so the
        // slot leaves the view and re-enters it, this time taking the body.
        MissionManager.manager.cancelCurrentMission();
        Assert.Empty(register.boundingSphereIndiciesToRemainHidden);
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Engine.Run(10);
        camera.transform.rotation = Quaternion.identity;
        Engine.Run(10);
        Assert.NotNull(register.civSpheres[0].civSphere);
        Assert.Empty(register.reuseableCivs);
        Assert.Empty(log);
    }

    // From the level's start the scaling spawner polls and spawns the gang of the
    // last level the player's reputation has reached, and nothing below the first level.
    [Fact]
    public void ScalingSpawnerPicksTheGangByReputation()
    {
        Scene();
        var spawner = Make<ScalingGangSpawner>();
        spawner.gameObject.tag = "GangSpawner";
        spawner.gangPrefab = GangPrefab(Prefabs());
        spawner.spawnPoint = new GameObject("GangSpawn");
        spawner.patrolSetParent = new GameObject("Patrol").transform;
        // Levels start at 10, 50 and 200 reputation, with gang sizes 1 + 2i: 1, 3 and 5.
        spawner.gangLevels = new[] { 10, 50, 200 }.Select((rp, i) => new GangSpawnProfile { rpToStartAt = rp, gangSize = 1 + 2 * i, weaponList = new[] { "pistol" } }).ToArray();
        Make<GangSpawnerManager>();
        var purse = Make<PlayerPurse>();
        Engine.Step();

        // Reputation 5 is below the first level's 10, so no gang is expected within 3 seconds.
        purse.playerReputation = 5;
        Engine.RunFor(3f);
        Assert.Null(spawner.gangGroupObject);
        // 120 has passed 10 and 50 but not 200, so the second level applies: size 3, expected as 2
        // bodyguards plus the leader, 3 guard scripts in all.
        purse.playerReputation = 120;
        Engine.RunFor(5f);
        TargetPathing leader = spawner.activeGangGroup.gangLeader.GetComponent<TargetPathing>();
        Assert.Equal(2, leader.numberOfBodyGuards);
        Assert.Equal(3, leader.guardScripts.Count);
        // This spawner's leader is expected to aggro only when targeted.
        Assert.True(leader.GetComponent<BodyGuardReactions>().shouldAggroOnlyWhenTargeted);
        Assert.Empty(log);
    }

    // A patrolling guard walks his points and wraps until threatened; a standing
    // guard returns to his post and its facing; the target ignores his allies; once the threat is
    // down the danger passes and the guards calm down.
    [Fact]
    public void GuardsPatrolStandAndCalmDown()
    {
        Scene();
        GameObject boss = Boss(Vector3.zero);
        // A at (0, 0, 6) and B at (6, 0, 6) for the patrol; the standing guard's post is his start
        // at (3, 0, 0), facing identity.
        GameObject a = Point("A", new Vector3(0f, 0f, 6f)), b = Point("B", new Vector3(6f, 0f, 6f));
        var patrol = Guard<BodyGuardPathingPatrol>("Patrol", boss, new Vector3(-3f, 0f, 0f));
        patrol.patrolPoints = new[] { a, b };
        var stand = Guard<BodyGuardPathingStanding>("Stand", boss, new Vector3(3f, 0f, 0f));
        stand.facingRotation = Quaternion.identity;
        Engine.Run(2);
        // After two frames the standing guard is pushed 3 units off his post and turned 90°;
        // within 6 seconds he is expected back within 0.6 and facing forward, and the patrol at A.
        stand.transform.position = new Vector3(3f, 0f, 3f);
        stand.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Engine.RunFor(6f);
        Assert.True(Flat(patrol.transform.position, a.transform.position) < 0.1f);
        Assert.True(Flat(stand.transform.position, new Vector3(3f, 0f, 0f)) < 0.6f);
        Assert.Equal(Quaternion.identity, stand.transform.rotation);
        // With two points, triggers at A then B move the index 0, 1, 0.
        patrol.OnTriggerEnter(a.GetComponent<Collider>());
        patrol.OnTriggerEnter(b.GetComponent<Collider>());
        Assert.Equal(0, patrol.patrolPointIndex);

        TargetPathing target = boss.GetComponent<TargetPathing>();
        // An ally at (1, 1, 1) presented to the target as danger raises no threat.
        target.armaturesToTreatAsAllies.Add(Point("Friend", Vector3.one));
        target.protectFromDanger(target.armaturesToTreatAsAllies[0], true);
        Assert.False(patrol.threatDetected);

        GameObject player = Player(new Vector3(0f, 0f, 10f));
        // The player as danger alerts both guards; reaching A afterwards leaves the patrol's index
        // at 0.
        target.protectFromDanger(player, false);
        Assert.True(patrol.threatDetected && stand.threatDetected);
        patrol.OnTriggerEnter(a.GetComponent<Collider>());
        Assert.Equal(0, patrol.patrolPointIndex);
        // The player ragdolling counts as the threat being down: within 1.5 seconds both guards
        // calm, the patrol goes passive and drops his target.
        PlayerMovement.current.isRagdolling = true;
        Engine.RunFor(1.5f);
        Assert.False(patrol.threatDetected || stand.threatDetected);
        Assert.Equal(GuardBehaviourState.passive, patrol.behavior.currentState);
        Assert.Null(patrol.bodyBallistics.target);
        Assert.Empty(log);
    }

    // Wanted points count only in single player and not while the system is
    // overridden; the level is capped above the last band; evading the cops clears level and stars.
    [Fact]
    public void WantedPointsCountOnlyInSinglePlayerAndAreCapped()
    {
        WantedSystem wanted = WantedScene();
        wanted.responseTeamExists = true;
        Engine.Step();
        // Points added as a server, then while overridden, are both ignored, so the level stays 0.
        ApplicationModel.gameType = GameType.server;
        wanted.addWantedPoints(30);
        ApplicationModel.gameType = GameType.singlePlayer;
        wanted.overrideWantedSystemDisabled = true;
        wanted.addWantedPoints(30);
        Assert.Equal(0, wanted.wantedLevel);

        wanted.overrideWantedSystemDisabled = false;
        // 1000 points are capped at 355, above the last band.
        wanted.addWantedPoints(1000);
        Assert.Equal(355, wanted.wantedLevel);
        // Zeroing the level also clears isWanted.
        wanted.setWantedLevelToZero();
        Assert.Equal(0, wanted.wantedLevel);
        Assert.False(wanted.isWanted);
        Assert.Empty(log);
    }
}
