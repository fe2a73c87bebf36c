/*
 * Checks open-world systems by building each from bare GameObjects: area and frustum culling,
 * traffic and the bus, secret doors and the pizza door, tourism spots, temple teleporters and the
 * music mixers. Each test calls the entry points that triggers, buttons, keys or screens would
 * call, then advances the engine clock. Objects are often kept inactive until their fields are
 * assigned. Controllers and the save manager are read through static instances, so each test
 * creates those it uses before stepping.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class WorldTests : EngineTest
{
    /// <summary>
    /// A culled area tagged CulledArea whose first child is its _Buildings object. Shown reads that
    /// child's active state as the area's visibility.
    /// </summary>
    static CulledArea Area(string name)
    {
        var area = Make<CulledArea>(name);
        area.gameObject.tag = "CulledArea";
        new GameObject(name + "_Buildings").transform.SetParent(area.transform);
        return area;
    }

    static bool Shown(CulledArea area) { return area.transform.GetChild(0).gameObject.activeSelf; }

    /// <summary>
    /// Recreates the save manager from its default bytes, as in ScreenTests.
    /// </summary>
    static void NewSave()
    {
        GameSaveManager.CreateInstance();
        GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
    }

    /// <summary>
    /// The controller stays inactive until its fields are set. Every public AudioSource field is
    /// filled with a new source on the same object, and it gets the soundscapes and two new mixers.
    /// </summary>
    static SoundLoopController Music(params CityZoneSoundScape[] scapes)
    {
        var go = new GameObject("Music");
        go.SetActive(false);
        var music = go.AddComponent<SoundLoopController>();
        // GetFields with no binding flags returns only public fields, so non-public AudioSource
        // fields are left unset.
        foreach (var field in typeof(SoundLoopController).GetFields())
            if (field.FieldType == typeof(AudioSource))
                field.SetValue(music, go.AddComponent<AudioSource>());
        music.cityZoneSoundScapes = scapes;
        music.mainMixer = new UnityEngine.Audio.AudioMixer();
        music.crowdMixer = new UnityEngine.Audio.AudioMixer();
        go.SetActive(true);
        return music;
    }

    // Entering a zone shows its areas and hides, in time, an area with no visible sphere;
    // an observer asking for all shown brings it back at once.
    [Fact]
    public void EnteringAZoneShowsItsAreasAndHidesTheOthers()
    {
        CulledArea street = Area("Street"), temple = Area("Temple");
        var culling = Make<AreaCullingController>();
        var zone = Make<AreaCullingZone>("StreetZone");
        zone.gameObject.AddComponent<BoxCollider>();
        zone.areasVisibleFromZone = new[] { street };
        Collider player = Player();
        Engine.Step();

        // Right after entering, the temple is still shown. Only after a second is it hidden, while
        // the street, seen from the zone, stays shown.
        zone.OnTriggerEnter(player);
        Assert.True(Shown(temple));
        Engine.RunFor(1f);
        Assert.True(Shown(street));
        Assert.False(Shown(temple));

        // Adding the zone as an observer needing all areas brings the temple back in the same
        // call, with no step. Removing it hides the temple again.
        culling.addObserverRequiringAllShown(zone);
        Assert.True(Shown(temple));
        culling.removeObserverRequiringAllShown(zone);
        Assert.False(Shown(temple));
    }

    // Vehicle lines are filled one a frame and run only while the player's zone sees them;
    // the bus opens its doors and closes them after its time.
    [Fact]
    public void TrafficFollowsThePlayersZoneAndTheBusClosesItsDoors()
    {
        var linePrefab = new GameObject("Line");
        linePrefab.AddComponent<Animation>();
        var traffic = Make<TrafficController>();
        var zone = Make<TrafficZone>();
        zone.gameObject.AddComponent<BoxCollider>();
        traffic.vehiclePrefabs = new[] { new GameObject("Car") };
        // One line holds at most two vehicles and is seen only from this zone. Its animation clip
        // lasts 10 seconds.
        traffic.vehicleLines = new[] { new VehicleLine { maxVehiclesInLine = 2, prefab = linePrefab,
            upperParent = new GameObject("Up").transform, lowerParent = new GameObject("Down").transform,
            clipToUse = new AnimationClip { name = "drive", length = 10f }, trafficZonesVisibleFrom = new[] { zone } } };
        // After one step the line has one vehicle. Two steps later it holds two, its maximum.
        Engine.Step();
        Assert.Single(traffic.vehicleLines[0].vehicles);
        Engine.Run(2);
        VehicleLine line = traffic.vehicleLines[0];
        Assert.Equal(2, line.vehicles.Count);
        // Before the player enters the zone, the line is off and its first vehicle is inactive.
        Assert.False(line.isEnabled || line.vehicles[0].activeSelf);

        zone.OnTriggerEnter(Player());
        Assert.True(line.isEnabled && line.vehicles[1].activeSelf && line.lineAnims[1].enabled);

        // The obstacle animator is a separate object, and the door animator is parented under the
        // bus. openDoors sets a flag on each.
        var obstacles = new GameObject("BusDoor_NavObstacles").AddComponent<Animator>();
        var bus = Make<BusController>();
        bus.gameObject.AddComponent<NetworkIdentity>();
        bus.gameObject.AddComponent<Animator>();
        var doors = new GameObject("BusDoors").AddComponent<Animator>();
        doors.transform.SetParent(bus.transform);
        // A server listens on port 7777 so the bus can be spawned as a networked object before its
        // doors open.
        NetworkServer.Listen(7777);
        NetworkServer.Spawn(bus.gameObject);
        bus.openDoors();
        Assert.True(obstacles.GetBool("busDoorsOpen") && doors.GetBool("actualBusDoorsOpen"));
        // By 5.2 s the obstacle flag is cleared and the close flag set. Two seconds later the bus
        // is leaving.
        Engine.RunFor(5.2f);
        Assert.False(obstacles.GetBool("busDoorsOpen"));
        Assert.True(doors.GetBool("actualBusDoorsClose"));
        Engine.RunFor(2f);
        Assert.True(bus.GetComponent<Animator>().GetBool("busLeaving"));
    }

    /// <summary>
    /// Each door has its own animator, the given id and switches, and saves its status.
    /// </summary>
    static SecretDoor Door(int id, params SecretDoorActivator[] switches)
    {
        var door = Make<Animator>("Door" + id).gameObject.AddComponent<SecretDoor>();
        door.doorId = id;
        door.shouldSaveStatus = true;
        door.switches.AddRange(switches);
        return door;
    }

    static SecretDoorButton Button(string name)
    {
        var button = new GameObject(name);
        button.AddComponent<Animator>();
        return button.AddComponent<SecretDoorButton>();
    }

    // Buttons pressed in the required order open a door, which the controller records and
    // the save keeps; a button out of order only fails; a save whose pizza door was opened shows it open.
    [Fact]
    public void ButtonsInOrderOpenTheDoorAndItIsRecorded()
    {
        NewSave();
        // The default save gets a story status with the pizza door opened before the story
        // controller exists. Two frames later the pizza door animator shows complete.
        GameSaveManager.Instance.SetStoryEventStatus(new StoryEventStatus { pizzaDoorHasBeenOpened = true });
        Make<StoryEventController>();
        var pizza = Make<Animator>("PizzaDoor").gameObject.AddComponent<PizzaDoorController>();
        Music();
        Make<GameProgressHandler>();
        var doors = Make<SecretDoorController>();
        Make<CollectibleRegistry>();
        SecretDoorButton first = Button("First"), second = Button("Second");
        // Door 4 needs First, then Second. Door 5 has no switches and only adds to the total,
        // giving 1/2 once door 4 opens.
        SecretDoor door = Door(4, first, second);
        door.sequenceLock = true;
        Door(5);
        Collider player = Player();
        Engine.Run(2);
        Assert.True(pizza.GetComponent<Animator>().GetBool("complete"));

        // Pressed out of order, Second does not stay activated and door 4's fail flag is set.
        second.SendMessage("OnTriggerEnter", player);
        Assert.False(second.activated);
        Assert.True(door.GetComponent<Animator>().GetBool("fail"));

        first.SendMessage("OnTriggerEnter", player);
        second.SendMessage("OnTriggerEnter", player);
        Assert.True(door.GetComponent<Animator>().GetBool("complete"));
        // The controller's list and the save both hold only door 4.
        Assert.Equal(new[] { 4 }, doors.openedDoorIds);
        Assert.Equal("1/2", doors.getSecretDoorsString());
        Assert.Equal(new[] { 4 }, GameSaveManager.Instance.GetSecretDoorsStatus().openedDoorIds);
    }

    // A tourism spot counts once, is saved, shows in the count and in the game's completion;
    // the last one awards Tourist.
    [Fact]
    public void EachTourismSpotCountsOnceAndAllAwardTheAchievement()
    {
        NewSave();
        Make<GameProgressHandler>();
        var tourism = Make<TokyoTourismController>();
        var temple = Make<TokyoTourismTrigger>();
        var tower = Make<TokyoTourismTrigger>();
        // The temple keeps the default trigger id, which the saved ids show as 0. The tower is id
        // 1.
        tower.triggerId = 1;
        Engine.Run(3);

        temple.wasClicked();
        // The second click on the temple does not count: the count stays 1/2 with one saved id,
        // and one of two spots gives 50 percent completion.
        temple.wasClicked();
        Assert.True(temple.hasBeenClicked);
        Assert.Equal("1/2", tourism.getTokyoTourismString());
        Assert.Equal(new[] { 0 }, GameSaveManager.Instance.GetTourismStatus().touredTriggerIds);
        Assert.Equal(50f, GameSaveManager.Instance.GetGameProgress().gameCompletionPercentage);
        Assert.False(Steamworks.SteamHost.IsAchieved("Tourist"));

        // The second spot completes the set and awards Tourist.
        tower.wasClicked();
        Assert.True(Steamworks.SteamHost.IsAchieved("Tourist"));
    }

    // The player stepping on a temple teleporter lands on another of its group, which
    // will not send him straight back until he steps off it.
    [Fact]
    public void TempleTeleporterSendsToAnotherOfItsGroup()
    {
        PlayerTests.Scene.World();
        GameObject player = PlayerTests.Scene.Player();
        var group = new GameObject("Temple");
        group.SetActive(false);
        // Three pads 10 units apart on x, each a tagged, networked trigger. Only pad 0 has an
        // explicit destination, pad 1.
        var pads = new TempleTeleporterTrigger[3];
        for (int i = 0; i < pads.Length; i++)
        {
            var pad = new GameObject("Pad" + i);
            pad.tag = "Teleporter";
            pad.transform.SetParent(group.transform);
            pad.transform.position = new Vector3(10f * i, 0f, 0f);
            pad.AddComponent<BoxCollider>();
            pad.AddComponent<NetworkIdentity>();
            pads[i] = pad.AddComponent<TempleTeleporterTrigger>();
        }
        pads[0].destinationGameObject = pads[1].gameObject;
        // The group component is added while its object is inactive and all three pads are already
        // its children.
        group.AddComponent<TempleTeleporterGroup>();
        group.SetActive(true);
        foreach (var pad in pads)
            NetworkServer.Spawn(pad.gameObject);
        Engine.Step();

        // Ten trials from pad 0. Each must land on another pad of the group, and that pad refuses
        // to teleport until the player leaves it.
        for (int i = 0; i < 10; i++)
        {
            player.transform.position = pads[0].transform.position;
            player.SendMessage("OnTriggerEnter", pads[0].GetComponent<Collider>());
            TeleporterDetails arrival = System.Array.Find(pads, pad => pad.transform.position == player.transform.position);
            Assert.True(arrival != null && arrival != pads[0]);
            Assert.False(arrival.canTeleport);
            arrival.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
            Assert.True(arrival.canTeleport);
        }

        // A group of one keeps the pad's own destination.
        var lone = new GameObject("LoneTemple");
        lone.SetActive(false);
        // Pad 2 moves to a group of its own with destination pad 1.
        pads[2].transform.SetParent(lone.transform);
        pads[2].destinationGameObject = pads[1].gameObject;
        lone.AddComponent<TempleTeleporterGroup>();
        lone.SetActive(true);
        Engine.Step();
        player.transform.position = pads[2].transform.position;
        // Stepping on the pad runs on a task that must finish within five seconds. If it never
        // finishes, the wait's assertion fails instead of blocking the test run.
        var stepOn = System.Threading.Tasks.Task.Run(() => player.SendMessage("OnTriggerEnter", pads[2].GetComponent<Collider>()));
        Assert.True(stepOn.Wait(5000));
        Assert.Equal(pads[1].transform.position, player.transform.position);
    }

    static CityZoneSoundScape Scape(CityZone zone)
    {
        // Each clip is named after its zone and role, such as marketAmbient, so the asserts can
        // tell which loop is playing.
        return new CityZoneSoundScape { zone = zone, ambientLoop = new AudioClip { name = zone + "Ambient" },
            actionLoop = new AudioClip { name = zone + "Action" }, actionLoopTransitionIn = new AudioClip { name = zone + "In" },
            actionLoopTransitionOut = new AudioClip { name = zone + "Out" } };
    }

    // The zone's ambient loop plays and follows the player into a new zone, aggro brings
    // the zone's action loop, the crowd gets louder with the civilians on screen; the escape menu
    // fades the music out and the map the crowd, and each comes back when its screen closes; the
    // tutorial applies the stored audio settings and saves a change.
    [Fact]
    public void MusicFollowsZoneAndActionAndTheCrowd()
    {
        var music = Music(Scape(CityZone.apartment), Scape(CityZone.market));

        // Playback starts with the first soundscape's ambient loop, apartment.
        music.startAmbient();
        Assert.Equal("apartmentAmbient", music.mainLoopPlayer.clip.name);
        var market = Make<AreaCullingZone>("Market");
        market.cityZone = CityZone.market;
        // Within six seconds of entering the market zone, the ambient loop switches to the
        // market's.
        market.SendMessage("OnTriggerEnter", Player());
        Engine.RunFor(6f);
        Assert.Equal("marketAmbient", music.mainLoopPlayer.clip.name);
        music.transitionToState(LoopState.action);
        Engine.RunFor(1f);
        Assert.Equal("marketAction", music.mainLoopPlayer.clip.name);

        float volume;
        // With 30 civilians on screen, the crowd volume is -48.
        music.setCivilianScreenCount(30);
        music.crowdMixer.GetFloat("CrowdVolume", out volume);
        Assert.Equal(-48f, volume);

        Make<GameControls>();
        Make<GameShortcuts>();
        // Holding Escape for 1.1 s takes the music channel to -80. Release, press and release then
        // close the menu before the map opens.
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFor(1.1f);
        music.mainMixer.GetFloat("EscapeMenuChannelMusic", out volume);
        Assert.Equal(-80f, volume);
        Input.SetKey(KeyCode.Escape, false);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        // With the map open, the music channel is back at 0 and the crowd channel at -80. Closing
        // the map returns the crowd to 0.
        Make<MapCameraController>().toggleMapScreen();
        Engine.RunFor(1.1f);
        music.mainMixer.GetFloat("EscapeMenuChannelMusic", out volume);
        Assert.Equal(0f, volume);
        music.crowdMixer.GetFloat("EscapeMenuChannelCrowd", out volume);
        Assert.Equal(-80f, volume);
        MapCameraController.controller.toggleMapScreen();
        Engine.RunFor(1.1f);
        music.crowdMixer.GetFloat("EscapeMenuChannelCrowd", out volume);
        Assert.Equal(0f, volume);

        // The stored music volume of -10 reaches the tutorial mixer and slider on start. Setting
        // -39.5 afterwards stores -80.
        PlayerPrefs.SetFloat("MusicVolume", -10f);
        var tutorialObj = new GameObject("Tutorial");
        tutorialObj.SetActive(false);
        var tutorial = tutorialObj.AddComponent<TutorialAudioController>();
        tutorial.tutorialMixer = new UnityEngine.Audio.AudioMixer();
        tutorial.musicSlider = new GameObject("Music").AddComponent<UnityEngine.UI.Slider>();
        tutorial.musicSlider.minValue = -80f;
        tutorial.sfxSlider = new GameObject("Sfx").AddComponent<UnityEngine.UI.Slider>();
        tutorial.audioMutedButton = new GameObject("Mute").AddComponent<UnityEngine.UI.Toggle>();
        tutorialObj.SetActive(true);
        Engine.Step();
        tutorial.tutorialMixer.GetFloat("MusicVolume", out volume);
        Assert.Equal(-10f, volume);
        Assert.Equal(-10f, tutorial.musicSlider.value);
        tutorial.SetTutorialMusicVolume(-39.5f);
        Assert.Equal(-80f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    // Frustum culling: an animator tagged for culling and an activity area run only while
    // their spheres are in the main camera's view.
    [Fact]
    public void FrustumCullingSwitchesAnimatorsAndActivityAreas()
    {
        var camera = Make<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        var statue = Make<Animator>("Statue");
        // A camera looks along +z by default, so the statue at z 10 and the bench at z 12 start in
        // view. Turning the camera 180 degrees about y puts both behind it.
        statue.transform.position = new Vector3(0f, 0f, 10f);
        statue.gameObject.tag = "AnimCustomCull";
        statue.gameObject.AddComponent<AnimatorToCull>();
        var bench = new GameObject("Bench");
        bench.SetActive(false);
        bench.tag = "ActivityArea";
        bench.transform.position = new Vector3(0f, 0f, 12f);
        var area = bench.AddComponent<ActivityArea>();
        area.activities = new[] { new CivilianActivity { activityLocationObject = bench, control = new AnimatorCustomControlObject() } };
        bench.SetActive(true);
        Make<AnimatorFrustumCulling>();
        Make<ActivityAreaFrustumCuller>();
        // After four frames the animator is enabled and the activity area keeps invoking its agent
        // search.
        Engine.Run(4);
        Assert.True(statue.enabled);
        Assert.True(area.IsInvoking("searchForAgentNearbyToUseActivity"));

        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Engine.Step();
        Assert.False(statue.enabled);
        Assert.False(area.IsInvoking("searchForAgentNearbyToUseActivity"));
        camera.transform.rotation = Quaternion.identity;
        Engine.Step();
        Assert.True(statue.enabled);
        // The whole run must leave the log empty.
        Assert.Empty(log);
    }

    // Buttons of a door without order open it once all are hit; a wrong button
    // of a resetting sequence resets it; a door saved as open opens at load; the last door opened
    // plays the pizza door cutscene and awards the achievement.
    [Fact]
    public void SecretDoorCountsResetsLoadsAndOpensThePizzaDoor()
    {
        PlayerTests.Scene.World();
        PlayerTests.Scene.Player();
        Make<GameProgressHandler>();
        Make<CanvasGroup>("ScreenBlock").gameObject.AddComponent<ScreenBlock>();
        Make<PlayerRotation>();
        var pizza = Make<Animator>("PizzaDoor").gameObject.AddComponent<PizzaDoorController>();
        Music();
        // Door 9 is saved as opened before the controller is created. It loads open and leads the
        // opened list.
        var saved = new SecretDoorOpenStatus { openedDoorIds = new[] { 9 } };
        GameSaveManager.Instance.SetSecretDoorsStatus(saved);
        var doors = Make<SecretDoorController>();
        SecretDoorButton left = Button("Left"), right = Button("Right"), first = Button("First"), second = Button("Second");
        // Door 1 opens once both of its switches are hit, in either order.
        SecretDoor anyOrder = Door(1, right, left);
        SecretDoor sequence = Door(2, first, second);
        sequence.sequenceLock = true;
        sequence.resetOnWrongSequence = true;
        SecretDoor loaded = Door(9);
        Engine.Run(3);
        Assert.True(loaded.GetComponent<Animator>().GetBool("complete"));

        left.activateSwitch();
        Assert.False(anyOrder.GetComponent<Animator>().GetBool("complete"));
        right.activateSwitch();
        Assert.True(anyOrder.GetComponent<Animator>().GetBool("complete"));

        // First is activated, reset, then activated again, and it ends not activated.
        first.activateSwitch();
        first.resetIfNecessary();
        first.activateSwitch();
        Assert.False(first.activated);
        // Only doors 9 and 1 are open so far, in load-then-open order, and MountSillyad is not yet
        // awarded.
        Assert.Equal(new[] { 9, 1 }, doors.openedDoorIds);
        Assert.False(Steamworks.SteamHost.IsAchieved("MountSillyad"));

        // Second pressed before First is not kept activated. The right order then opens door 2,
        // awarding MountSillyad and freezing the player. Eight seconds later the pizza door is
        // complete and the player is free.
        second.activateSwitch();
        Assert.False(second.activated);
        first.activateSwitch();
        second.activateSwitch();
        Assert.True(Steamworks.SteamHost.IsAchieved("MountSillyad"));
        Assert.True(PlayerMovement.current.frozenInAnim);
        Engine.RunFor(8f);
        Assert.True(pizza.GetComponent<Animator>().GetBool("complete"));
        Assert.False(PlayerMovement.current.frozenInAnim);
        Assert.DoesNotContain(log, line => line.Contains("Exception"));
    }
}
