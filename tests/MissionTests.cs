/*
 * Tests the mission system by building each mission from a list of objectives plus an actions
 * component on a prefab, and registering it with a fresh MissionManager. Each test activates a
 * mission by id and then drives it with world events: triggers, clicks, cleared groups, kills and
 * fail triggers. The assertions cover objective states, markers, chats, saves and rewards. The
 * helpers at the top set serialised fields before a component's Awake runs. Mission links a
 * mission's details, its prefab and the manager. The later tests cover the tracka cat, the race
 * bike, spawn placement, mission prerequisites, and the race canvas and checkpoints. Engine.Step,
 * Run and RunFor advance frames and time between an event and the assertions that depend on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own scene from these helpers and the inherited Make, Child, WrappedCanvas
/// and Engine members.
/// </summary>
public class MissionTests : EngineTest
{
    /// <summary>A scene object whose serialised fields are set before its Awake, as a scene loads it.</summary>
    static T Scene<T>(string name, Action<T> set) where T : Component
    {
        GameObject go = new GameObject(name);
        // The object starts inactive, so Unity defers Awake on the added component until the
        // object is activated again below.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        set(component);
        // Reactivating runs Awake with the fields that set has just written, the way a scene load
        // delivers serialised values.
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// Bare marker prefab with an Animator and a GuiMarker, used for every marker prefab field on
    /// OnScreenMarkerManager in these tests.
    /// </summary>
    static GameObject MarkerPrefab()
    {
        GameObject prefab = new GameObject("MarkerPrefab");
        prefab.AddComponent<Animator>();
        prefab.AddComponent<GuiMarker>();
        return prefab;
    }

    static MissionObjective Objective(int id, ObjectiveType type)
    {
        // Only the id and the type are set; objectiveState keeps its default until the mission is
        // activated.
        MissionObjective objective = new MissionObjective();
        objective.objectiveId = id;
        objective.objectiveType = type;
        return objective;
    }

    /// <summary>The mission's details, its prefab with the given actions, and the manager that owns it.</summary>
    static MissionDetails Mission<T>(int id, Action<T> setActions, params MissionObjective[] primaries) where T : MissionActions
    {
        GameObject prefab = new GameObject("M_" + id);
        // The actions component is added while the prefab is active, so setActions writes its
        // fields right after the component is added.
        setActions(prefab.AddComponent<T>());
        MissionDetails details = Make<MissionDetails>("Mission_" + id);
        details.missionId = id;
        details.missionPrefab = prefab;
        details.primaryObjectives = primaries;
        // The empty array, rather than null, gives every mission built here primary objectives
        // only.
        details.optionalObjectives = new MissionObjective[0];
        // A new MissionManager is created with only this mission available; the tests reach it
        // through MissionManager.manager.
        Scene<MissionManager>("MissionManager", m => m.availableMissionDetails = new[] { details });
        return details;
    }

    static GameObject Agent(string name)
    {
        GameObject agent = new GameObject(name);
        // Agents get an Armature/RootJoint child; the clear-group test finds the guard's marker on
        // that joint.
        Child<Transform>(agent.transform, "Armature/RootJoint");
        return agent;
    }

    static Collider PlayerCollider()
    {
        GameObject player = new GameObject("Player");
        // The Player tag is what distinguishes this collider when the trigger tests pass it to
        // ObjectiveTrigger.OnTriggerEnter.
        player.tag = "Player";
        return player.AddComponent<CapsuleCollider>();
    }

    // Names, descriptions, blurbs and prerequisites are looked up by the mission's id;
    // without a string the id shows, without the string table the FAIL-LOCALE text.
    [Fact]
    public void MissionTextIsLocalisedById()
    {
        MissionDetails mission = Make<MissionDetails>();
        mission.missionId = 14;
        // With no string table loaded, the name comes back as FAIL-LOCALE- plus the MN_ key for id
        // 14.
        Assert.Equal("FAIL-LOCALE-MN_14", mission.getLocalisedMissionName());

        ScreenTests.StringTable();
        // Once the table is loaded, the prerequisites text for id 14 names missions 11, 12 and 13.
        Assert.Equal("Complete missions 11, 12 and 13 first.", mission.getLocalisedMissionPrerequisites());
        // The description has no entry in the table, so the key built from the id,
        // VELVELOR_MISSIONDESC_14, comes back instead.
        Assert.Equal("VELVELOR_MISSIONDESC_14", mission.getLocalisedMissionDesc());
        // For parkourGeneric the name key uses storyMissionSequence instead of the id, giving
        // PARKOUR4 for sequence 4.
        mission.missionType = MissionType.parkourGeneric;
        mission.storyMissionSequence = 4;
        Assert.Equal("VELVELOR_MISSIONNAME_PARKOUR4", mission.getLocalisedMissionName());
        // The blurb still returns the FAIL-LOCALE form for MB_14, even with the table loaded.
        Assert.Equal("FAIL-LOCALE-MB_14", mission.getLocalisedMissionBlurb());
    }

    // A trigger, a located agent clicked and a cleared group complete the objectives in
    // turn; the markers follow, and the last objective completes and records the mission.
    [Fact]
    public void ObjectivesCompleteFromTheWorld()
    {
        // A fresh save, so completedMissionIds cannot already hold 7 when it is checked at the
        // end.
        ScreenTests.NewSave();
        OnScreenMarkerManager markers = Scene<OnScreenMarkerManager>("Markers", m =>
        {
            // The generic prefab serves the mission's marker, and the clear-group prefab serves
            // the group's targets.
            m.genericGuiMarker = MarkerPrefab();
            m.clearGroupTargetGuiMarkerPrefab = MarkerPrefab();
        });
        Make<MissionUpdate>();
        BoxCollider triggerCollider = Make<BoxCollider>("Trigger");
        ObjectiveTrigger trigger = triggerCollider.gameObject.AddComponent<ObjectiveTrigger>();
        GameObject target = Agent("Target");
        GameObject guard = Agent("Guard");
        // The guard is listed in targetsToClear before the group's Awake runs.
        ClearObjective group = Scene<ClearObjective>("Group", g => g.targetsToClear.Add(guard));
        MissionObjective reach = Objective(0, ObjectiveType.trigger);
        // triggerCollider points at the same collider that carries the ObjectiveTrigger, so
        // entering it completes objective 0.
        reach.triggerCollider = triggerCollider;
        reach.mapMarkerLocation = triggerCollider.gameObject;
        MissionObjective find = Objective(1, ObjectiveType.locate);
        find.locateTarget = target;
        MissionObjective clear = Objective(2, ObjectiveType.clear);
        clear.clearGroup = group.gameObject;
        // The three objectives are primaries 0, 1 and 2 in that order; the actions are left at
        // their defaults.
        Mission<MissionActions>(7, a => { }, reach, find, clear);

        MissionManager.manager.setMissionWithIdAsActive(7);
        // Activation places exactly one mission marker, at reach's mapMarkerLocation.
        Assert.Single(markers.missionTransforms);
        // The misc world markers appear only after a frame, two of them, one on the guard's
        // RootJoint.
        Engine.Step();
        Assert.Equal(2, markers.miscWorldTransforms.Count);
        Transform guardMarker = guard.transform.Find("Armature/RootJoint");
        Assert.Contains(guardMarker, markers.miscWorldTransforms);

        // The player's collider completes the trigger objective, deactivates the trigger's object
        // and removes the mission marker.
        trigger.OnTriggerEnter(PlayerCollider());
        Assert.Equal(ObjectiveState.complete, reach.objectiveState);
        Assert.False(trigger.gameObject.activeSelf);
        Assert.Empty(markers.missionTransforms);

        // The locate objective completes when the target's Armature collider receives OnMouseDown.
        Child<CapsuleCollider>(target.transform, "Armature").SendMessage("OnMouseDown", null);
        Assert.Equal(ObjectiveState.complete, find.objectiveState);

        // Clearing the group's only guard completes the last objective and drops the guard's
        // marker, leaving one misc marker.
        group.setAgentAsCleared(guard);
        Assert.Equal(ObjectiveState.complete, clear.objectiveState);
        Assert.Single(markers.miscWorldTransforms);
        Assert.False(markers.miscWorldTransforms.Contains(guardMarker));
        // Completing the last objective completes the mission, clears activeMissionObject and
        // stores id 7 in the save's completed list.
        Assert.True(MissionManager.manager.checkIfMissionIsCompleted(7));
        Assert.Null(MissionManager.activeMissionObject);
        Assert.Contains(7, GameSaveManager.Instance.GetStatusTracker().completedMissionIds);
    }

    // An objective that asks for it turns the camera when the player completes it, and a mission
    // with a wire chat before its completion screen shows that chat, the screen following it.
    [Fact]
    public void CompletedObjectiveTurnsTheCameraAndTheMissionChatsBeforeItsScreen()
    {
        ScreenTests.NewSave();
        WireChatCanvas chat = ScreenTests.WireChat();
        Make<MissionUpdate>();
        // The camera rig's yaw is read after completion to check the rotation.
        Transform rig = Make<MainCameraController>().transform;
        Conversation wrapUp = Make<Conversation>();
        BoxCollider triggerCollider = Make<BoxCollider>("Trigger");
        triggerCollider.gameObject.AddComponent<ObjectiveTrigger>();
        MissionObjective reach = Objective(0, ObjectiveType.trigger);
        reach.triggerCollider = triggerCollider;
        reach.shouldRotateCameraOnCompletion = true;
        // With shouldRotateCameraOnCompletion set and cameraRotationInt 3, the rig ends at a local
        // yaw of 90 degrees.
        reach.cameraRotationInt = 3;
        MissionDetails details = Mission<MissionActions>(9, a => { }, reach);
        // These fields are set after Mission returns; the manager holds this same details object,
        // so they still apply when the mission completes.
        details.shouldHaveWireChatBeforeCompletionScreen = true;
        details.convoBeforeComplete = wrapUp;

        MissionManager.manager.setMissionWithIdAsActive(9);
        triggerCollider.GetComponent<ObjectiveTrigger>().OnTriggerEnter(PlayerCollider());
        // The rotation is only checked after one frame.
        Engine.Step();
        Assert.Equal(90f, rig.localEulerAngles.y, 3);
        Assert.True(MissionManager.manager.checkIfMissionIsCompleted(9));
        // The mission is already recorded as completed, and the wire chat canvas holds the wrap-up
        // conversation.
        Assert.Same(wrapUp, chat.convo);
    }

    // Objectives complete in order and once: one not yet started is refused, and a clear group
    // that reports again does not complete the next one.
    [Fact]
    public void ObjectivesCompleteInOrderAndOnce()
    {
        GameObject guard = Agent("Guard");
        ClearObjective group = Scene<ClearObjective>("Group", g => g.targetsToClear.Add(guard));
        MissionObjective clear = Objective(0, ObjectiveType.clear);
        clear.clearGroup = group.gameObject;
        MissionObjective collect = Objective(1, ObjectiveType.trigger);
        Mission<MissionActions>(3, a => { }, clear, collect);
        MissionManager.manager.setMissionWithIdAsActive(3);
        MissionActions actions = MissionManager.activeMissionObject.GetComponent<MissionActions>();

        // Objective 1 is refused while objective 0 is still in progress.
        Assert.False(actions.tryToCompleteObjective(1));
        group.setAgentAsCleared(guard);
        // The second report of the same guard must not carry over to the next objective, which
        // stays in progress.
        group.setAgentAsCleared(guard);
        Assert.Equal(ObjectiveState.complete, clear.objectiveState);
        Assert.Equal(ObjectiveState.inProgress, collect.objectiveState);
        // An objective that is already complete is refused a second time.
        Assert.False(actions.tryToCompleteObjective(0));
    }

    // A group that gathers its children counts a child that is also listed by hand once, so
    // clearing him completes its objective.
    [Fact]
    public void ClearGroupCountsAListedChildOnce()
    {
        GameObject guard = Agent("Guard");
        ClearObjective group = Scene<ClearObjective>("Group", g =>
        {
            // With shouldAddChildrenToGroup set, the group gathers its children's agents as well
            // as the listed targets.
            g.shouldAddChildrenToGroup = true;
            guard.transform.SetParent(g.transform);
            // The AgentEnforcerPathing on the guard's Armature makes the guard a child the group
            // can gather, while it is also added by hand below.
            guard.transform.Find("Armature").gameObject.AddComponent<AgentEnforcerPathing>();
            g.targetsToClear.Add(guard);
        });
        MissionObjective clear = Objective(0, ObjectiveType.clear);
        clear.clearGroup = group.gameObject;
        Mission<MissionActions>(3, a => { }, clear);
        MissionManager.manager.setMissionWithIdAsActive(3);

        // One clear completes the objective, which shows the guard was counted once and not twice.
        group.setAgentAsCleared(guard);
        Assert.Equal(ObjectiveState.complete, clear.objectiveState);
    }

    // The mission's agents are tracked: their alive state and positions are saved into the
    // mission, and the ronin rating needs all of them down.
    [Fact]
    public void TrackedAgentsAreSavedIntoTheMission()
    {
        MissionAgentTracker tracker = Scene<MissionAgentTracker>("Agents", t =>
        {
            for (int i = 0; i < 2; i++)
            {
                // Two agents are placed at (0,0,5) and (10,0,5), in the same order as
                // tracker.agents.
                AgentEnforcerPathing agent = Child<AgentEnforcerPathing>(t.transform, "Guard" + i + "/Armature");
                agent.transform.position = new Vector3(i * 10f, 0f, 5f);
            }
        });
        MissionDetails mission = Make<MissionDetails>();
        // A ragdolling agent counts as down, so the saved alive states are true for agent 0 and
        // false for agent 1.
        tracker.agents[1].isRagdolling = true;

        tracker.saveAgentStateToMission(mission);
        Assert.Equal(new[] { true, false }, mission.agentsAliveState);
        // The positions are saved per agent index; agent 1 was placed at (10,0,5).
        Assert.Equal(new Vector3(10f, 0f, 5f), mission.agentsPositions[1]);
        Assert.False(tracker.checkIfAllAgentsAreDead());
        // checkIfAllAgentsAreDead turns true only once the remaining agent is also ragdolling.
        tracker.agents[0].isRagdolling = true;
        Assert.True(tracker.checkIfAllAgentsAreDead());
    }

    // A kill objective counts only for its kind of kill made by the local player: a bullet kill
    // or another player's melee kill leaves it in progress.
    [Fact]
    public void KillObjectiveNeedsItsKindOfKillByTheLocalPlayer()
    {
        PlayerTests.Scene.World();
        GameObject playerBody = PlayerTests.Scene.Player();
        GameObject other = new GameObject("OtherPlayer");
        // A second spawned NetworkIdentity supplies a netId that is not the local player's.
        UnityEngine.Networking.NetworkIdentity otherId = other.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        UnityEngine.Networking.NetworkServer.Spawn(other);
        MissionObjective kill = Objective(0, ObjectiveType.kill);
        kill.killType = KillObjectiveType.meleeKill;
        Mission<MissionActions>(9, a => { }, kill);
        MissionManager.manager.setMissionWithIdAsActive(9);
        MissionActions actions = MissionManager.activeMissionObject.GetComponent<MissionActions>();
        // The local player's netId is read from the parent of the body returned by
        // PlayerTests.Scene.Player.
        UnityEngine.Networking.NetworkInstanceId local = playerBody.transform.parent.GetComponent<UnityEngine.Networking.NetworkIdentity>().netId;

        // A bullet kill by the local player does not match a melee kill objective.
        Assert.False(actions.tryToCompleteKillObjective(0, KillObjectiveType.bulletKill, local));
        // A melee kill by the other player is refused as well, and the objective stays in
        // progress.
        Assert.False(actions.tryToCompleteKillObjective(0, KillObjectiveType.meleeKill, otherId.netId));
        Assert.Equal(ObjectiveState.inProgress, kill.objectiveState);
        // The right kind of kill by the local player completes the objective, and with it the
        // one-objective mission.
        Assert.True(actions.tryToCompleteKillObjective(0, KillObjectiveType.meleeKill, local));
        Assert.True(MissionManager.manager.checkIfMissionIsCompleted(9));
    }

    // M_18 started through MissionManager: being spotted in the restricted area skips the
    // stealth objective, the last objective completes the mission with its debrief, and the
    // completion and rewards are recorded.
    [Fact]
    public void StoryMissionSkipsWhenSpottedAndCompletesWithItsDebrief()
    {
        ScreenTests.StringTable();
        WireChatCanvas chat = ScreenTests.WireChat();
        PlayerPurse purse = Make<PlayerPurse>();
        RestrictedArea area = Make<RestrictedArea>();
        Conversation debrief = Make<Conversation>();
        MissionObjective sneak = Objective(0, ObjectiveType.trigger);
        MissionObjective escape = Objective(1, ObjectiveType.trigger);
        // M_18's actions get the restricted area and the debrief conversation before the mission
        // starts.
        MissionDetails details = Mission<M_18_MissionActions>(18, a =>
        {
            a.restrictedArea = area;
            a.debriefing = debrief;
        }, sneak, escape);
        // The reward and the reputation set here are what the purse and the save show after
        // completion.
        details.reward = 500;
        details.reputationEarned = 20;

        MissionManager.manager.setMissionWithIdAsActive(18);
        // Being spotted marks the stealth objective skipped instead of failed and leaves the
        // escape objective in progress.
        area.playerSpotted(null);
        Assert.Equal(ObjectiveState.skipped, sneak.objectiveState);
        Assert.Equal(ObjectiveState.inProgress, escape.objectiveState);

        // Completing the escape objective shows the debrief, completes the mission and pays 500
        // money and 20 reputation.
        MissionManager.activeMissionObject.GetComponent<MissionActions>().tryToCompleteObjective(1);
        Assert.Same(debrief, chat.convo);
        Assert.True(MissionManager.manager.checkIfMissionIsCompleted(18));
        Assert.Equal(500, purse.playerMoney);
        Assert.Equal(20, GameSaveManager.Instance.GetPurseContent().reputation);
    }

    // M_21: clicking the lost cat completes the first objective, shows the cat's marker
    // and sends it after the player; bringing it back completes the mission only after the
    // returned-cat chat, which gives the player the cat and its HUD toggle.
    [Fact]
    public void FoundCatFollowsThePlayerAndIsGivenAfterTheDebrief()
    {
        PlayerTests.Scene.World();
        GameObject playerBody = PlayerTests.Scene.Player();
        Make<VELVELOR_GameSpecific>();
        ScreenTests.NewSave();
        WireChatCanvas chat = ScreenTests.WireChat();
        Scene<OnScreenMarkerManager>("Markers", m => m.catEmotionGuiMarkerPrefab = MarkerPrefab());
        // The tracka with id 3 is the only registry entry; catItem's trackaId 3 points the reward
        // at it.
        TrackaAnimal tracka = new TrackaAnimal();
        tracka.id = 3;
        TrackaRegistry.registry.trackaArray = new[] { tracka };
        Toggle catToggle = Make<Toggle>("CatToggle");
        // The toggle starts non-interactable; giving the cat at the end makes it interactable.
        catToggle.interactable = false;
        Scene<TrackaCatButton>("CatButton", b => b.catToggle = catToggle);
        GameObject cat = new GameObject("Cat");
        cat.AddComponent<NavMeshAgent>();
        cat.AddComponent<TrackaCat>();
        // The emotion marker is hidden at the start, yet completing the first objective shows it.
        cat.AddComponent<TrackaCatEmotions>().shouldHideEmotionMarker = true;
        cat.AddComponent<CatAudio>();
        M_21_CatClickedScript clicked = cat.AddComponent<M_21_CatClickedScript>();
        // The cat starts 20 units from the player, and after 8 seconds it must be within 2 units.
        cat.transform.position = playerBody.transform.position + new Vector3(20f, 0f, 0f);
        // The returned-cat conversation holds a single EndConversation event.
        Conversation returned = ScreenTests.Convo(ScreenTests.Event(ConversationEventType.EndConversation));
        ShopItem catItem = new ShopItem();
        catItem.trackaId = 3;
        MissionObjective find = Objective(0, ObjectiveType.custom);
        MissionObjective bringBack = Objective(1, ObjectiveType.custom);
        Mission<M_21_MissionActions>(21, a =>
        {
            a.returnedCatConvo = returned;
            a.catItem = catItem;
        }, find, bringBack);
        // One frame runs before the mission is activated.
        Engine.Step();

        MissionManager.manager.setMissionWithIdAsActive(21);
        MissionActions actions = MissionManager.activeMissionObject.GetComponent<MissionActions>();
        // The click script is given the actions only now, because activeMissionObject exists only
        // once the mission is active.
        clicked.mission = actions;
        cat.SendMessage("OnMouseDown", null);
        Assert.Equal(ObjectiveState.complete, find.objectiveState);
        Assert.True(cat.GetComponent<TrackaCatEmotions>().guiMarker.markerActive);
        Engine.RunFor(8f);
        Assert.True(Vector3.Distance(cat.transform.position, playerBody.transform.position) <= 2f);

        // Completing the last objective shows the returned-cat chat first, and the mission is not
        // completed yet.
        actions.tryToCompleteObjective(1);
        Assert.Same(returned, chat.convo);
        Assert.False(MissionManager.manager.checkIfMissionIsCompleted(21));
        Engine.RunFor(0.6f);
        // The mission completes two frames after the chat ends, then the tracka is owned and the
        // HUD toggle becomes interactable.
        chat.callback_endConvo();
        Engine.Run(2);
        Assert.True(MissionManager.manager.checkIfMissionIsCompleted(21));
        Assert.True(PlayerTrackaInventory.current.checkIfTrackaIsOwned(tracka));
        Assert.True(catToggle.interactable);
    }

    // A fail condition: the courier reaching its drop fails the mission with its reason; the
    // objective in progress fails, and once the notice has shown the mission ends without credit.
    [Fact]
    public void CourierReachingItsDropFailsTheMission()
    {
        ScreenTests.StringTable();
        MissionUpdate update = Make<MissionUpdate>();
        // The notice text is checked for the failure reason key.
        update.noticeText = Make<Text>("NoticeText");
        MissionObjective stop = Objective(0, ObjectiveType.custom);
        Mission<MissionActions>(13, a => { }, stop);
        MissionManager.manager.setMissionWithIdAsActive(13);
        // The courier is recognised by comparing the entering collider's object with
        // armatureToCompare.
        Collider courier = Make<CapsuleCollider>("Armature");
        M_13_CourierTargetTrigger drop = Make<M_13_CourierTargetTrigger>();
        drop.armatureToCompare = courier.gameObject;

        // A collider that is not the courier leaves the objective in progress.
        drop.SendMessage("OnTriggerEnter", Make<CapsuleCollider>("Bystander"));
        Assert.Equal(ObjectiveState.inProgress, stop.objectiveState);
        drop.SendMessage("OnTriggerEnter", courier);
        Assert.Equal(ObjectiveState.failed, stop.objectiveState);
        // The notice shows the runner failure key for reason 0.
        Assert.Equal("VELVELOR_MISSIONFAILED_RUNNER_0", update.noticeText.text);
        // The mission stays active while the notice shows, and it is cleared within 3.5 seconds
        // with no completion recorded.
        Assert.NotNull(MissionManager.activeMissionObject);
        Engine.RunFor(3.5f);
        Assert.Null(MissionManager.activeMissionObject);
        Assert.False(MissionManager.manager.checkIfMissionIsCompleted(13));
    }

    // The tracka cat in M_33: the HUD toggle spawns the cat beside the player through the
    // player's sync; it becomes the current cat in the selected skin, goes to locate the target
    // that the mission set and spots it; the spawn action runs once; switching off sends it away.
    [Fact]
    public void CatToggleSpawnsTheCatWhichLocatesTheMissionTarget()
    {
        PlayerTests.Scene.World();
        GameObject playerBody = PlayerTests.Scene.Player();
        Material skin = new Material();
        // The first cat skin's material is the one the spawned cat is expected to wear.
        SkinRegistry.registry.catSkins[0].skinMaterial = skin;
        GameObject prefab = new GameObject("TrackaCat");
        // The prefab root carries the NetworkIdentity, and TrackaCat sits on the CatTech_Armature
        // child with its mesh assigned.
        prefab.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        GameObject catArmature = Child<NavMeshAgent>(prefab.transform, "CatTech_Armature").gameObject;
        catArmature.AddComponent<TrackaCat>().catMesh = catArmature.AddComponent<SkinnedMeshRenderer>();
        catArmature.AddComponent<TrackaCatEmotions>().shouldHideEmotionMarker = true;
        Toggle toggle = Make<Toggle>("CatToggle");
        Scene<TrackaCatButton>("CatButton", b =>
        {
            b.TrackaCatPrefab = prefab;
            b.catToggle = toggle;
        });
        GameObject wallace = new GameObject("Wallace");
        GameObject hideout = new GameObject("Hideout");
        hideout.transform.position = playerBody.transform.position + new Vector3(0f, 0f, 25f);
        Mission<M_33_MissionActions>(33, a =>
        {
            a.wallaceArm = wallace;
            // The only spawn option is 25 units ahead of the player along z.
            a.wallaceSpawnOptions = new[] { hideout };
        }, Objective(0, ObjectiveType.locate));
        // One frame runs before activation.
        Engine.Step();
        MissionManager.manager.setMissionWithIdAsActive(33);
        int spawned = 0;
        // catSpawnedAction counts spawns, so the checks can tell that the spawn ran exactly once.
        TrackaCatButton.shared.catSpawnedAction = delegate { spawned++; };

        // Turning the toggle on spawns a new instance, not the prefab itself, as
        // TrackaCat.currentCat, with the skin applied and the cat in the locating state.
        toggle.isOn = true;
        TrackaCat cat = TrackaCat.currentCat;
        Assert.NotNull(cat);
        Assert.NotSame(prefab, cat.transform.parent.gameObject);
        Assert.Same(skin, cat.catMesh.material);
        Assert.Equal(TrackaCatState.locating, cat.state);
        Assert.Equal(1, spawned);
        Engine.RunFor(10f);
        // After 10 seconds the cat is within followDistance of wallaceArm, and its emotion state
        // is spotting.
        Assert.True(Vector3.Distance(cat.transform.position, wallace.transform.position) <= cat.followDistance);
        Assert.Equal(TrackaCatEmotionState.spotting, cat.GetComponent<TrackaCatEmotions>().state);

        // Turning the toggle off clears currentCat after a frame without another spawn.
        toggle.isOn = false;
        Engine.Step();
        Assert.Null(TrackaCat.currentCat);
        Assert.Equal(1, spawned);
    }

    // The race bike (M_36 spawns it through BikeSpawnManager): frozen, it ignores interact; ridden,
    // the controls drive it; interact in its zone gets off, which runs the mission's get-off action
    // (M_36 fails the race with it) and takes the bike away.
    [Fact]
    public void RiddenBikeDrivesAndGettingOffRunsTheMissionsAction()
    {
        PlayerTests.Scene.World();
        GameObject prefab = new GameObject("Bike");
        // The prefab is built inactive, so BikeMovement's Awake sees bikeBody and interactTrigger.
        prefab.SetActive(false);
        BikeMovement movement = prefab.AddComponent<BikeMovement>();
        movement.bikeBody = Child<Rigidbody>(prefab.transform, "BikeBasic_body");
        movement.interactTrigger = Child<BikeInteractTrigger>(prefab.transform, "InteractZone");
        // The interact zone points back at its bike.
        movement.interactTrigger.bike = movement;
        prefab.SetActive(true);
        Make<BikeSpawnManager>().bikePrefab = prefab;
        Engine.Step();

        // Spawning sets BikeMovement.playerBike to the returned bike.
        BikeMovement bike = BikeSpawnManager.shared.spawnBikeAtPosition(Vector3.zero, Quaternion.identity);
        Assert.Same(bike, BikeMovement.playerBike);
        bike.useBike(true);
        // While frozen, pressing interact in the zone for one frame leaves the bike active.
        bike.freezeBike();
        bike.interactTrigger.playerInZone = true;
        int gotOff = 0;
        bike.getOffBikeAction = delegate { gotOff++; };
        Input.SetKey(KeyCode.F, true);
        Engine.Step();
        Input.SetKey(KeyCode.F, false);
        Assert.True(bike.bikeActive);

        bike.unFreezeBike();
        Input.SetKey(KeyCode.W, true);
        Engine.Step();
        Input.SetKey(KeyCode.W, false);
        // One frame of W after unfreezing brings the body's forward velocity to maxSpeed, to three
        // decimal places.
        Assert.Equal(bike.maxSpeed, bike.bikeBody.velocity.z, 3);

        Input.SetKey(KeyCode.F, true);
        // Holding interact for two frames in the zone runs getOffBikeAction once and clears
        // playerBike.
        Engine.Run(2);
        Assert.Equal(1, gotOff);
        Assert.Null(BikeMovement.playerBike);
    }

    static Animator PosedAgent(string name, float pose)
    {
        // Returns the Armature's Animator, whose AnimatorCustomControl drives the float "pose" to
        // the given value.
        Animator anim = Child<Animator>(new GameObject(name).transform, "Armature");
        AnimatorCustomControl control = anim.gameObject.AddComponent<AnimatorCustomControl>();
        control.customControl.type = AnimatorControlType.floatType;
        control.customControl.animatorFloatName = "pose";
        control.customControl.floatToUse = pose;
        return anim;
    }

    // M_11's first objective starts the get-up sequence instead of completing: the camera goes to
    // the downed target, and the target and the yoga civilians are forced to the idle pose.
    [Fact]
    public void Mission11StartsTheGetUpSequence()
    {
        PlayerRotation rotation = Make<PlayerRotation>();
        Animator target = PosedAgent("Target", 3f);
        // The RootJoint under the target's Armature is where the cinematic camera is expected to
        // go.
        GameObject rootJoint = Child<Transform>(target.transform, "RootJoint").gameObject;
        Animator yogi = PosedAgent("Yogi", 2f);
        MissionObjective stand = Objective(0, ObjectiveType.custom);
        Mission<M_11_MissionActions>(11, a =>
        {
            a.targetRootJoint = rootJoint;
            a.yogaCivilians = new[] { yogi.transform.parent.gameObject };
        }, stand);
        MissionManager.manager.setMissionWithIdAsActive(11);
        Engine.Step();
        // One frame after activation the yoga civilian still holds its own pose of 2.
        Assert.Equal(2f, yogi.GetFloat("pose"));

        // tryToCompleteObjective returns true, yet the objective stays in progress; it starts the
        // get-up sequence instead.
        Assert.True(MissionManager.activeMissionObject.GetComponent<MissionActions>().tryToCompleteObjective(0));
        Engine.Step();
        // After a frame the cinematic camera is on the target's root joint, and both the target
        // and the civilian are at pose 0.
        Assert.True(rotation.cinematicCameraActive);
        Assert.Same(rootJoint, rotation.cinematicCameraObject);
        Assert.Equal(0f, target.GetFloat("pose"));
        Assert.Equal(0f, yogi.GetFloat("pose"));
        Assert.Equal(ObjectiveState.inProgress, stand.objectiveState);
    }

    // M_14 may start only once missions 11, 12 and 13 are all completed.
    [Fact]
    public void Mission14NeedsMissions11To13()
    {
        MissionDetails[] earlier = new MissionDetails[3];
        for (int i = 0; i < 3; i++)
        {
            earlier[i] = Make<MissionDetails>();
            // The three earlier missions get ids 11, 12 and 13.
            earlier[i].missionId = 11 + i;
        }
        Scene<MissionManager>("MissionManager", m => m.availableMissionDetails = earlier);
        M_14_MissionPrerequisites prerequisites = Make<M_14_MissionPrerequisites>();

        // Missions 11 and 13 are marked completed directly, without playing them.
        MissionManager.manager.listOfCompletedDetails.Add(earlier[0]);
        MissionManager.manager.listOfCompletedDetails.Add(earlier[2]);
        Assert.False(prerequisites.getPrerequisitesMet());
        MissionManager.manager.listOfCompletedDetails.Add(earlier[1]);
        // The prerequisites are met only once mission 12 is completed too.
        Assert.True(prerequisites.getPrerequisitesMet());
    }

    // The local player starts at the spawn stored in the save, else at the level's spawn.
    [Fact]
    public void LevelPlacesThePlayerAtTheStoredSpawnElseTheLevelSpawn()
    {
        PlayerTests.Scene.World();
        GameObject spawn = new GameObject("PlayerSpawn");
        spawn.transform.position = new Vector3(1f, 2f, 3f);
        Scene<SinglePlayerLevel>("Level", l =>
        {
            l.playerSpawn = spawn;
            // Music is kept from auto-starting in this level.
            l.shouldAutoStartMusic = false;
        });
        Make<SpawnPointController>();
        // The player's root is the parent of the body that is returned, and that root is what gets
        // moved.
        Transform player = PlayerTests.Scene.Player().transform.parent;
        Engine.Step();
        // With no spawn stored in the save, the player starts at the level's spawn (1,2,3) and
        // becomes ScoreBoard.ownPlayer.
        Assert.Equal(spawn.transform.position, player.position);
        Assert.Same(player.gameObject, ScoreBoard.ownPlayer);

        // A spawn stored in the save takes precedence for a new controller and a new player.
        GameSaveManager.Instance.GetSpawnPointsStatus().startSpawn = new Vector3(40f, 0f, -8f);
        Make<SpawnPointController>();
        player = PlayerTests.Scene.Player().transform.parent;
        Engine.Step();
        Assert.Equal(new Vector3(40f, 0f, -8f), player.position);
    }

    /// <summary>The race canvas with its texts and tag prefabs, inside its wrapper.</summary>
    static RaceTrackCanvas RaceCanvas()
    {
        GameObject canvasObj = WrappedCanvas("RaceWrapper", "RaceTrackCanvas");
        // Shared path prefix for the lap, time and position texts and the splits group.
        const string bg = "TopLeftGroup/TopTopLeftWhiteBG/";
        foreach (string part in new[] { "Lap_Group/Lap_Ammount", "Time_Group/Time_Ammount", "Position_Group/P_Ammount" })
        {
            Child<Text>(canvasObj.transform, bg + part);
        }
        Child<Transform>(canvasObj.transform, bg + "SplitsGroup");
        // One tag object with the racer name, position and split texts serves as both the racer
        // tag and the player's tag.
        GameObject tag = new GameObject("RaceTag");
        foreach (string part in new[] { "RacerName_Text", "Position_Text", "Split_Text" })
        {
            Child<Text>(tag.transform, part);
        }
        // The canvas is deactivated before RaceTrackCanvas is added, so its Awake sees the tag
        // fields set just below.
        canvasObj.SetActive(false);
        RaceTrackCanvas canvas = canvasObj.AddComponent<RaceTrackCanvas>();
        canvas.raceTag = tag;
        canvas.playerRaceTag = tag;
        canvasObj.SetActive(true);
        return canvas;
    }

    static Text LapText(RaceTrackCanvas canvas)
    {
        return canvas.transform.Find("TopLeftGroup/TopTopLeftWhiteBG/Lap_Group/Lap_Ammount").GetComponent<Text>();
    }

    // The race canvas shows the lap and the running time.
    [Fact]
    public void RaceCanvasShowsLapAndTime()
    {
        RaceTrackCanvas canvas = RaceCanvas();
        Text time = canvas.transform.Find("TopLeftGroup/TopTopLeftWhiteBG/Time_Group/Time_Ammount").GetComponent<Text>();

        canvas.setShowing(true);
        // Starting a three-lap race shows lap "1/3".
        canvas.startRace(3);
        Assert.Equal("1/3", LapText(canvas).text);
        Engine.RunFor(1.5f);
        // At 1.5 and 1.7 seconds the time text begins with "00:01".
        Assert.StartsWith("00:01", time.text);
        Engine.RunFor(0.2f);
        Assert.StartsWith("00:01", time.text);
        canvas.setLap(2);
        Assert.Equal("2/3", LapText(canvas).text);
    }

    // The checkpoints count each racer's laps, the player's lap shows, and the first
    // racer through the finish line on the last lap wins.
    [Fact]
    public void FirstRacerToFinishAllLapsWins()
    {
        RaceTrackCanvas canvas = RaceCanvas();
        canvas.startRace(2);
        GameObject course = new GameObject("Course");
        M_36_RaceCheckPoint halfway = Child<M_36_RaceCheckPoint>(course.transform, "Halfway");
        // Halfway is a time check, and Finish is the line that counts laps.
        halfway.pointType = RaceCheckPointType.timeCheck;
        M_36_RaceCheckPoint finish = Child<M_36_RaceCheckPoint>(course.transform, "Finish");
        finish.pointType = RaceCheckPointType.finishLine;
        M_36_CheckPointList list = Scene<M_36_CheckPointList>("Race", l =>
        {
            l.numberOfLaps = 2;
            // The course is parented into the list before its Awake, so the list can reach both
            // checkpoints.
            course.transform.SetParent(l.transform);
        });
        int wins = 0;
        list.raceWonAction = delegate { wins++; };

        Rigidbody body = Make<Rigidbody>("BikeBasic_body");
        BikeMovement bike = Scene<BikeMovement>("PlayerBike", b => b.bikeBody = body);
        // The body is a child of the player bike, so its collider with BikeCollisionPart stands
        // for the player's bike.
        body.transform.SetParent(bike.transform);
        Collider playerPart = body.gameObject.AddComponent<BoxCollider>();
        body.gameObject.AddComponent<BikeCollisionPart>();
        M_36_BikeAgent rival = Scene<M_36_BikeAgent>("Rival", r =>
        {
            r.gameObject.AddComponent<Rigidbody>();
            r.bikeBodyTransform = Child<Transform>(r.transform, "Body");
            r.frontSuspensionTransform = Child<Transform>(r.transform, "Suspension");
            Child<NavMeshAgent>(r.transform, "NavMeshObj");
        });
        // The rival's collider sits on its root object, the key used in racerTracker.
        Collider rivalCollider = rival.gameObject.AddComponent<BoxCollider>();

        for (int lap = 1; lap <= 2; lap++)
        {
            // In each lap the rival passes both checkpoints before the player.
            foreach (Collider racer in new[] { rivalCollider, playerPart })
            {
                halfway.SendMessage("OnTriggerEnter", racer);
                finish.SendMessage("OnTriggerEnter", racer);
            }
            // The finish line's count for the rival equals the lap just run.
            Assert.Equal(lap, finish.racerTracker[rivalCollider.gameObject]);
            // No win after lap 1; after lap 2 the rival finishes first, and the win fires once.
            Assert.Equal(lap == 1 ? 0 : 1, wins);
            if (lap == 1)
            {
                // After the player's first pass of the finish, the lap text shows "2/2".
                Assert.Equal("2/2", LapText(canvas).text);
            }
        }
        Assert.Same(rival.gameObject, list.raceWinner);
        // The finished list holds the bike objects in finishing order, the rival and then the
        // player's bike, not the player's body collider.
        Assert.Equal(new[] { rival.gameObject, bike.gameObject }, list.finishedRaceList);
    }
}
