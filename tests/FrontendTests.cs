/*
 * Drives the main menu, the audio settings, the progress screen, tips, speech bubbles and the
 * cheat menu through the test engine that EngineTest resets before each test. Each test builds by
 * hand only the objects and child paths its component looks up, with the Child, Make and Player
 * helpers. It then advances time with Engine.Step, Run or RunFor and checks animator parameters,
 * label texts, mixer values and game state. NewSave gives the save manager default data before
 * anything reads it. Presence scrapes the platform layer's presence requests out of the captured
 * log.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FrontendTests : EngineTest
{
    /// <summary>
    /// The save manager must exist before Instance is used, and loading the default bytes gives the
    /// save-slot, status-tracker and audio-settings reads real data.
    /// </summary>
    static void NewSave()
    {
        GameSaveManager.CreateInstance();
        GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
    }


    /// <summary>The main menu scene (the menu's objects and the network manager), then the platform layer's
    /// parts that it calls, which live on in their own scenes.</summary>
    MainMenu MenuScene()
    {
        // NetworkDiscovery goes on the same object as the custom network manager, which the first
        // test reaches through NetworkManager_Custom.netManager.
        var network = new GameObject("NetworkManager", typeof(NetworkDiscovery)).AddComponent<NetworkManager_Custom>();
        network.playerPrefab = new GameObject("PlayerPrefab", typeof(NetworkIdentity));
        // Kept across scene loads, because the first test ends with Main_StartingArea as the
        // active scene.
        Object.DontDestroyOnLoad(network.playerPrefab);
        // Child<Transform> only makes the named path; the Transform it returns already exists, so
        // no component is added.
        Child<Transform>(new GameObject("Join_CanvasGroup").transform, "Scroll_Panel/ScrollArea/Content");
        Child<Text>(new GameObject("Canvas_Start").transform, "Text_Version");
        new GameObject("LoadingScreen", typeof(Animator)).AddComponent<MainMenuLoadingScreen>().loadInText = Make<Text>();
        var menu = Make<MainMenu>();
        // The menu reads mainCanvasAnimator from this Animator. The second test runs no frame, so
        // it has to set that field by hand.
        menu.mainCanvas = new GameObject("MainCanvas", typeof(Animator));
        var saves = Make<SaveGameCanvas>();
        saves.mainMenu = menu;
        // One completion label per save slot; the first test expects index 0 to read "0%" from the
        // default save.
        saves.slotCompletionTexts = new[] { Make<Text>(), Make<Text>(), Make<Text>() };
        Make<EventSystem>();
        // These platform-layer parts are kept over scene loads, as they would be in their own
        // scenes.
        foreach (Component part in new Component[] { Make<PLManager>(), Make<PL_OnlineManager>(), Make<PLUI_ButtonHelpBar>(), Make<VELVELOR_GameSpecific>() })
            Object.DontDestroyOnLoad(part.gameObject);
        // The save is loaded after every object exists but before any frame runs them.
        NewSave();
        return menu;
    }

    /// <summary>The presence last requested, as the platform layer logs it.</summary>
    string Presence()
    {
        // Must match the logged line exactly. "Presence requested for the active user:
        // VELVELOR_PRES_MENU" gives "VELVELOR_PRES_MENU".
        const string prefix = "Presence requested for the active user: ";
        // FindLast, so the latest request wins; this returns null if no presence was ever logged.
        string last = log.FindLast(line => line.StartsWith(prefix));
        return last == null ? null : last.Substring(prefix.Length);
    }

    // Start-up, multiplayer, exit, and single player through a save slot into the hosted starting area.
    [Fact]
    public void MainMenuStartsUpAndEachButtonLeadsOn()
    {
        MainMenu menu = MenuScene();
        GameSaveManager.Instance.SetCurrentSaveSlot(1);
        // "\\n" stores a backslash and an n; the loading screen is expected to show them as a real
        // line break.
        GameSaveManager.Instance.GetStatusTracker().currentStoryBlurb = "Day one\\nTokyo";
        // Two updates run the start-up that sets the tunnel endpoint, the menu presence and the
        // help-bar buttons checked next.
        Engine.Run(2);
        Assert.NotNull(NetworkManager_Custom.netManager.secureTunnelEndpoint);
        Assert.Equal("VELVELOR_PRES_MENU", Presence());
        Assert.True(PLManager.Get().UIButtonHelpBar.RequestersButtonsAreCurrentlyVisible(menu));

        menu.multiplayerButtonPressed();
        Assert.True(menu.mainCanvasAnimator.GetBool("multiplayerSelected"));
        Assert.Equal("VELVELOR_PRES_MENU_MP", Presence());
        // The test engine only records the quit in Application.hasQuit, so the same menu can still
        // be pressed afterwards.
        menu.exitGameButtonPressed();
        Assert.True(Application.hasQuit);

        menu.singlePlayerButtonPressed();
        Assert.True(menu.mainCanvasAnimator.GetBool("showSaveSlots"));
        Assert.Equal("0%", SaveGameCanvas.shared.slotCompletionTexts[0].text);
        // Slot 1 matches the slot set as current at the start, whose blurb the loading screen
        // shows.
        SaveGameCanvas.shared.slotPressed(1);
        MainMenuLoadingScreen loading = MainMenuLoadingScreen.shared;
        Assert.Equal(GameType.singlePlayer, ApplicationModel.gameType);
        Assert.Equal("Day one\nTokyo", loading.loadInText.text);
        Assert.True(loading.anim.GetBool("fadeToBlack"));
        Assert.Equal("VELVELOR_PRES_SP_CITY", Presence());
        Assert.True(PLManager.Get().IsLoading());

        // Ending the fade starts hosting after a delay. The server is still off after 0.9 s and on
        // after 1.1 s, so the delay lies between the two.
        loading.finishedFade();
        Engine.RunFor(0.9f);
        Assert.False(NetworkServer.active);
        Engine.RunFor(0.2f);
        Assert.True(NetworkServer.active);
        // Two more updates let the starting-area scene load and become active.
        Engine.Run(2);
        Assert.Equal("Main_StartingArea", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SinglePlayerWaitsForTheLoopbackEndPoint()
    {
        MainMenu menu = MenuScene();
        // No frame runs in this test, so the animator the menu needs is assigned by hand.
        menu.mainCanvasAnimator = menu.mainCanvas.GetComponent<Animator>();
        ApplicationModel.gameType = GameType.client;

        // The start-up that sets the tunnel endpoint in the first test has not run here. The game
        // type must stay client and the fade must not start.
        menu.startSinglePlayer();

        Assert.Equal(GameType.client, ApplicationModel.gameType);
        Assert.False(MainMenuLoadingScreen.shared.anim.GetBool("fadeToBlack"));
    }

    MenuAudioController AudioMenu()
    {
        NewSave();
        var audio = Make<MenuAudioController>();
        // The test engine lets mixers be built directly; their parameters are read back with
        // GetFloat.
        audio.mainMixer = new AudioMixer();
        audio.crowdMixer = new AudioMixer();
        Slider[] sliders = { audio.musicSlider = Make<Slider>(), audio.sfxSlider = Make<Slider>(), audio.crowdSlider = Make<Slider>(), audio.masterSlider = Make<Slider>() };
        foreach (Slider slider in sliders)
        {
            // Sliders span -80 to 0, the same range as the mixer levels checked below.
            slider.minValue = -80;
            slider.maxValue = 0;
        }
        // The listeners are wired by hand, as a scene would wire them, so setting a slider's value
        // calls the controller's setter.
        audio.musicSlider.onValueChanged.AddListener(audio.SetMenuMusicVolume);
        audio.sfxSlider.onValueChanged.AddListener(audio.SetMenuSFXVolume);
        audio.crowdSlider.onValueChanged.AddListener(audio.SetCrowdVolume);
        audio.masterSlider.onValueChanged.AddListener(audio.SetMasterVolume);
        audio.audioMutedButton = Make<Toggle>();
        audio.audioMutedButton.onValueChanged.AddListener(audio.MuteMaster);
        return audio;
    }

    /// <summary>
    /// Fails the test if the mixer lacks the parameter, instead of returning a default.
    /// </summary>
    static float Mixer(AudioMixer mixer, string name)
    {
        float value;
        Assert.True(mixer.GetFloat(name, out value));
        return value;
    }

    // The sliders set the mixers and ApplicationModel; a changed setting is saved.
    [Fact]
    public void AudioSlidersSetTheMixersAndChangedValuesAreSaved()
    {
        MenuAudioController audio = AudioMenu();
        // One step lets the controller read the saved settings, so nothing counts as changed yet.
        Engine.Step();
        Assert.False(audio.checkIfChangedAndSave());

        audio.musicSlider.value = -20;
        audio.crowdSlider.value = -10;
        Assert.Equal(-20f, Mixer(audio.mainMixer, "MusicVolume"));
        Assert.Equal(-10f, Mixer(audio.crowdMixer, "MenuSetVolume"));
        Assert.Equal(-20f, ApplicationModel.musicVolume);

        // Returns true and saves; the next call returns false because the saved values now equal
        // the sliders.
        Assert.True(audio.checkIfChangedAndSave());
        GameAudioSettings saved = GameSaveManager.Instance.GetGameAudioSettings();
        Assert.Equal(-20f, saved.musicVolume);
        Assert.Equal(-10f, saved.crowdVolume);
        Assert.False(audio.checkIfChangedAndSave());
    }

    [Fact]
    public void VeryLowVolumesMuteWhileTheSliderKeepsItsValue()
    {
        MenuAudioController audio = AudioMenu();
        Engine.Step();

        // -40 is sent to the mixer and to ApplicationModel as -80 (muted), but the save keeps the
        // slider's -40.
        audio.sfxSlider.value = -40;
        Assert.Equal(-80f, Mixer(audio.mainMixer, "SFXVolume"));
        Assert.Equal(-80f, ApplicationModel.sfxVolume);
        audio.checkIfChangedAndSave();
        Assert.Equal(-40f, GameSaveManager.Instance.GetGameAudioSettings().SFXVolume);

        // Muted, the master slider only stores its level; unmuting puts it in the mixer.
        audio.audioMutedButton.isOn = true;
        audio.masterSlider.value = -10;
        Assert.Equal(-80f, Mixer(audio.mainMixer, "MasterVolume"));
        audio.audioMutedButton.isOn = false;
        Assert.Equal(-10f, Mixer(audio.mainMixer, "MasterVolume"));
    }

    static Text Label(Transform menu, string path) { return Child<Text>(menu, path); }

    /// <summary>The progress screen's count labels, in the order that AchievementsMenu finds them.</summary>
    static readonly string[] k_counts = { "Missions/MainMissions/Text_Number_MainMissions", "Missions/SideMissions/Text_Number_Sidemissions",
        "Missions/Guardposts/Text_Number_Guardposts", "Roninja/Text_Number_Ninja", "Roninja/Text_Number_Ronin", "Roninja/Text_Number_Roninja",
        "Collectables/Cats/Text_Number_Cats", "Collectables/Coats/Text_Number_Coats", "Collectables/GunSkins/Text_Number_GunSkins",
        "Collectables/Weapons/Text_Number_Weapons", "Collectables/Cashdrops/Text_Number_Cashdrops", "Collectables/Portals/Text_Number_Portals",
        "Collectables/WheresThat/Text_Number_WheresThat" };

    // The progress screen fills its counts and its mission and tourism lists.
    [Fact]
    public void ProgressScreenFillsTheCountsAndTheLists()
    {
        NewSave();
        // Single player is required; the next test shows that any other game type turns the screen
        // off.
        ApplicationModel.gameType = GameType.singlePlayer;
        var manager = Make<MissionManager>();
        MissionDetails story = Make<MissionDetails>(), ninjaSide = Make<MissionDetails>(), plainSide = Make<MissionDetails>();
        // The story mission can earn both ninja and ronin, the second mission only ninja, and the
        // third neither.
        story.isStory = true;
        story.missionId = 1;
        story.canGetNinja = story.canGetRonin = true;
        ninjaSide.missionId = 2;
        ninjaSide.canGetNinja = true;
        plainSide.missionId = 3;
        manager.availableMissionDetails = new[] { story, ninjaSide, plainSide };
        manager.listOfCompletedDetails.Add(story);
        // Id 1 is the story mission, so its ninja result counts as done.
        manager.listOfNinjadIds.Add(1);
        var tourism = Make<TokyoTourismController>();
        // Two tourism triggers, one clicked. Running two updates lets the controller and the
        // triggers start before id 0 is marked toured.
        Make<TokyoTourismTrigger>().hasBeenClicked = true;
        Make<TokyoTourismTrigger>();
        Engine.Run(2);
        tourism.touredTriggerIds.Add(0);

        var screen = new GameObject("ProgressScreen").transform;
        // The two scroll areas; rows go into their LayoutGroup children, and buttons must forward
        // to these ScrollRects.
        var lists = new[] { Child<ScrollRect>(screen, "RoninjaMissionsGroup/ListHolder/ScrollArea"), Child<ScrollRect>(screen, "Where'sThatGroup/ListHolder/ScrollArea") };
        Transform missionList = Child<Transform>(lists[0].transform, "LayoutGroup"), tourismList = Child<Transform>(lists[1].transform, "LayoutGroup");
        var menuObject = new GameObject("AchievementsMenu");
        menuObject.transform.SetParent(screen);
        foreach (string path in k_counts) Label(menuObject.transform, path);
        // Row prefabs carry the child paths the menu fills: name label, three result images,
        // details animator and list button.
        var row = new GameObject("RoninjaRow");
        Child<Animator>(row.transform, "RoninjaDetails");
        Label(row.transform, "RoninjaDetails/TextMissionName");
        foreach (string image in new[] { "Image_Roninja", "Image_Ronin", "Image_Ninja" }) Child<Image>(row.transform, "RoninjaDetails/" + image);
        Child<ButtonPassEventToScrollRect>(row.transform, "MissionListButton");
        var tourismRow = new GameObject("TourismRow");
        Child<Animator>(tourismRow.transform, "WheresThatDetails");
        Label(tourismRow.transform, "WheresThatDetails/TextWheresThatName");
        Child<ButtonPassEventToScrollRect>(tourismRow.transform, "MissionListButton");

        var menu = menuObject.AddComponent<AchievementsMenu>();
        menu.roninjaListItemPrefab = row;
        menu.tourismListItemPrefab = tourismRow;
        // Twelve updates give the menu time to fill its counts and instantiate its rows.
        Engine.Run(12);

        // Main missions read "1/1" (one story mission, completed). Side missions read "0/2" (two
        // non-story missions, none completed).
        Assert.Equal("1/1", Label(menuObject.transform, k_counts[0]).text);
        Assert.Equal("0/2", Label(menuObject.transform, k_counts[1]).text);
        // Ninja reads "1/2": two missions can earn ninja, and only id 1 has. Roninja reads "0/1":
        // only the story mission can earn both, and its ronin result is not done.
        Assert.Equal("1/2", Label(menuObject.transform, k_counts[3]).text);
        Assert.Equal("0/1", Label(menuObject.transform, k_counts[5]).text);
        // Where's-that reads "1/2": two triggers, one toured.
        Assert.Equal("1/2", Label(menuObject.transform, k_counts[12]).text);
        // Three missions give two rows; the mission that can earn neither result gets none.
        Assert.Equal(2, missionList.childCount);
        Transform sideRow = missionList.GetChild(1);
        // Row 1 is the ninja-only mission, so its ronin image is hidden.
        Assert.False(sideRow.FindChild("RoninjaDetails/Image_Ronin").gameObject.activeSelf);
        Assert.True(missionList.GetChild(0).FindChild("RoninjaDetails").GetComponent<Animator>().GetBool("ninjaDone"));
        // Each row's button forwards scroll events to the missions list's ScrollRect.
        Assert.Same(lists[0], sideRow.FindChild("MissionListButton").GetComponent<ButtonPassEventToScrollRect>().mainScroll);
        Assert.Equal(2, tourismList.childCount);
        Assert.True(tourismList.GetChild(0).FindChild("WheresThatDetails").GetComponent<Animator>().GetBool("done"));
    }

    [Fact]
    public void ProgressScreenStaysOffOutsideSinglePlayer()
    {
        ApplicationModel.gameType = GameType.server;
        var screen = new GameObject("ProgressScreen").transform;
        Child<Transform>(screen, "RoninjaMissionsGroup/ListHolder/ScrollArea/LayoutGroup");
        Child<Transform>(screen, "Where'sThatGroup/ListHolder/ScrollArea/LayoutGroup");
        var menuObject = new GameObject("AchievementsMenu");
        menuObject.transform.SetParent(screen);
        foreach (string path in k_counts) Label(menuObject.transform, path);

        menuObject.AddComponent<AchievementsMenu>();

        // No frame runs, so adding the component alone is expected to deactivate the menu when the
        // game type is server.
        Assert.False(menuObject.activeSelf);
    }

    // A tip shows for its trigger and hides only for its own id; the mission-accepted screen continues on a press.
    [Fact]
    public void TipsShowForTheirTriggerAndTheAcceptedScreenContinues()
    {
        Make<GameControls>();
        // The player collider is what the tip zones receive on enter and exit.
        Collider player = Player();
        var tipsObject = Child<Animator>(new GameObject("TipsWrapper").transform, "TipsCanvas").gameObject;
        TipsCanvas tips = tipsObject.AddComponent<TipsCanvas>();
        Make<TipsController>();
        TipTrigger first = new GameObject("TipZone1", typeof(BoxCollider)).AddComponent<TipTrigger>();
        TipTrigger second = new GameObject("TipZone2", typeof(BoxCollider)).AddComponent<TipTrigger>();
        first.tipToShow = 1;
        second.tipToShow = 2;
        first.transform.position = new Vector3(50, 0, 0);
        second.transform.position = new Vector3(80, 0, 0);

        // Entering the second zone while the first tip shows, then leaving the first, keeps the
        // second tip (id 2) showing. Leaving the second zone hides it.
        first.OnTriggerEnter(player);
        Assert.True(tips.anim.GetBool("showing"));
        second.OnTriggerEnter(player);
        first.OnTriggerExit(player);
        Assert.True(tips.anim.GetBool("showing"));
        Assert.Equal(2f, tips.anim.GetFloat("tipID"));
        second.OnTriggerExit(player);
        Assert.False(tips.anim.GetBool("showing"));

        var wrapper = Make<ChildCanvasEnabler>("MissionAcceptedWrapper");
        var screenObject = new GameObject("MissionAcceptedScreen", typeof(Animator));
        screenObject.transform.SetParent(wrapper.transform);
        wrapper.childTransform = screenObject.transform;
        var accepted = screenObject.AddComponent<MissionAcceptedScreen>();
        // The enabler shows its child one step after being asked.
        wrapper.setShouldShow(true);
        Engine.Step();
        accepted.continuePressed();
        Assert.True(accepted.GetComponent<Animator>().GetBool("close"));
        // disableMe takes effect on the next step, not at once.
        accepted.disableMe();
        Engine.Step();
        Assert.False(screenObject.activeSelf);
    }

    [Fact]
    public void SpeechBubbleFollowsItsSpeakerAndGoesAfterItsTime()
    {
        // Tagged as main camera, so the bubble can place its speaker on screen.
        new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
        var bubble = new GameObject("BlueBubble", typeof(RectTransform), typeof(Animator));
        Child<Text>(bubble.transform, "BubbleWrapper/Bubble_CharName");
        Child<Text>(bubble.transform, "BubbleWrapper/Bubble_Text");
        bubble.AddComponent<DialoguePopup>();
        var canvasObject = new GameObject("PopupCanvas", typeof(RectTransform));
        canvasObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        var canvas = canvasObject.AddComponent<PopupDialogCanvas>();
        canvas.blueSpeechBubble = bubble;
        var speaker = new GameObject("Speaker").transform;
        // The speaker plus the upward offset gives (0, 0, 10), straight ahead of the camera, so
        // the bubble is expected at the canvas centre, anchored at zero.
        speaker.position = new Vector3(0, -1, 10);

        // The bubble stays up for 2 seconds.
        canvas.showBubbleForText("Kenji", "Over here!", true, 2f, speaker, Vector3.up);
        Engine.Step();
        DialoguePopup shown = canvasObject.GetComponentInChildren<DialoguePopup>();
        Assert.Equal("Kenji", shown.dialogTitle.text);
        Assert.Equal("Over here!", shown.dialogText.text);
        Assert.True(shown.anim.GetBool("show"));
        Assert.Equal(Vector2.zero, shown.thisRect.anchoredPosition);

        // Moving the speaker 3 units right moves the bubble right of centre.
        speaker.position = new Vector3(3, -1, 10);
        Engine.Step();
        Assert.True(shown.thisRect.anchoredPosition.x > 0);

        // After 2.1 s the bubble hides; 2.1 s later it is destroyed, which the == null check
        // detects.
        Engine.RunFor(2.1f);
        Assert.False(shown.anim.GetBool("show"));
        Engine.RunFor(2.1f);
        Assert.True(shown == null);
    }

    // The cheat menu shows and hides through its canvas enabler; the chosen cheat runs once it is closed.
    [Fact]
    public void CheatMenuRunsTheChosenCheatOnceClosed()
    {
        Make<CheatCodes>();
        var details = Make<MissionDetails>();
        details.primaryObjectives = new[] { new MissionObjective { objectiveId = 1, objectiveState = ObjectiveState.inProgress },
            new MissionObjective { objectiveId = 2, objectiveState = ObjectiveState.notStarted } };
        details.optionalObjectives = new MissionObjective[0];
        var mission = Make<MissionActions>("M_Test");
        mission.mission = details;
        // The cheat acts on the active mission object's objectives: the first in progress, the
        // second not started.
        MissionManager.activeMissionObject = mission.gameObject;
        var wrapper = Make<ChildCanvasEnabler>("CheatMenuWrapper");
        var canvasObject = new GameObject("CheatMenuCanvas");
        canvasObject.transform.SetParent(wrapper.transform);
        wrapper.childTransform = canvasObject.transform;
        canvasObject.AddComponent<CheatMenuCanvas>();
        // One step hides the canvas through its enabler.
        Engine.Step();
        Assert.False(canvasObject.activeSelf);

        CheatMenuCanvas.shared.setShowing();
        Engine.Step();
        Assert.True(CheatMenuCanvas.shared.isShowing);

        // The objective is not completed at once. After one step the menu is hidden, the first
        // objective is complete and the second is in progress.
        CheatMenuCanvas.shared.CompleteObjectiveAfterHiding();
        Assert.Equal(ObjectiveState.inProgress, details.primaryObjectives[0].objectiveState);
        Engine.Step();
        Assert.False(CheatMenuCanvas.shared.isShowing);
        Assert.Equal(ObjectiveState.complete, details.primaryObjectives[0].objectiveState);
        Assert.Equal(ObjectiveState.inProgress, details.primaryObjectives[1].objectiveState);
    }
}
