/*
 * Drives the conversation, terminal, map and NuBaba screens through whole flows. Static builders
 * assemble each canvas as a tree of named children, and the string table, save data and speaker
 * registry are created first. Each test then calls the screen's entry method and fires the
 * animation callbacks by hand, in the order an animator would. It steps or runs the engine clock
 * between calls and asserts on texts, flags and the static isShowing state. Every builder adds the
 * screen component only after the children it is built with exist, then ends with one Engine.Step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : EngineTest
{
    /// <summary>
    /// Every test in this class calls this first. It creates the update, localisation,
    /// game-specific and string components in this order, loads a default save, adds the controls,
    /// then runs one frame before any screen is built.
    /// </summary>
    internal static void StringTable()
    {
        Make<PL_UpdateFirst>();
        Make<PLManager>();
        Make<PL_LocalisationManager>();
        Make<VELVELOR_GameSpecific>();
        Make<LocalizableStrings>();
        NewSave();
        Make<GameControls>();
        Engine.Step();
    }

    /// <summary>
    /// The save manager is rebuilt from its own default bytes, so the save state a test starts from
    /// is the default one.
    /// </summary>
    internal static void NewSave()
    {
        GameSaveManager.CreateInstance();
        GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
    }

    /// <summary>The wire chat panel as the scene holds it, inside its wrapper, with its sounds.</summary>
    internal static WireChatCanvas WireChat()
    {
        // The three chat sounds hang under their own Pivot root, apart from the canvas tree.
        Transform pivot = new GameObject("Pivot").transform;
        foreach (string clip in new[] { "StartSource", "nextClick", "skipClick" })
        {
            Child<AudioSource>(pivot, "MenuSoundEffects/WireChatSounds/" + clip);
        }
        // The returned object is the inner canvas, and its parent is the wrapper. Map reads the
        // ChildCanvasEnabler from canvas.transform.parent, relying on that layout.
        GameObject canvas = WrappedCanvas("WireChatWrapper", "WireChatCanvas");
        canvas.AddComponent<Animator>();
        // The mask path is created before its Bubble1 child path, and both get a CanvasGroup.
        foreach (string part in new[] { "WireChatMask", "WireChatMask/Bubble1" })
        {
            Child<RectTransform>(canvas.transform, part).gameObject.AddComponent<CanvasGroup>();
        }
        // SpeakerOne is the stage that the entering speaker's prefab goes under. The first
        // wire-chat test expects exactly one child there after the entry event.
        Child<Transform>(canvas.transform, "WireChatMask/SpeakerOne");
        Child<Text>(canvas.transform, "WireChatMask/Bubble1/BubbleWrapper/Bubble_Text");
        Child<Text>(canvas.transform, "WireChatMask/Bubble1/BubbleWrapper/Bubble_CharName");
        Child<Button>(canvas.transform, "WireChatMask/ButtonChat_Close");
        Child<Button>(canvas.transform, "WireChatMask/ButtonChat_Next");
        WireChatCanvas chat = canvas.AddComponent<WireChatCanvas>();
        Engine.Step();
        return chat;
    }

    /// <summary>
    /// Registers one speaker per id, in the given order. Duplicate ids give separate speakers with
    /// the same id. For Speakers(4) the only name code is SPEAKER_4, which the wire-chat test
    /// expects in the bubble's name text.
    /// </summary>
    internal static void Speakers(params int[] ids)
    {
        SpeakerRegistry registry = Make<SpeakerRegistry>();
        registry.speakers = Array.ConvertAll(ids, id =>
        {
            Speaker speaker = new Speaker();
            speaker.speakerId = id;
            speaker.displayNameCode = "SPEAKER_" + id;
            speaker.speakerPrefab = new GameObject("Speaker" + id);
            // Each speaker prefab gets an Animator at Head/HeadWrapper.
            Child<Animator>(speaker.speakerPrefab.transform, "Head/HeadWrapper");
            return speaker;
        });
    }

    /// <summary>
    /// Fills only the left-side speaker and text fields. The section is always 2, so a line's
    /// expected text ends in _2_&lt;textId&gt;. Callers set right-side fields, delays and input
    /// flags after this returns.
    /// </summary>
    internal static ConversationEvent Event(ConversationEventType type, int speakerId = 0, int textId = 0)
    {
        ConversationEvent e = new ConversationEvent();
        e.eventType = type;
        e.sectionId = 2;
        e.leftSpeakerId = speakerId;
        e.leftTextId = textId;
        return e;
    }

    /// <summary>
    /// Keeps the events in the order given. Every conversation built in these tests ends with
    /// EndConversation.
    /// </summary>
    internal static Conversation Convo(params ConversationEvent[] events)
    {
        Conversation convo = Make<Conversation>();
        convo.events = events;
        return convo;
    }

    // Wire chat: the speaker enters from the registry, the line is looked up by its
    // section and id, the chat waits for next, and the follow-up runs once it has closed.
    [Fact]
    public void WireChatPlaysItsEventsThenTheFollowUp()
    {
        StringTable();
        Speakers(4);
        WireChatCanvas chat = WireChat();
        // Counts calls to the follow-up, so the last assert can require exactly one.
        int followUps = 0;
        chat.convo = Convo(Event(ConversationEventType.SpeakerOneEnters, 4),
            Event(ConversationEventType.SpeakerOneSpeaks, 4, 9),
            Event(ConversationEventType.EndConversation));
        chat.postConvoAction = delegate { followUps++; };

        chat.initChat();
        // After 0.6 s the chat is up, the entry event is current, and speaker 4's prefab sits on
        // the SpeakerOne stage.
        Engine.RunFor(0.6f);
        Assert.True(WireChatCanvas.isShowing);
        Assert.Equal(ConversationEventType.SpeakerOneEnters, chat.currentEvent.eventType);
        Transform stage = chat.transform.Find("WireChatMask/SpeakerOne");
        Assert.Equal(1, stage.childCount);

        chat.callBack_wireUpdate();     // the animation's events, in their order
        chat.introComplete();
        Engine.Step();
        chat.callBack_wireUpdate();
        chat.textShown();
        // Section 2 from Event plus text id 9 gives VELVELOR_CONVO_2_9. The name text is speaker
        // 4's code, SPEAKER_4.
        Assert.Equal("VELVELOR_CONVO_2_9", chat.transform.Find("WireChatMask/Bubble1/BubbleWrapper/Bubble_Text").GetComponent<Text>().text);
        Assert.Equal("SPEAKER_4", chat.transform.Find("WireChatMask/Bubble1/BubbleWrapper/Bubble_CharName").GetComponent<Text>().text);
        // A second after textShown the chat waits for the user before moving on.
        Engine.RunFor(1f);
        Assert.True(chat.waitingForUser);

        // Next goes straight to EndConversation. The chat then stays up until callback_endConvo
        // arrives.
        chat.nextButtonPressed();
        Engine.Step();
        Assert.Equal(ConversationEventType.EndConversation, chat.currentEvent.eventType);
        chat.callback_endConvo();
        // Two frames after the end callback the chat is hidden and the follow-up has run exactly
        // once.
        Engine.Run(2);
        Assert.False(WireChatCanvas.isShowing);
        Assert.Equal(1, followUps);
    }

    // Ended while a delay counts down, the chat goes no further while the close animation
    // plays.
    [Fact]
    public void WireChatEndedDuringADelayGoesNoFurther()
    {
        StringTable();
        Speakers(4);
        WireChatCanvas chat = WireChat();
        // The mood event does not wait for input and holds for one second before the chat moves on
        // by itself.
        ConversationEvent mood = Event(ConversationEventType.SpeakerOneSetMood);
        mood.shouldWaitForInput = false;
        mood.postDelay = 1f;
        chat.convo = Convo(Event(ConversationEventType.SpeakerOneEnters, 4), mood,
            Event(ConversationEventType.CallUnityEvent), Event(ConversationEventType.EndConversation));

        chat.initChat();
        Engine.RunFor(0.6f);
        chat.callBack_wireUpdate();
        chat.introComplete();
        Engine.Step();
        Assert.Equal(ConversationEventType.SpeakerOneSetMood, chat.currentEvent.eventType);
        // End is pressed while that one-second delay is pending. 1.5 s later the mood event is
        // still current, so neither CallUnityEvent nor EndConversation was reached.
        chat.endButtonPressed();
        Engine.RunFor(1.5f);
        Assert.Equal(ConversationEventType.SpeakerOneSetMood, chat.currentEvent.eventType);
        chat.callback_endConvo();
        Engine.Run(2);
        Assert.False(WireChatCanvas.isShowing);
    }

    /// <summary>The in-world conversation canvas: two stages, two bubbles and the skip buttons.</summary>
    static InWorldConversationCanvas WorldChat()
    {
        // Both speaker containers and both bubbles get a CanvasGroup. Each bubble gets its text
        // and name fields under the same BubbleWrapper sub-path.
        GameObject canvas = WrappedCanvas("ConversationWrapper", "InWorldConversationCanvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Animator>();
        foreach (string part in new[] { "Speaker1_Wrapper/Speaker_1Container", "Speaker2_Wrapper/Speaker_2Container", "Chat_BubblesContainer/Bubble1", "Chat_BubblesContainer/Bubble2" })
        {
            Child<RectTransform>(canvas.transform, part).gameObject.AddComponent<CanvasGroup>();
        }
        foreach (string bubble in new[] { "Bubble1", "Bubble2" })
        {
            Child<Text>(canvas.transform, "Chat_BubblesContainer/" + bubble + "/BubbleWrapper/Bubble_Text");
            Child<Text>(canvas.transform, "Chat_BubblesContainer/" + bubble + "/BubbleWrapper/Bubble_CharName");
        }
        // Both a normal skip button and a full-screen one are created.
        Child<Button>(canvas.transform, "ButtonChat_Skip");
        Child<Button>(canvas.transform, "ButtonChat_SkipFullScreen");
        InWorldConversationCanvas chat = canvas.AddComponent<InWorldConversationCanvas>();
        Engine.Step();
        return chat;
    }

    // In the world: both speakers enter, the right one's line shows on its side and waits
    // for skip, the in-chat action runs, and the follow-up runs once the chat has closed.
    [Fact]
    public void InWorldConversationPlaysBothSidesThenTheFollowUp()
    {
        StringTable();
        Speakers(1, 2);
        InWorldConversationCanvas chat = WorldChat();
        // Speaker 1 goes on the left through Event and speaker 2 on the right through the field
        // set next. After 0.6 s each container holds one child.
        ConversationEvent enter = Event(ConversationEventType.TwoSpeakersEnter, 1);
        enter.rightSpeakerId = 2;
        // Only the right text id is set, to 3, so the second bubble's expected text is
        // VELVELOR_CONVO_2_3 with name SPEAKER_2.
        ConversationEvent speak = Event(ConversationEventType.SpeakerTwoSpeaks);
        speak.rightTextId = 3;
        ConversationEvent action = Event(ConversationEventType.CallUnityEvent);
        // unityEventId 0 picks the first entry of the action array passed below, which is the
        // delegate counting actions.
        action.unityEventId = 0;
        action.shouldWaitForInput = false;
        int actions = 0, followUps = 0;

        // Arguments in order: conversation, two nulls, the action array, the follow-up, a zero
        // position and false.
        chat.showConvoWithPartiesAndActions(Convo(enter, speak, action, Event(ConversationEventType.EndConversation)),
            null, null, new UnityEngine.Events.UnityAction[] { delegate { actions++; } }, delegate { followUps++; }, Vector3.zero, false);
        Engine.RunFor(0.6f);
        Assert.True(InWorldConversationCanvas.isShowing);
        Assert.Equal(1, chat.transform.Find("Speaker1_Wrapper/Speaker_1Container").childCount);
        Assert.Equal(1, chat.transform.Find("Speaker2_Wrapper/Speaker_2Container").childCount);

        chat.callback_EntryExit();      // the animation's events, in their order
        Engine.Step();
        Assert.Equal(ConversationEventType.SpeakerTwoSpeaks, chat.currentEvent.eventType);
        chat.callback_speakerTwoReady();
        chat.textShown();
        Transform bubble = chat.transform.Find("Chat_BubblesContainer/Bubble2/BubbleWrapper");
        Assert.Equal("VELVELOR_CONVO_2_3", bubble.Find("Bubble_Text").GetComponent<Text>().text);
        Assert.Equal("SPEAKER_2", bubble.Find("Bubble_CharName").GetComponent<Text>().text);
        Engine.RunFor(1f);
        Assert.True(chat.waitingForUser);

        // Skip moves past the waiting line. Within two frames the non-waiting action runs once and
        // the chat stops at EndConversation.
        chat.skipButtonPressed();
        Engine.Run(2);
        Assert.Equal(1, actions);
        Assert.Equal(ConversationEventType.EndConversation, chat.currentEvent.eventType);
        chat.callback_endConvo();
        Engine.Run(2);
        Assert.False(InWorldConversationCanvas.isShowing);
        Assert.Equal(1, followUps);
    }

    // A time-stopping chat restarted while a line is being revealed shows the new chat's line,
    // and in a multiplayer game it leaves the game running.
    [Fact]
    public void InWorldConversationRestartedMidLineShowsTheNewLineAndKeepsAMatchRunning()
    {
        StringTable();
        Speakers(1, 2);
        // A pause controller and a server game type make this a multiplayer game. The final
        // asserts check that a time-stopping chat left it unpaused at time scale 1.
        Make<GamePauseController>();
        ApplicationModel.gameType = GameType.server;
        InWorldConversationCanvas chat = WorldChat();
        chat.shouldStopTime = true;
        // Builds the same two-speaker conversation around a given right text id, so the two passes
        // differ only in their line.
        Func<int, Conversation> convo = textId =>
        {
            ConversationEvent enter = Event(ConversationEventType.TwoSpeakersEnter, 1);
            enter.rightSpeakerId = 2;
            ConversationEvent speak = Event(ConversationEventType.SpeakerTwoSpeaks);
            speak.rightTextId = textId;
            return Convo(enter, speak, Event(ConversationEventType.EndConversation));
        };

        // The second pass restarts the chat before the first line was marked shown. Its bubble
        // must then read VELVELOR_CONVO_2_5, not the first pass's _2_3.
        foreach (int textId in new[] { 3, 5 })
        {
            chat.showConvoWithPartiesAndActions(convo(textId), null, null, null, null, Vector3.zero, false);
            Engine.RunFor(0.6f);
            chat.callback_EntryExit();
            Engine.Step();
            chat.callback_speakerTwoReady();
            Assert.Equal("VELVELOR_CONVO_2_" + textId, chat.transform.Find("Chat_BubblesContainer/Bubble2/BubbleWrapper/Bubble_Text").GetComponent<Text>().text);
        }
        // textShown, end and the close callback are sent once, after the restart.
        chat.textShown();
        chat.endButtonPressed();
        chat.callback_endConvo();
        Engine.Run(2);
        Assert.False(InWorldConversationCanvas.isShowing);
        Assert.False(GamePauseController.paused);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Builds a mission on terminal 1 with the given id and reputation requirement. Its prefab
    /// carries MissionActions, and it has one primary objective and no optional ones.
    /// </summary>
    static MissionDetails TerminalMission(int id, int reputation)
    {
        MissionDetails mission = Make<MissionDetails>("Mission_" + id);
        mission.missionId = id;
        mission.terminalId = 1;
        mission.reputationRequirement = reputation;
        mission.missionPrefab = new GameObject("M_" + id);
        mission.missionPrefab.AddComponent<MissionActions>();
        mission.primaryObjectives = new MissionObjective[] { new MissionObjective() };
        mission.optionalObjectives = new MissionObjective[0];
        return mission;
    }

    /// <summary>The mission details panel that the terminal and NuBaba fill.</summary>
    static Transform MissionDetailsPanel(Transform canvas, string path)
    {
        Transform details = Child<Transform>(canvas, path);
        Child<Image>(details, "MissionImage");
        foreach (string text in new[] { "MissionMainTexts/MissionNameText", "MissionMainTexts/MissionDescriptionText", "AwardsGroup/AwardsLayout/YenNumber", "AwardsGroup/AwardsLayout/RPNumber" })
        {
            Child<Text>(details, text);
        }
        foreach (string item in new[] { "AwardsGroup/Item_Ninja", "AwardsGroup/Item_Ronin", "AwardsGroup/Item_Roninja" })
        {
            Child<Animator>(details, item);
        }
        Child<Transform>(details, "MainObjectives");
        Child<Transform>(details, "OptionalObjectives");
        return details;
    }

    /// <summary>
    /// The objective row template both screens receive as mainObjectivePrefab: an animator, an icon
    /// animator and the objective text.
    /// </summary>
    static GameObject ObjectiveRow()
    {
        GameObject objective = new GameObject("Objective");
        objective.AddComponent<Animator>();
        Child<Animator>(objective.transform, "IconWrapper");
        Child<Text>(objective.transform, "IconWrapper/ObjectiveText");
        return objective;
    }

    /// <summary>The mission terminal as the scene holds it: its groups, texts and list prefabs.</summary>
    static TerminalCanvas Terminal()
    {
        // The terminal canvas gets an Animator, the interface group with its two scroll areas and
        // mission list, the login and warning groups, and the details panel.
        GameObject canvas = WrappedCanvas("TerminalWrapper", "TerminalCanvas");
        canvas.AddComponent<Animator>();
        Child<CanvasGroup>(canvas.transform, "InterfaceGroup").interactable = true;
        Child<ScrollRect>(canvas.transform, "InterfaceGroup/MissionDetailsHolder/ScrollArea");
        Child<ScrollRect>(canvas.transform, "InterfaceGroup/MissionsHolder/ScrollArea");
        Transform list = Child<Transform>(canvas.transform, "InterfaceGroup/MissionsHolder/ScrollArea/List");
        Child<Animator>(canvas.transform, "LoginGroup").gameObject.AddComponent<CanvasGroup>();
        Child<Animator>(canvas.transform, "WarningGroup");
        Transform details = MissionDetailsPanel(canvas.transform, "InterfaceGroup/MissionDetailsHolder/Details");
        // The list row template holds four texts, three image slots and the button whose
        // interactable state the test checks per mission.
        GameObject row = new GameObject("MissionListItem");
        Child<Animator>(row.transform, "MissionListDetails");
        foreach (string text in new[] { "TextMissionName", "TextReward", "TextID", "TextRPReward" })
        {
            Child<Text>(row.transform, "MissionListDetails/" + text);
        }
        foreach (string image in new[] { "RoninjaRonin", "RoninjaNinja", "RoninjaRoninja" })
        {
            Child<Image>(row.transform, "MissionListDetails/" + image);
        }
        Child<Button>(row.transform, "MissionListButton");
        // Unity delays a component's Awake on an inactive object until it is activated. The prefab
        // and parent fields are therefore already set when the terminal's start-up runs.
        canvas.SetActive(false);
        TerminalCanvas terminal = canvas.AddComponent<TerminalCanvas>();
        terminal.MissionListItemPrefab = row;
        terminal.mainObjectivePrefab = ObjectiveRow();
        terminal.MissionListItemParent = list;
        terminal.MissionDetailsParent = details;
        canvas.SetActive(true);
        Engine.Step();
        return terminal;
    }

    // The terminal lists the missions the reputation allows first and clickable; accepting
    // one activates it and closes the terminal; accepting with a mission active warns instead.
    [Fact]
    public void TerminalListsMissionsByReputationAndAcceptsOne()
    {
        StringTable();
        Make<PLUI_ButtonHelpBar>();
        Make<UnityEngine.EventSystems.EventSystem>();
        // Reputation 10 allows mission 6, which needs 0, and not mission 5, which needs 50.
        Make<PlayerPurse>().playerReputation = 10;
        MissionDetails locked = TerminalMission(5, 50);
        MissionDetails open = TerminalMission(6, 0);
        GameObject managerObj = new GameObject("MissionManager");
        // The manager object is inactive while its mission list is set, then activated, following
        // the same pattern as the terminal.
        managerObj.SetActive(false);
        managerObj.AddComponent<MissionManager>().availableMissionDetails = new[] { locked, open };
        managerObj.SetActive(true);
        TerminalCanvas terminal = Terminal();

        terminal.showTerminal(1f, false);
        Engine.Step();
        Assert.True(TerminalCanvas.isShowing);
        Transform list = terminal.MissionListItemParent;
        // Mission 5 comes first in the manager's list. Yet the allowed mission 6 is row 0 with a
        // clickable button and is on display, and mission 5 follows unclickable.
        Assert.Equal(2, list.childCount);
        Assert.Equal("6", list.GetChild(0).Find("MissionListDetails/TextID").GetComponent<Text>().text);
        Assert.True(list.GetChild(0).Find("MissionListButton").GetComponent<Button>().interactable);
        Assert.False(list.GetChild(1).Find("MissionListButton").GetComponent<Button>().interactable);
        Assert.Equal(6, terminal.currentlyDisplayedMissionId);

        // Accepting the displayed mission 6 closes the terminal and makes it the active mission.
        terminal.acceptMissionPressed();
        Engine.Step();
        Assert.False(TerminalCanvas.isShowing);
        Assert.Same(open, MissionManager.activeMissionDetails);

        // Reopening and accepting while mission 6 is active only sets the warning flag and its
        // showWarning animator bool. The active mission stays the same.
        terminal.showTerminal(1f, false);
        Engine.Step();
        terminal.acceptMissionPressed();
        Assert.True(terminal.warningUp);
        Assert.True(terminal.transform.Find("WarningGroup").GetComponent<Animator>().GetBool("showWarning"));
        Assert.Same(open, MissionManager.activeMissionDetails);
    }

    /// <summary>The map screen with its top groups, inside the wrapper the map camera shows.</summary>
    static MapCanvas Map()
    {
        GameObject canvas = WrappedCanvas("MapWrapper", "MapCanvas");
        canvas.AddComponent<Animator>();
        Child<Animator>(canvas.transform, "WarningGroup");
        Child<Animator>(canvas.transform, "RestartWarningGroup");
        Child<Transform>(canvas.transform, "MapGroup/MissionDetailsSideBar");
        Child<Text>(canvas.transform, "MapGroup/TeleporterMarkersGroup/InactiveSign/Text");
        Transform left = Child<Transform>(canvas.transform, "TopLeftGroup");
        Child<Text>(left, "TopTopLeftWhiteBG/\u00a5_Group/\u00a5_Ammount");
        Child<Text>(left, "TopTopLeftWhiteBG/RP_Group/RP_Ammount");
        // Each top group's component is added only after its texts exist.
        left.gameObject.AddComponent<MapScreenTopLeftGroup>();
        Transform right = Child<Animator>(canvas.transform, "TopRightGroup").transform;
        foreach (string text in new[] { "MissionNameText", "MissionDescriptionText", "LockedDescriptionText", "SideStoriesHeader/SideStoryNumber", "TerminalMissionHeader/TerminalMissionNumber" })
        {
            Child<Text>(right, "VerticalLayoutGroup/" + text);
        }
        right.gameObject.AddComponent<MapScreenTopRightGroup>();
        MapCanvas map = canvas.AddComponent<MapCanvas>();
        // The map camera controller gets the ChildCanvasEnabler read from the canvas's parent, the
        // wrapper. The test opens and closes the map through this controller.
        Make<MapCameraController>().mapCanvasEnabler = canvas.transform.parent.GetComponent<ChildCanvasEnabler>();
        Make<MainCameraController>();
        Engine.Step();
        return map;
    }

    /// <summary>The player (its root with the sync, the Armature body) and the wanted system.</summary>
    static GameObject PlayerAndWantedSystem()
    {
        // The wanted-system texts sit under a 00_BasicFunctionality root and the level text under
        // a separate TrackacatCanvasGroup root. Both exist before WantedSystem and
        // PlayerAggroManager are made.
        Transform wantedGroup = Child<Animator>(new GameObject("00_BasicFunctionality").transform, "CanvasSinglePlayer/SystemScaler/WantedSystemCanvasGroup").transform;
        Child<Text>(wantedGroup, "ScoreGroup/CurrentScoreText");
        Child<Text>(wantedGroup, "ScoreGroup/AddedScoreGroup/AddedScoreText");
        Child<Transform>(wantedGroup, "WantedStarsLayout");
        Child<Text>(new GameObject("TrackacatCanvasGroup").transform, "CopDropGroup/LvlText_Wrapper/Lvl_Text");
        Make<WantedSystem>();
        Make<PlayerAggroManager>();
        GameObject player = new GameObject("Player");
        // The player stays inactive while Armature, its reaction and rotation components, and the
        // root's sync component are added.
        player.SetActive(false);
        Transform armature = Child<Transform>(player.transform, "Armature");
        armature.gameObject.AddComponent<PlayerReactions>();
        armature.gameObject.AddComponent<PlayerRotation>().cameraPivot = new GameObject("Pivot");
        player.AddComponent<PlayerSyncOverflow>();
        player.SetActive(true);
        // ScoreBoard.ownPlayer points at this player before the first step.
        ScoreBoard.ownPlayer = player;
        Engine.Step();
        return player;
    }

    // The map shows money, reputation and the story mission with why it is locked;
    // teleporters are off while the player is wanted or restricted, with the reason; a spawn
    // point's button moves the player there and closes the map.
    [Fact]
    public void MapShowsPurseStoryAndTeleporterStateAndTravelsToASpawnPoint()
    {
        StringTable();
        PlayerPurse purse = Make<PlayerPurse>();
        MissionDetails story = TerminalMission(14, 0);
        story.isStory = true;
        // The story mission's prefab gets an M_14_MissionPrerequisites pointing back at mission
        // 14. The map shows its locked text.
        story.missionPrefab.AddComponent<M_14_MissionPrerequisites>().mission = story;
        GameObject managerObj = new GameObject("MissionManager");
        managerObj.SetActive(false);
        managerObj.AddComponent<MissionManager>().availableMissionDetails = new[] { story };
        managerObj.SetActive(true);
        GameObject player = PlayerAndWantedSystem();
        Make<DeathScreenController>();
        MapCanvas map = Map();
        // Money, reputation and wanted state are set after the map is built and before it opens.
        // The opened map shows 1200 and 30.
        purse.playerMoney = 1200;
        purse.playerReputation = 30;
        WantedSystem.shared.isWanted = true;

        MapCameraController.controller.toggleMapScreen();
        Engine.Step();
        Assert.Equal("1200", map.transform.Find("TopLeftGroup/TopTopLeftWhiteBG/\u00a5_Group/\u00a5_Ammount").GetComponent<Text>().text);
        Assert.Equal("30", map.transform.Find("TopLeftGroup/TopTopLeftWhiteBG/RP_Group/RP_Ammount").GetComponent<Text>().text);
        Transform right = map.transform.Find("TopRightGroup/VerticalLayoutGroup");
        Assert.Equal("VELVELOR_MISSIONNAME_14", right.Find("MissionNameText").GetComponent<Text>().text);
        Assert.Equal("Complete missions 11, 12 and 13 first.", right.Find("LockedDescriptionText").GetComponent<Text>().text);
        Text inactive = map.transform.Find("MapGroup/TeleporterMarkersGroup/InactiveSign/Text").GetComponent<Text>();
        Assert.False(map.GetComponent<Animator>().GetBool("teleportersActive"));
        Assert.Equal("Teleporters are off while you are wanted", inactive.text);

        // The map closes, then reopens with wanted cleared and the player in a restricted area.
        // The same inactive-sign text now gives the restricted reason, so it is refreshed on each
        // opening.
        MapCameraController.controller.toggleMapScreen();
        Engine.Step();
        WantedSystem.shared.isWanted = false;
        PlayerReactions.current.isInRestrictedArea = true;
        MapCameraController.controller.toggleMapScreen();
        Engine.Step();
        Assert.Equal("Teleporters are off in a restricted area", inactive.text);

        SpawnPoint point = Make<SpawnPoint>("Shrine");
        // The spawn point is at (50, 0, 20). The Armature, not the player root, must end at its
        // worldPosition, with the map closed and its canvas inactive.
        point.transform.position = new Vector3(50f, 0f, 20f);
        SpawnPointMapButton button = Make<SpawnPointMapButton>();
        button.spawnPoint = point;
        button.playerTeleportSource = button.gameObject.AddComponent<AudioSource>();
        button.teleportButtonPressed();
        Engine.Step();
        Assert.Equal(point.worldPosition, player.transform.Find("Armature").position);
        Assert.False(MapCameraController.controller.mapShown);
        Assert.False(map.gameObject.activeSelf);
    }

    // NuBaba shows the mission and a greeting; the first opening plays the
    // opening chat before the intro; accepting activates the mission, ending the one running, and
    // closes the screen.
    [Fact]
    public void NuBabaShowsItsMissionAndGreetingAndAcceptsIt()
    {
        StringTable();
        Speakers(1);
        // The wire chat exists before NuBaba opens, so the opening conversation has a chat to play
        // on.
        WireChatCanvas wire = WireChat();
        Make<StoryEventController>();
        MissionDetails mission = TerminalMission(40, 0);
        // With type nuBabaClear and reward 300, the panel shows the NUBABA name code and 300 in
        // YenNumber.
        mission.missionType = MissionType.nuBabaClear;
        mission.reward = 300;
        GameObject managerObj = new GameObject("MissionManager");
        managerObj.SetActive(false);
        // Mission 41 is a second mission. It is made active later, so accepting 40 has a running
        // mission to end.
        managerObj.AddComponent<MissionManager>().availableMissionDetails = new[] { mission, TerminalMission(41, 0) };
        managerObj.SetActive(true);
        GameObject canvas = WrappedCanvas("NuBabaWrapper", "NuBabaAgentCanvas");
        canvas.AddComponent<Animator>();
        Child<ScrollRect>(canvas.transform, "DetailsGroup/MissionDetailsHolder/ScrollArea");
        Text greeting = Child<Text>(canvas.transform, "FaceGroup/Mask/Bubble1/BubbleWrapper/Bubble_Text");
        Transform details = MissionDetailsPanel(canvas.transform, "DetailsGroup/MissionDetailsHolder/Details");
        // The canvas is inactive while NuBaba's fields are set, then activated, as with the
        // terminal.
        canvas.SetActive(false);
        NuBabaAgentCanvas nuBaba = canvas.AddComponent<NuBabaAgentCanvas>();
        nuBaba.MissionDetailsParent = details;
        nuBaba.mainObjectivePrefab = ObjectiveRow();
        // There is a single greeting code, so the greeting shown can only be that code.
        nuBaba.greetingCodes = new[] { "VELVELOR_NUBABA_GREETING" };
        nuBaba.openingConvo = Convo(Event(ConversationEventType.EndConversation));
        canvas.SetActive(true);
        Engine.Step();

        // On this opening, the opening conversation is handed to the wire chat. Ending that chat
        // sets the story flag for opened NuBaba missions.
        nuBaba.showMission(40);
        Engine.Step();
        Assert.True(NuBabaAgentCanvas.isShowing);
        Assert.Equal("VELVELOR_MISSIONNAME_NUBABA", details.Find("MissionMainTexts/MissionNameText").GetComponent<Text>().text);
        Assert.Equal("300", details.Find("AwardsGroup/AwardsLayout/YenNumber").GetComponent<Text>().text);
        Assert.Equal("VELVELOR_NUBABA_GREETING", greeting.text);
        Assert.Same(nuBaba.openingConvo, wire.convo);
        Engine.RunFor(0.6f);
        wire.callback_endConvo();
        Engine.Run(2);
        Assert.True(StoryEventController.controller.nuBabaMissionsOpened);

        // Mission 41's object is kept before 40 is accepted. Unity's == reports a destroyed object
        // as null, so the later check shows that object was destroyed.
        MissionManager.manager.setMissionWithIdAsActive(41);
        GameObject running = MissionManager.activeMissionObject;
        nuBaba.acceptMissionPressed();
        Engine.Step();
        Assert.Same(mission, MissionManager.activeMissionDetails);
        Assert.True(running == null);
        Assert.False(NuBabaAgentCanvas.isShowing);
    }
}
