/*
 * Tests for the multiplayer match: scoreboard tags, game over ordering, saved audio settings,
 * match setup from the loadout profile, royale ring and countdown, and the arena wave, deathmatch
 * and team modes. Each test builds its scene from bare game objects, setting `ApplicationModel`
 * statics and leaving objects inactive until their fields are assigned. It then advances the
 * engine by steps or seconds and asserts on the components' state. Shared helpers build reusable
 * parts: the hosted match, the arena scene, the arena mission and a guard prefab. Most tests end
 * with `NoExceptions`, which fails if any engine log line mentions an exception.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>Multiplayer matches: setup, royale, scoreboard, game over, audio settings and the arena modes.</summary>
public class MatchTests : EngineTest
{
    /// <summary>
    /// Callers pass paths on freshly made objects and then add components to the result, relying on
    /// `ChildAtPath` to supply each named child along the path.
    /// </summary>
    static GameObject At(GameObject root, string path)
    {
        return ChildAtPath(root.transform, path).gameObject;
    }

    /// <summary>
    /// Uses `Transform.Find`, so the child must already exist; it reads the Text that a scene
    /// helper placed there.
    /// </summary>
    static string Text(GameObject go, string path) { return go.transform.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// Scans the engine log kept by `EngineTest` and fails on the first line containing
    /// "Exception", so a test also fails on errors its assertions don't cover.
    /// </summary>
    void NoExceptions() { Assert.Null(log.FirstOrDefault(l => l.Contains("Exception"))); }

    /// <summary>
    /// Builds the per-player tag template with the three Text children that `Tags` and the game
    /// over checks read back, plus the listener the scoreboard drives.
    /// </summary>
    static GameObject TagPrefab()
    {
        var tag = new GameObject("PlayerTag");
        foreach (string t in new[] { "PlayerNameText", "KillCountText", "DeathCountText" }) At(tag, t).AddComponent<Text>();
        tag.AddComponent<PlayerTagListener>();
        return tag;
    }

    /// <summary>
    /// Both fields are assigned by `MakeMatch` and are valid only in tests that call it first.
    /// </summary>
    ScoreBoard board;
    MultiplayerGameOverCanvas gameOver;

    /// <summary>A hosted match's scene: the scoreboard and its canvases, the death and game over screens (and the platform's
    /// objects, unless the player's world already holds them).</summary>
    void MakeMatch(bool makePlatform = true)
    {
        // Pass false when `PlayerTests.Scene.World` has already built these objects, so they
        // aren't made twice.
        if (makePlatform)
        {
            Make<PL_UpdateFirst>();
            Make<PL_LocalisationManager>();
            Make<PLManager>();
            Make<LocalizableStrings>();
            Make<GameControls>();
        }
        Make<DeathScreenController>();
        // The host is started before anything is spawned, since `NetworkServer.Spawn` needs an
        // active server.
        new GameObject("NetworkManager").AddComponent<NetworkManager_Custom>().StartHost();

        // Going through the child makes sure `TagBlueWrapper` exists under the canvas, then puts
        // the Canvas component on the parent it returns.
        At(new GameObject("MultiplayerCanvas"), "TagBlueWrapper").transform.parent.gameObject.AddComponent<Canvas>();
        new GameObject("KillCanvasGroup").AddComponent<Animator>();
        new GameObject("KillText").AddComponent<Text>();
        new GameObject("EventsText").AddComponent<Text>();
        var boardObject = new GameObject("Level");
        boardObject.AddComponent<NetworkIdentity>();
        board = boardObject.AddComponent<ScoreBoard>();
        // The scoreboard and the game over canvas each get their own tag template.
        board.playerTagPrefab = TagPrefab();
        NetworkServer.Spawn(boardObject);

        var enabler = new GameObject("GameOverParent").AddComponent<ChildCanvasEnabler>();
        GameObject canvas = At(enabler.gameObject, "GameOverCanvas");
        At(canvas, "GameOverCanvasGroup").AddComponent<Animator>();
        At(canvas, "GameOverCanvasGroup/Details_Panel/Content/Text_Winner").AddComponent<Text>();
        gameOver = canvas.AddComponent<MultiplayerGameOverCanvas>();
        gameOver.playerTagParent = At(canvas, "Tags").transform;
        gameOver.playerTagPrefab = TagPrefab();
        // The game over canvas is the child the enabler switches on; the game over test checks it
        // becomes active in the hierarchy after a win.
        enabler.childTransform = canvas.transform;
        // Two engine steps let the new objects finish their start-up before a test acts on them.
        Engine.Run(2);
    }

    /// <summary>
    /// Spawns a networked player carrying CharacterDetails and registers it on the scoreboard. The
    /// netId is read after `Spawn`, which is when it is assigned, and is returned as the handle
    /// tests use for kills and deaths.
    /// </summary>
    NetworkInstanceId Player(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkIdentity>();
        CharacterDetails details = go.AddComponent<CharacterDetails>();
        details.agentType = AgentType.Player;
        details.charName = name;
        NetworkServer.Spawn(go);
        board.addPlayer(name, go.GetComponent<NetworkIdentity>().netId, string.Empty);
        return go.GetComponent<NetworkIdentity>().netId;
    }

    /// <summary>name kills/deaths, as each tag under the scoreboard's canvas shows it.</summary>
    List<string> Tags()
    {
        // For example, a player named Ann with one kill and no deaths reads "Ann 1/0".
        return board.playerTagList.Select(t => Text(t, "PlayerNameText") + " " + Text(t, "KillCountText") + "/" + Text(t, "DeathCountText")).ToList();
    }

    // ---- 56. Scoreboard ----

    [Fact]
    public void PlayersKillsAndDeathsReachEveryTag()
    {
        MakeMatch();
        NetworkInstanceId ann = Player("Ann"), bob = Player("Bob");
        // Trace: Ann gets one kill, Bob dies to Ann, Bob gets a kill, then a weapon suicide. The
        // expected "Bob 0/1" means the suicide takes Bob's kill back without adding a death, and
        // the death call leaves Ann's count at 1.
        board.playerGotKillWithId(ann);
        board.playerDiedFromPlayerWithId(bob, ann, 3f, "shot");
        board.playerGotKillWithId(bob);
        board.playerGotNetworkWeaponSuicideWithId(bob);
        Engine.Step();

        Assert.Equal(new[] { "Ann 1/0", "Bob 0/1" }, Tags());
        Assert.Contains("Bob", GameObject.Find("EventsText").GetComponent<Text>().text);

        // Removing a player should drop that player's tag after two steps, leaving only Ann's.
        board.removePlayer(bob);
        Engine.Run(2);
        Assert.Equal(new[] { "Ann 1/0" }, Tags());
        NoExceptions();
    }

    // ---- 57. Game over ----

    [Fact]
    public void TheWinnerShowsFirstAndTheOthersByKills_BackStopsTheHost()
    {
        MakeMatch();
        NetworkInstanceId ann = Player("Ann"), bob = Player("Bob"), cat = Player("Cat");
        // Bob ends with 1 kill, Cat with 2 and Ann with none, yet Ann wins the royale. The
        // expected order Ann, Cat, Bob puts the winner first whatever the kills, then the rest by
        // kills, highest first.
        board.playerGotKillWithId(bob);
        board.playerGotKillWithId(cat);
        board.playerGotKillWithId(cat);
        board.playerWonRoyale(ann);
        Engine.Run(2);

        Assert.True(gameOver.gameObject.activeInHierarchy);
        Assert.Equal("Ann", Text(gameOver.gameObject, "GameOverCanvasGroup/Details_Panel/Content/Text_Winner"));
        Assert.Equal(new[] { "Ann", "Cat", "Bob" }, gameOver.playerTagParent.Cast<Transform>().Select(t => Text(t.gameObject, "PlayerNameText")));

        // Leaving to the menu from the game over screen must shut down the hosted server.
        gameOver.backToMenuPressed();
        Assert.False(NetworkServer.active);
        NoExceptions();
    }

    // ---- 58. Multiplayer audio settings ----

    [Fact]
    public void AudioSettingsLoadAndAreSavedOnLeavingThem()
    {
        GameSaveManager.CreateInstance();
        // Loads default save data so the audio settings exist, then sets music to -10 for the
        // controller to pick up.
        GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
        GameSaveManager.Instance.GetGameAudioSettings().musicVolume = -10f;
        var go = new GameObject("Audio");
        // The object stays inactive until every mixer, slider and toggle is assigned, so the
        // controller's enable-time work finds them set.
        go.SetActive(false);
        MultiplayerAudioController audio = go.AddComponent<MultiplayerAudioController>();
        audio.mainMixer = new AudioMixer();
        audio.crowdMixer = new AudioMixer();
        audio.musicSlider = At(go, "Music").AddComponent<Slider>();
        audio.sfxSlider = At(go, "SFX").AddComponent<Slider>();
        audio.masterSlider = At(go, "Master").AddComponent<Slider>();
        audio.crowdSlider = At(go, "Crowd").AddComponent<Slider>();
        // Unity sliders clamp to [minValue, maxValue]; without a -80 minimum, the -10 and -40
        // values checked here would clamp to 0.
        foreach (Slider s in new[] { audio.musicSlider, audio.sfxSlider, audio.masterSlider, audio.crowdSlider }) s.minValue = -80;
        audio.audioMutedButton = At(go, "Mute").AddComponent<Toggle>();
        go.SetActive(true);
        Engine.Step();
        // The music slider should show the -10 loaded from the save data.
        Assert.Equal(-10f, audio.musicSlider.value);

        audio.musicSlider.value = -40f;
        // Setting the slider alone is not relied on, so the setter is called directly. The test
        // expects the mixer's "MusicVolume" to read -80, not -40.
        audio.SetMusicVolume(-40f);
        float music;
        audio.mainMixer.GetFloat("MusicVolume", out music);
        Assert.Equal(-80f, music);
        // The platform's hub and user data (no user signed in), then the player leaves the settings.
        foreach (System.Type t in new[] { typeof(PLManager), typeof(PL_IdentityManager), typeof(PLID_UserDataManager) }) new GameObject(t.Name).AddComponent(t);
        // Disabling the settings object is the leaving step; the saved music volume must become
        // -40, and an auto-save must have started.
        go.SetActive(false);
        Assert.Equal(-40f, GameSaveManager.Instance.GetGameAudioSettings().musicVolume);
        Assert.NotEqual(PLManager.EAutoSaveStatus.Idle, PLManager.Get().CheckAutoSaveProgress());
        NoExceptions();
    }

    // ---- 54. Match setup ----

    [Fact]
    public void LoadoutAmmoReachesThePads_SpawnPointsAreFound_TheTimerRunsOut()
    {
        // Runs as the server with a 5-unit game length and a deathmatch loadout profile.
        ApplicationModel.gameType = GameType.server;
        ApplicationModel.multiplayerGameLength = 5;
        ApplicationModel.currentLoadoutProfile = new MultiplayerMapDetails(MultiplayerGameType.deathMatch, 30, 25, 10, 3, 7, 0, 0, 0, 0, 0, new Weapon[0], new Grenade[0], new Weapon[0], new Grenade[0]);
        var pads = new List<AmmoSpawnPad>();
        // Three pads for pistol, sniper and melee, each starting at 1. The expected 30, 10, 1
        // match the profile's first and third numbers, and the melee pad keeps its 1.
        foreach (WeaponType type in new[] { WeaponType.pistol, WeaponType.sniper, WeaponType.melee })
        {
            AmmoSpawnPad pad = Make<AmmoSpawnPad>("Pad");
            pad.tag = "AmmoSpawnPad";
            pad.weaponTypeToSpawn = type;
            pad.ammoAmountToSpawn = 1;
            pads.Add(pad);
        }
        // The level finds spawn points by the "PlayerSpawner" tag; two are made, so two are
        // expected.
        for (int i = 0; i < 2; i++) new GameObject("Spawn").tag = "PlayerSpawner";
        var go = new GameObject("Level");
        // The level is activated only after the music flag is cleared.
        go.SetActive(false);
        MultiplayerLevel level = go.AddComponent<MultiplayerLevel>();
        level.shouldAutoStartMusic = false;
        go.SetActive(true);
        Engine.Step();

        Assert.Equal(new[] { 30, 10, 1 }, pads.Select(p => p.ammoAmountToSpawn));
        Assert.Equal(2, level.spawnPoints.Length);
        // The timer starts at the game length set above.
        Assert.Equal(5, level.timeRemaining);

        // Called twice on purpose. After 3.05 seconds the timer should read 5 − 3 = 2, so a second
        // call must not double the countdown. After 3 more seconds it stops at 0 instead of −1 and
        // stops counting down.
        level.BeginTimer();
        level.BeginTimer();
        Engine.RunFor(3.05f);
        Assert.Equal(2, level.timeRemaining);
        Engine.RunFor(3f);
        Assert.Equal(0, level.timeRemaining);
        Assert.False(level.isCountingDown);
        NoExceptions();
    }

    [Fact]
    public void MatchSetup_ThePlayerSpawnsWithTheLoadoutsWeaponsAndAmmo()
    {
        // Builds the shared player world; the loadout gives the pistol, the frag grenade, 60
        // pistol ammo (sixth number) and 4 grenades (tenth number).
        PlayerTests.Scene.World();
        ApplicationModel.gameType = GameType.server;
        ApplicationModel.currentLoadoutProfile = new MultiplayerMapDetails(MultiplayerGameType.deathMatch, 0, 0, 0, 0, 0, 60, 0, 0, 0, 4,
            new[] { PlayerTests.Scene.pistol }, new[] { PlayerTests.Scene.frag }, new Weapon[0], new Grenade[0]);
        var spawns = new GameObject("SpawnPoints");
        // A single SpawnPoint at (7, 0, 7); the player should land exactly there.
        At(spawns, "Spawn").AddComponent<SpawnPoint>().transform.position = new Vector3(7, 0, 7);
        spawns.AddComponent<SpawnPointController>();
        var go = new GameObject("Level");
        go.SetActive(false);
        MultiplayerLevel level = go.AddComponent<MultiplayerLevel>();
        level.shouldAutoStartMusic = false;
        go.SetActive(true);
        // The player is created after the level is active but before the step, so the level's
        // first frame places and equips it.
        GameObject armature = PlayerTests.Scene.Player();
        Engine.Step();
        PlayerWeaponInventory inventory = armature.GetComponent<PlayerWeaponInventory>();
        Assert.Equal(new Vector3(7, 0, 7), armature.transform.position);
        // A false return from adding the pistol or frag is taken to mean the loadout has already
        // given it.
        Assert.False(inventory.addWeaponToBelt(PlayerTests.Scene.pistol, false));
        Assert.False(inventory.addGrenadeToInventory(PlayerTests.Scene.frag, false));
        Assert.Equal(60, inventory.pistolAmmo);
        Assert.Equal(4, inventory.grenadeAmmo);
        Assert.True(armature.GetComponent<PlayerClothing>().randomiseAppreanceOnDeath);
        NoExceptions();
    }

    [Fact]
    public void AmmoPad_TheBoxGivesThePadsAmountAndComesBack()
    {
        PlayerTests.Scene.World();
        GameObject armature = PlayerTests.Scene.Player();
        AmmoSpawnPad pad = Make<AmmoSpawnPad>();
        // The pad's box holds the pickup collider; `respawnTime` 2 means the box should be back
        // between 2 and 2.1 seconds after pickup.
        pad.ammoBox = At(pad.gameObject, "AmmoBox");
        pad.respawnTime = 2f;
        pad.weaponTypeToSpawn = WeaponType.pistol;
        pad.ammoAmountToSpawn = 30;
        AmmoPickup box = At(pad.ammoBox, "AmmoBoxCollider").AddComponent<AmmoPickup>();
        box.parentPad = pad;
        PlayerWeaponInventory inventory = armature.GetComponent<PlayerWeaponInventory>();
        inventory.ammoPickupPopupPrefab = new GameObject("Popup");
        // The inventory shows a popup on pickup, so it gets a template carrying the popup's Text.
        inventory.ammoPickupPopupPrefab.AddComponent<AmmoPickupPopup>().amountText = inventory.ammoPickupPopupPrefab.AddComponent<Text>();
        Engine.Step();

        int pistolAmmo = inventory.pistolAmmo;
        // Entering the box's collider is simulated by calling the trigger directly with a fresh
        // BoxCollider on the box.
        inventory.OnTriggerEnter(box.gameObject.AddComponent<BoxCollider>());
        Engine.RunFor(1f);
        Assert.Equal(pistolAmmo + 30, inventory.pistolAmmo);
        Assert.False(pad.ammoBox.activeSelf);
        // 1 + 1.1 = 2.1 seconds after the pickup, just past the 2-second respawn time, the box
        // must be active again.
        Engine.RunFor(1.1f);
        Assert.True(pad.ammoBox.activeSelf);
        NoExceptions();
    }

    // ---- 55. Royale ----

    PlayerMovement RoyalePlayer(string name)
    {
        // Adds CharacterDetails to the armature's parent, not the armature, and registers that
        // object's netId on the scoreboard under the given name.
        GameObject armature = PlayerTests.Scene.Player();
        CharacterDetails details = armature.transform.parent.gameObject.AddComponent<CharacterDetails>();
        details.agentType = AgentType.Player;
        details.charName = name;
        board.addPlayer(name, details.netId, string.Empty);
        return armature.GetComponent<PlayerMovement>();
    }

    [Fact]
    public void TheRingClosesInStages_OutsideItACountdownRuns_TheLastPlayerWins()
    {
        PlayerTests.Scene.World();
        PlayerTests.Scene.Strings();
        // The platform objects come from `Scene.World` here, so `MakeMatch` must not make them
        // again.
        MakeMatch(false);
        ApplicationModel.gameType = GameType.server;
        var circle = new GameObject("DeathCircle");
        circle.SetActive(false);
        circle.AddComponent<Animator>();
        At(circle, "CooliderWrapper/RingOfDeath_Collider");
        DeathCircleAnimator ring = circle.AddComponent<DeathCircleAnimator>();
        // Two stages of 2 seconds: ring speed should be 1 right after `startCircle` and 3 after
        // 2.1 seconds, once the first stage has ended.
        ring.stages = new[] { new DeathCircleStage { timeInStage = 2f, speedForStage = 1f }, new DeathCircleStage { timeInStage = 2f, speedForStage = 3f } };
        circle.SetActive(true);
        var royaleObject = new GameObject("RoyaleCanvas");
        royaleObject.AddComponent<Animator>();
        Text countdown = At(royaleObject, "OutOfCircleGroup/OutOfCircle_Timer").AddComponent<Text>();
        Text ringSize = At(royaleObject, "T42RoyaleInfoCanvasGroup/MatchProgressGroup/MatchProgress_Number").AddComponent<Text>();
        RoyaleCanvas royale = royaleObject.AddComponent<RoyaleCanvas>();
        // With 3 seconds allowed outside the ring, the timer should be under 3 after 1 second and
        // read "00:00" after 3.5 seconds in total.
        royale.timeBeforeKilled = 3f;

        ring.startCircle();
        Assert.Equal(1f, circle.GetComponent<Animator>().GetFloat("ringSpeed"));
        Engine.RunFor(2.1f);
        Assert.Equal(3f, circle.GetComponent<Animator>().GetFloat("ringSpeed"));
        Engine.RunFor(1f);
        Assert.Equal("100.00%", ringSize.text);

        royale.setInZone(false);
        Engine.RunFor(1f);
        Assert.True(royaleObject.GetComponent<Animator>().GetBool("outOfCircle"));
        Assert.True(float.Parse(countdown.text) < 3f);
        Engine.RunFor(2.5f);
        Assert.Equal("00:00", countdown.text);

        PlayerMovement ann = RoyalePlayer("Ann"), bob = RoyalePlayer("Bob"), cat = RoyalePlayer("Cat");
        Engine.Step();
        // With three players, one death leaves two, so no game over is shown; a second death
        // leaves Bob as the only player, and Bob must be named winner.
        royale.playerDied(ann);
        Engine.Run(2);
        Assert.False(gameOver.showing);
        royale.playerDied(cat);
        Engine.Run(2);
        Assert.Equal("Bob", Text(gameOver.gameObject, "GameOverCanvasGroup/Details_Panel/Content/Text_Winner"));
        NoExceptions();
    }

    // ---- 59. Arena modes ----

    [Fact]
    public void WaveModeCountsDownAndSendsTheFirstWave_AFinishedWaveStartsTheNext()
    {
        GameObject armature = ArenaScene();
        ArenaWaveMode arena = Arena<ArenaWaveMode>(a =>
        {
            a.waves = new[] { new GameObject("Wave1"), new GameObject("Wave2") };
            foreach (GameObject wave in a.waves) wave.SetActive(false);
            a.playerSpawn = new GameObject("ArenaSpawn");
            a.playerSpawn.transform.position = new Vector3(5, 0, 5);
        });
        // The first arena head; starting the mission should hide it, and clearing the arena should
        // show it again.
        GameObject head = ArenaHeadsController.shared.heads[0];

        arena.startMission();
        Assert.False(head.activeSelf);
        // After 1 second the player must be at the arena spawn and the countdown must read "3",
        // with the first wave still inactive.
        Engine.RunFor(1f);
        Assert.Equal(new Vector3(5, 0, 5), armature.transform.position);
        Assert.Equal("3", CountDownTimer.shared.countDownText.text);
        Assert.False(arena.waves[0].activeSelf);
        // By 4.5 seconds in total, the countdown has ended, the first wave is active and the timer
        // group is hidden.
        Engine.RunFor(3.5f);
        Assert.True(arena.waves[0].activeSelf);
        Assert.False(CountDownTimer.shared.timerGroup.activeSelf);

        // Completing objective 0 must start the next wave; completing it again must return false.
        Assert.True(arena.tryToCompleteObjective(0));
        Assert.True(arena.waves[1].activeSelf);
        Assert.False(arena.tryToCompleteObjective(0));

        arena.clearBeforeDeletion();
        Assert.True(head.activeSelf);
        NoExceptions();
    }

    /// <summary>The arena's scene: fades, countdown, heads, and the local player's armature.</summary>
    static GameObject ArenaScene()
    {
        Make<GameControls>();
        Make<PlayerAggroManager>();
        // The screen block needs a CanvasGroup on the same object, so it is added first.
        new GameObject("ScreenBlock").AddComponent<CanvasGroup>().gameObject.AddComponent<ScreenBlock>();
        var timerObject = new GameObject("CountDown");
        // Inactive until the text and group are assigned, so the timer's start-up finds them.
        timerObject.SetActive(false);
        CountDownTimer timer = timerObject.AddComponent<CountDownTimer>();
        timer.countDownText = At(timerObject, "Group/Text").AddComponent<Text>();
        timer.timerGroup = At(timerObject, "Group");
        timerObject.SetActive(true);
        Make<ArenaHeadsController>().heads = new[] { new GameObject("Head") };
        var player = new GameObject("Player");
        // The player object is built inactive. Its sync, audio, animation and movement components
        // are disabled so their per-frame code doesn't run in the test.
        player.SetActive(false);
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<PlayerSyncOverflow>().enabled = false;
        GameObject armature = At(player, "Armature");
        armature.AddComponent<Rigidbody>();
        armature.AddComponent<Animator>();
        foreach (string sound in new[] { "WalkingFeet", "RunningFeet", "JumpUp", "JumpLand" }) At(armature, "PlayerSounds/" + sound).AddComponent<AudioSource>();
        armature.AddComponent<PlayerAudio>().enabled = false;
        armature.AddComponent<PlayerAnimationController>().enabled = false;
        // `PlayerMovement.current` is the static other code and the deathmatch test read as the
        // local player.
        PlayerMovement.current = armature.AddComponent<PlayerMovement>();
        PlayerMovement.current.enabled = false;
        player.SetActive(true);
        return armature;
    }

    /// <summary>
    /// Builds an arena mission on an inactive object: objective 0 in progress and objective 1 in
    /// its default state. The caller's `setFields` runs before activation so the mode starts with
    /// those fields set.
    /// </summary>
    static T Arena<T>(System.Action<T> setFields) where T : MissionActions
    {
        var arenaObject = new GameObject("Arena");
        arenaObject.SetActive(false);
        MissionDetails mission = arenaObject.AddComponent<MissionDetails>();
        mission.primaryObjectives = new[] { new MissionObjective { objectiveId = 0, objectiveState = ObjectiveState.inProgress }, new MissionObjective { objectiveId = 1 } };
        mission.optionalObjectives = new MissionObjective[0];
        T arena = arenaObject.AddComponent<T>();
        arena.mission = mission;
        setFields(arena);
        arenaObject.SetActive(true);
        return arena;
    }

    /// <summary>An armed guard prefab (the parts its scripts look for) guarding a boss, held under an inactive holder.</summary>
    static GameObject GuardPrefab()
    {
        // The guard's networked parts need a listening server; the weapon registry holds the
        // single "pistol" that the guard's inventory and the arenas name.
        NetworkServer.Listen(7777);
        Make<WeaponRegistry>().weaponArray = new[] { new Weapon { weaponName = "pistol", weaponClass = WeaponType.pistol, projectile = new WeaponProjectile() } };
        var marker = new GameObject("EmotionMarker");
        marker.AddComponent<Animator>();
        marker.AddComponent<GuiMarker>();
        OnScreenMarkerManager markers = Make<OnScreenMarkerManager>();
        markers.emotionGuiMarkerPrefab = marker;
        markers.bottomMarkerParent = new GameObject("Markers").transform;

        var holder = new GameObject("Prefabs");
        // Parenting the template under an inactive holder keeps the template's own scripts from
        // running. Its root stays active itself, so spawned copies placed elsewhere run.
        holder.SetActive(false);
        var root = new GameObject("Guard");
        root.transform.SetParent(holder.transform);
        root.AddComponent<NetworkIdentity>();
        root.AddComponent<AgentEnforcerSync>();
        GameObject arm = At(root, "Armature");
        foreach (System.Type t in new[] { typeof(NavMeshAgent), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AgentEnforcerAnimationController), typeof(FactionDetails) })
            arm.AddComponent(t);
        arm.AddComponent<WeaponInventory>().possibleWeaponNames = new[] { "pistol" };
        foreach (System.Type t in new[] { typeof(AgentEnforcerWeaponSwitch), typeof(BodyGuardBehaviour), typeof(CoverScript), typeof(BodyGuardBallistics), typeof(BodyGuardReactions) })
            arm.AddComponent(t);
        At(arm, "EmotionalMarker").AddComponent<Animator>();
        // Only the head's bone chain is created here; nothing is added to it.
        At(arm, "RootJoint/RD_SpineVert/RD_SpineTop/RD_Head/HeadNub");
        arm.AddComponent<EmotionalController>();
        GameObject boss = At(new GameObject("Boss"), "Armature");
        foreach (System.Type t in new[] { typeof(NavMeshAgent), typeof(CoverScript), typeof(TargetPathing) })
            boss.AddComponent(t);
        // The guard's pathing target is the boss armature, which carries the parts that pathing
        // and cover code use.
        arm.AddComponent<BodyGuardPathing>().target = boss;
        return root;
    }

    [Fact]
    public void Deathmatch_SpawnsItsAisRoundTheSpawnPoints_CountsDownAndSetsEveryoneHunting()
    {
        GameObject player = ArenaScene();
        GameObject prefab = GuardPrefab();
        var points = new[] { new GameObject("Ai0").transform, new GameObject("Ai1").transform };
        points[1].position = new Vector3(10, 0, 0);
        ArenaDeathMatch arena = Arena<ArenaDeathMatch>(a =>
        {
            // Three AIs over two spawn points: the expected x positions 0, 10, 0 show AI 0 at
            // point 0, AI 1 at point 1, and AI 2 back at point 0.
            a.numberOfAis = 3;
            a.possibleWeapons = new[] { "pistol" };
            a.possibleFactions = new Faction[0];
            a.aiSpawnPoints = points;
            a.aiPrefab = prefab;
            a.playerSpawnPoints = new[] { new GameObject("PlayerSpawn").transform };
        });

        arena.startMission();
        Engine.RunFor(1f);
        Assert.Equal(new[] { 0f, 10f, 0f }, arena.agentsInDeathmatch.Select(bg => bg.transform.parent.position.x));
        Assert.All(arena.agentsInDeathmatch, bg => Assert.False(bg.ballistics.isHunting));
        // By 4.5 seconds the countdown is over: every AI hunts. Its enemies must be every other AI
        // plus the local player, compared as sets by ordering both sides by instance ID after
        // removing duplicates.
        Engine.RunFor(3.5f);
        Assert.All(arena.agentsInDeathmatch, bg =>
        {
            Assert.True(bg.ballistics.isHunting);
            Assert.Equal(arena.agentsInDeathmatch.Where(other => other != bg).Select(other => other.gameObject).Concat(new[] { PlayerMovement.current.gameObject }).OrderBy(g => g.GetInstanceID()),
                bg.ballistics.enemies.Distinct().OrderBy(g => g.GetInstanceID()));
        });
        NoExceptions();
    }

    static RoyaleCanvas Royale(float timeBeforeKilled)
    {
        var royaleObject = new GameObject("RoyaleCanvas");
        royaleObject.AddComponent<Animator>();
        At(royaleObject, "OutOfCircleGroup/OutOfCircle_Timer").AddComponent<Text>();
        At(royaleObject, "T42RoyaleInfoCanvasGroup/MatchProgressGroup/MatchProgress_Number").AddComponent<Text>();
        RoyaleCanvas royale = royaleObject.AddComponent<RoyaleCanvas>();
        royale.timeBeforeKilled = timeBeforeKilled;
        return royale;
    }

    [Fact]
    public void Royale_OutsideTheRingTheCountdownEndsInAFatalHit_BackInsideItStops()
    {
        PlayerTests.Scene.World();
        PlayerTests.Scene.Strings();
        MakeMatch(false);
        GameObject armature = PlayerTests.Scene.Player();
        // Two seconds allowed outside the ring.
        RoyaleCanvas royale = Royale(2f);
        Engine.Step();

        // Out for 1 second, then back inside for 2 more: the countdown must stop, so no death
        // screen appears.
        royale.setInZone(false);
        Engine.RunFor(1f);
        royale.setInZone(true);
        Engine.RunFor(2f);
        Assert.False(DeathScreenController.controller.isVisible);

        // Out again for 2.5 seconds, past the 2 allowed, must kill the player.
        royale.setInZone(false);
        Engine.RunFor(2.5f);
        // The player dies (the test's armature has no skeleton, so its ragdoll is not built).
        Assert.True(DeathScreenController.controller.isVisible);
    }

    [Fact]
    public void TeamDeathmatch_TheTeamsSpawn_ThePlayersTeamFightsBesideThePlayer()
    {
        GameObject player = ArenaScene();
        GameObject prefab = GuardPrefab();
        // Two teams of two; the player's team spawns at (−20, 0, 0), where the player is expected
        // to be placed.
        var ours = new DeathMatchTeam { teamSize = 2, faction = Faction.Punks, possibleWeapons = new[] { "pistol" }, spawnPoints = new[] { new GameObject("Ours").transform } };
        var theirs = new DeathMatchTeam { teamSize = 2, faction = Faction.Bikers, possibleWeapons = new[] { "pistol" }, spawnPoints = new[] { new GameObject("Theirs").transform } };
        ours.spawnPoints[0].position = new Vector3(-20, 0, 0);
        TeamDeathMatch arena = Arena<TeamDeathMatch>(a =>
        {
            a.playerTeam = ours;
            a.enemyTeams = new[] { theirs };
            a.aiPrefab = prefab;
        });

        arena.startMission();
        Engine.RunFor(1f);
        Assert.Equal(2, ours.agentsInTeam.Count);
        Assert.Equal(2, theirs.agentsInTeam.Count);
        Assert.Equal(new Vector3(-20, 0, 0), player.transform.position);
        Engine.RunFor(3.5f);
        // The player's team hunts the enemy team but never the player, while every enemy AI lists
        // the player as an enemy.
        Assert.All(ours.agentsInTeam, bg =>
        {
            Assert.True(bg.ballistics.isHunting);
            Assert.DoesNotContain(player, bg.ballistics.enemies);
            Assert.Contains(theirs.agentsInTeam[0].gameObject, bg.ballistics.enemies);
        });
        Assert.All(theirs.agentsInTeam, bg => Assert.Contains(player, bg.ballistics.enemies));
        NoExceptions();
    }
}
