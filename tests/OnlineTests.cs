/*
 * Drives the multiplayer service, the online manager and the PC multiplayer menus frame by frame
 * through Engine.Step, Run and RunFor, then checks the states, events, lobby data, broadcasts and
 * active scenes that result. The service tests share the events list, which the handler attached
 * in MakeService fills in arrival order and which tests clear before the part they check. Every
 * menu test starts with MakeMenus, which builds each scene object inactive, sets its fields, wakes
 * it and finally opens the multiplayer menu. FriendLobby and Broadcaster create other players'
 * Steam lobbies and LAN broadcasts, which the game list and the lobby then discover.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PlatformLayer;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using MP = PLO_MultiPlayerService;
using EType = PL_MPServiceChangedEvent.EType;

/// <summary>Online and lobbies: the platform online layer, the Steam lobbies, LAN and the multiplayer menus.</summary>
public class OnlineTests : EngineTest
{
    // ---- 16. Platform online layer ----

    List<EType> events = new List<EType>();

    /// <summary>
    /// Makes a PLManager before the service and subscribes to the service's change event, so every
    /// event type it raises lands in events in order.
    /// </summary>
    MP MakeService()
    {
        Make<PLManager>();
        MP service = Make<MP>();
        // xUnit builds a new class instance per test, so events starts empty in each test and only
        // collects this one service's events.
        service.Event_OnServiceChanged += (s, e) => events.Add(e.Type);
        return service;
    }

    [Fact]
    public void OnlineManagerReportsItsStateAndEndpoint_ServiceInitialisesAndReportsEvents()
    {
        // Initialising and then starting a lobby session should move the connection state exactly
        // once, to Online, and leave the service as lobby owner with InitialisationComplete
        // followed by LobbySession_MemberListChanged.
        MP service = MakeService();
        PL_OnlineManager online = Make<PL_OnlineManager>();
        var changes = new List<PL_OnlineManager.EConnectionState>();
        online.Event_OnConnectionChanged += (m, last, now) => changes.Add(now);

        service.InitialiseAsync(7777);
        // One frame passes between initialising and starting the session here;
        // Matchmaking_ACancelReturnsToTheSession_AFailedStartIsAnError issues both calls before
        // any frame and still reaches LobbySession_Owner.
        Engine.Step();
        service.StartLobbySessionAsync(false, null);
        Engine.Run(2);

        Assert.Equal(new[] { PL_OnlineManager.EConnectionState.Online }, changes);
        Assert.Same(service, PLManager.Get().OnlineManager.MultiplayerService);
        Assert.Equal(MP.EState.LobbySession_Owner, service.CurrentState);
        Assert.Equal(new[] { EType.InitialisationComplete, EType.LobbySession_MemberListChanged }, events);

        // No frame is stepped between the create call, which answers Creating, and the check,
        // which must already answer Valid.
        Assert.Equal(PL_OnlineManager.EEndPointStatus.Creating, online.NetworkEndPoint_CreateAsync(SPLO_EndPointDescriptor.CreateLoopbackDescriptor(7777)));
        Assert.Equal(PL_OnlineManager.EEndPointStatus.Valid, online.NetworkEndPoint_CheckStatus());
        // The current endpoint is an IPEndPoint, so the cast holds; it must be a loopback address
        // on the requested port 7777.
        var endPoint = (IPEndPoint)online.NetworkEndPoint_GetCurrent();
        Assert.True(IPAddress.IsLoopback(endPoint.Address));
        Assert.Equal(7777, endPoint.Port);
    }

    [Fact]
    public void Endpoint_AnInvalidDescriptorIsRefusedAndLeavesThePendingRequest()
    {
        // The first request, for loopback port 25025, is pending when an invalid descriptor
        // arrives; the refusal must not replace it, so the later check still yields port 25025.
        Make<PLManager>();
        PL_OnlineManager online = Make<PL_OnlineManager>();

        online.NetworkEndPoint_CreateAsync(SPLO_EndPointDescriptor.CreateLoopbackDescriptor(25025));
        Assert.Equal(PL_OnlineManager.EEndPointStatus.Error_Request_InvalidDescriptor, online.NetworkEndPoint_CreateAsync(SPLO_EndPointDescriptor.Invalid));

        online.NetworkEndPoint_CheckStatus();
        Assert.Equal(25025, ((IPEndPoint)online.NetworkEndPoint_GetCurrent()).Port);
    }

    [Fact]
    public void Matchmaking_ACancelReturnsToTheSession_AFailedStartIsAnError()
    {
        MP service = MakeService();
        service.InitialiseAsync(7777);
        service.StartLobbySessionAsync(false, null);
        Engine.Run(3);
        // Clears the initialisation and member-list events so that only the matchmaking events
        // that follow are compared.
        events.Clear();

        service.LobbyOwner_FindGame_Start(new PLO_MatchmakingOptions());
        // Cancelling straight after starting, before any frame, is expected to report
        // FindGameFailed and leave the service in LobbySession_Owner.
        service.LobbyOwner_FindGame_Cancel();
        Engine.Run(3);
        Assert.Equal(MP.EState.LobbySession_Owner, service.CurrentState);
        Assert.Equal(new[] { EType.LobbySession_Owner_FindGameFailed }, events);

        // Finding players fails to start on this platform.
        service.GameLobbyHost_FindPlayers_Start(new PLO_MatchmakingOptions());
        // One frame is enough for the failed start to show; events[1] is read because events[0]
        // still holds the FindGameFailed event from the cancel.
        Engine.Step();
        Assert.Equal(MP.EState.Error_GameSession_Host_FindingPlayers, service.CurrentState);
        Assert.True(service.CurrentStateIsError());
        Assert.Equal(EType.GameSession_Host_FindPlayersFailed, events[1]);
    }

    [Fact]
    public void FullShutdown_DropsQueuedWorkAndIsSilent()
    {
        MP service = MakeService();
        service.InitialiseAsync(7777);
        Engine.Step();
        service.StartLobbySessionAsync(false, null);
        // The lobby session start is still queued when events is cleared, so its member-list event
        // must not show up after the shutdown either.
        events.Clear();

        // After four frames the shutdown must have finished, with the state back to Uninitialised,
        // the shutdown flag cleared and no events raised at all.
        service.ForceFullShutdown();
        Engine.Run(4);

        Assert.Equal(MP.EState.Uninitialised, service.CurrentState);
        Assert.False(service.IsPerformingAFullShutdown);
        Assert.Empty(events);
    }

    // ---- The main menu scene's multiplayer part, as the scene holds it ----

    MultiplayerMenu_PC menu;
    /// <summary>
    /// These fields are filled by MakeMenus and read by the menu tests that follow it.
    /// </summary>
    MultiplayerEntryScreen_PC entry;
    MultiplayerGameSettings_PC settings;
    MultiplayerMapMenu mapMenu;
    MultiplayerGameList_PC gameList;
    MultiplayerLobby_PC lobby;
    MultiplayerGamePreview_PC preview;
    MainMenuLoadingScreen loading;

    /// <summary>A child at the given path under root, made with the parents it needs.</summary>
    static GameObject At(GameObject root, string path)
    {
        return ChildAtPath(root.transform, path).gameObject;
    }

    /// <summary>Adds a component to an inactive object, lets the caller set its fields, then activates it (Awake sees the fields).</summary>
    static T Scene<T>(string name, System.Action<T> setFields, params System.Type[] before) where T : Component
    {
        var go = new GameObject(name);
        // Keeping the object inactive while components are added delays their wake-up until
        // setFields has run, so Awake already sees the assigned fields.
        go.SetActive(false);
        // Extra components such as Animator go on before T and before setFields runs, so both T
        // and the setter can reach them on the same object.
        foreach (System.Type t in before) go.AddComponent(t);
        T c = go.AddComponent<T>();
        setFields(c);
        go.SetActive(true);
        return c;
    }

    static MultiplayerMap Map(MapCode code, string scene, MultiplayerGameType type)
    {
        // Each map offers exactly one game type; MakeMenus registers three deathMatch maps and one
        // royale map, so a deathMatch map picker shows three.
        return new MultiplayerMap { mapCode = code, sceneName = scene, displayNameStringID = "map_" + code, availableGameTypes = new[] { type } };
    }

    static GameObject Template(string name, string[] textPaths, System.Type component)
    {
        // Builds a list row template: a Button on the root, a Text at each given child path, and
        // one extra component type on the root.
        var go = new GameObject(name);
        go.AddComponent<Button>();
        foreach (string p in textPaths) At(go, p).AddComponent<Text>();
        go.AddComponent(component);
        return go;
    }

    void MakeMenus()
    {
        // The platform scenes stay loaded when the game changes scene.
        foreach (System.Type t in new[] { typeof(PL_UpdateFirst), typeof(PL_LocalisationManager), typeof(PLManager), typeof(PL_IdentityManager),
            typeof(PLID_ControllerManager), typeof(PLID_UserManager), typeof(PLUI_ButtonHelpBar) })
            Object.DontDestroyOnLoad(new GameObject(t.Name).AddComponent(t).gameObject);
        // The save manager is created and loaded from its own default data, so settings and
        // loadout code start from the default multiplayer setup.
        GameSaveManager.CreateInstance();
        GameSaveManager.Instance.DeserialiseSaveDataFromBytes(GameSaveManager.Instance.GetDefaultSaveDataAsBytes());
        // A single pistol weapon and a single grenade with id 1 are registered; the lobby's
        // PickupLoadout value of "6,1" relies on this grenade.
        Make<WeaponRegistry>().weaponArray = new[] { new Weapon { weaponName = "Pistol", weaponClass = WeaponType.pistol } };
        Make<GrenadeRegistry>().grenadeArray = new[] { new Grenade { id = 1 } };
        Make<SteamManager>();
        Make<SteamInterface>();
        // The NetworkManager object gets a LanGameDiscovery before NetworkManager_Custom; the
        // tests later read the host's broadcast through
        // NetworkManager_Custom.netManager.discovery.
        var nm = new GameObject("NetworkManager");
        nm.AddComponent<LanGameDiscovery>();
        nm.AddComponent<NetworkManager_Custom>();
        // The MainMenu component is created disabled, so Unity runs none of its per-frame updates.
        Scene<MainMenu>("MainMenu", m => m.enabled = false);
        // The loading screen gets an Animator and a Text child; the match-start tests call its
        // finishedFade method themselves to let a level load go on.
        loading = Scene<MainMenuLoadingScreen>("LoadingScreen", l => l.loadInText = At(l.gameObject, "Text").AddComponent<Text>(), typeof(Animator));

        Scene<MenuToast>("Toast", t => t.messageText = At(t.gameObject, "Text").AddComponent<Text>(), typeof(Animator));
        menu = Scene<MultiplayerMenu_PC>("MultiplayerMenu", m => { }, typeof(Animator));
        entry = Scene<MultiplayerEntryScreen_PC>("Entry", e =>
        {
            e.deathMatchGroup = At(e.gameObject, "DM").AddComponent<CanvasGroup>();
            e.royaleGroup = At(e.gameObject, "Royale").AddComponent<CanvasGroup>();
        });
        settings = Scene<MultiplayerGameSettings_PC>("Settings", c =>
        {
            c.maps = new[] { Map(MapCode.market, "LEVEL01", MultiplayerGameType.deathMatch), Map(MapCode.tears, "LEVEL04_Tears", MultiplayerGameType.deathMatch),
                Map(MapCode.autoshow, "MP_03_AutoShow", MultiplayerGameType.deathMatch), Map(MapCode.MainArea, "Main_StartingArea", MultiplayerGameType.royale) };
            c.killLimitSlider = At(c.gameObject, "KillLimit").AddComponent<Slider>();
            c.civCountSlider = At(c.gameObject, "CivCount").AddComponent<Slider>();
            // A Unity Slider clamps its value to [minValue, maxValue] and maxValue defaults to 1,
            // so both maxima are raised to 100 to let values such as 25 and 40 stick.
            c.killLimitSlider.maxValue = c.civCountSlider.maxValue = 100;
        });
        // The map picker sits on the "Maps" child, with a TextButton Text beside it and a MapImage
        // Image beneath it.
        var mapParent = new GameObject("MapPicker");
        At(mapParent, "TextButton").AddComponent<Text>();
        At(mapParent, "Maps/MapImage").AddComponent<Image>();
        mapMenu = At(mapParent, "Maps").AddComponent<MultiplayerMapMenu>();

        gameList = Scene<MultiplayerGameList_PC>("GameList", g =>
        {
            g.sortGroup = At(g.gameObject, "Sort").AddComponent<CanvasGroup>();
            g.listParent = At(g.gameObject, "Content").transform;
            // The row template carries six Text children; Rows and Text read Text_GameName from
            // the rows built from it.
            g.gameListItem = Template("GameRow", new[] { "Text_GameName", "Text_MapName", "Text_CivCount", "Text_PlayerCount", "Mode_Wrapper/Text_Mode", "Status_Wrapper/Text_Status" }, typeof(MPJoinGameListItem_PC));
        });
        lobby = Scene<MultiplayerLobby_PC>("Lobby", l =>
        {
            // The lobby's own discovery listens on port 47778, the port the LAN host tests
            // broadcast a guest on, while LAN games use Broadcaster's default 47777.
            var discovery = At(l.gameObject, "ClientDiscovery").AddComponent<LanGameDiscovery>();
            discovery.broadcastPort = 47778;
            l.clientDiscovery = discovery;
            l.customiseButton = At(l.gameObject, "Customise").AddComponent<Button>();
            l.beginButton = At(l.gameObject, "Begin").AddComponent<Button>();
            // Begin starts disabled; the lobby tests expect it to turn on when a second member is
            // present and off again when that member leaves.
            l.beginButton.interactable = false;
            l.playerListParent = At(l.gameObject, "Players").transform;
            // The player row template has a Text under NameButton and an Animator under
            // BaseState_Wrapper, plus the PlayerListItem_PC component.
            var row = new GameObject("PlayerRow");
            At(row, "NameButton/Text").AddComponent<Text>();
            At(row, "BaseState_Wrapper").AddComponent<Animator>();
            row.AddComponent<PlayerListItem_PC>();
            l.playerLabelPrefab = row;
        }, typeof(Animator));
        var previewGroup = new GameObject("PreviewGroup");
        previewGroup.AddComponent<CanvasGroup>();
        GameObject previewObject = At(previewGroup, "Preview");
        // The preview object stays inactive while its children and component are added, and is
        // activated only once weaponListItem is assigned.
        previewObject.SetActive(false);
        previewObject.AddComponent<Animator>();
        const string details = "GameDetails_Group/Mask_Details/Details_Layout/";
        // Both the StartingAmmo and Pickups groups get a loadout content container and five ammo
        // count Texts, one per ammo kind.
        foreach (string group in new[] { "StartingAmmo_Group/", "Pickups_Group/" })
        {
            At(previewObject, group + "Scroll_Panel_Loadout/ScrollArea/Content");
            foreach (string ammo in new[] { "Grenade", "Pistol", "Rifle", "Sniper", "Special" })
                At(previewObject, group + "Panel_StartingAmmo/ScrollArea/Content/" + ammo + "Ammo/Details/Text_Ammount").AddComponent<Text>();
        }
        foreach (string text in new[] { "Text_GameType", "Text_MapName", "Details_Row/Object_Kills/Text_Ammount", "Details_Row/Object_CivCount/Text_Ammount" })
            At(previewObject, details + text).AddComponent<Text>();
        At(previewObject, details + "Button_Customise").AddComponent<Button>();
        At(previewObject, details + "MapImageWrapper/MapImage").AddComponent<Image>();
        preview = previewObject.AddComponent<MultiplayerGamePreview_PC>();
        preview.weaponListItem = Template("WeaponRow", new[] { "WeaponDetails/Text_WeaponName" }, typeof(Image));
        At(preview.weaponListItem, "WeaponDetails/Image_Weapon").AddComponent<Image>();
        previewObject.SetActive(true);
        Engine.Run(2);
        menu.startMultiplayerMenu();
    }

    /// <summary>
    /// Fails on the first captured log line that contains "Exception"; Assert.Null shows that line
    /// in the failure.
    /// </summary>
    void NoExceptions() { Assert.Null(log.FirstOrDefault(l => l.Contains("Exception"))); }

    /// <summary>
    /// Drops entries that compare equal to null, which for Unity objects includes destroyed rows,
    /// so counts and indexes only cover live rows.
    /// </summary>
    List<MPJoinGameListItem_PC> Rows() { return gameList.listItems.Where(r => r != null).ToList(); }

    /// <summary>
    /// transform.Find returns null for a missing path, so a wrong path throws here rather than
    /// failing an assertion.
    /// </summary>
    static string Text(Component c, string path) { return c.transform.Find(path).GetComponent<Text>().text; }

    /// <summary>A LAN game's broadcast, as NetworkManager_Custom.startBroadcastingLan writes it.</summary>
    static string LanGame(string name, MapCode map, string players, LobbyGameStatus status)
    {
        // The name, map code and player list are inserted among fixed fields, with the status as
        // its enum's integer last; several players are joined with '&', as "Dan&Fay" shows in
        // LanClient_HostDataRefreshesTheMembers_ASilentHostEmptiesTheRoom.
        return "NetworkManager:localhost:7777:" + name + "|40|" + (int)map + "|30,30,10,3,10,60,60,20,5,2|||0|15|" + players + "|" + (int)status;
    }

    static NetworkDiscovery Broadcaster(string data, int port = 47777)
    {
        // Each call makes a separate NetworkDiscovery server that keeps broadcasting data on the
        // given port until StopBroadcast is called.
        var d = new GameObject("OtherMachine").AddComponent<NetworkDiscovery>();
        d.broadcastPort = port;
        d.broadcastData = data;
        d.Initialize();
        d.StartAsServer();
        return d;
    }

    static CSteamID FriendLobby(string friend, MultiplayerGameType type, LobbyGameStatus status)
    {
        // Adds a Steam user and a public lobby of eight slots owned by that user, then writes the
        // lobby data keys that the game list reads.
        CSteamID owner = SteamHost.AddUser(friend);
        CSteamID id = SteamHost.CreateLobby(owner, ELobbyType.k_ELobbyTypePublic, 8);
        // LobbyName becomes the row's Text_GameName, for example "Ann's Game", while GameType and
        // GameStatus hold the integer values of their enums.
        var data = new Dictionary<string, string> { { "LobbyName", friend + "'s Game" }, { "CivCount", "40" }, { "MapCode", type == MultiplayerGameType.royale ? "4" : "0" },
            { "AmmoData", "30,30,10,3,10,60,60,20,5,2" }, { "StartingLoadout", "1,0" }, { "PickupLoadout", "3,0" }, { "GameType", ((int)type).ToString() },
            { "KillLimit", "15" }, { "GameStatus", ((int)status).ToString() }, { "HostId", owner.ToString() } };
        foreach (var kv in data) SteamHost.SetLobbyData(id, kv.Key, kv.Value);
        return id;
    }

    // ---- 12. Mode choice and game list ----

    [Fact]
    public void ModeButtonsShowTheirScreen_ListFillsFromSteamLobbiesAndLanBroadcasts()
    {
        MakeMenus();

        // The royale button shows the royale group at alpha 1, hides the deathMatch group and sets
        // the menu animator's GameEntry flag.
        menu.ButtonPressTypeT42Royale();
        Assert.Equal(1f, entry.royaleGroup.alpha);
        Assert.Equal(0f, entry.deathMatchGroup.alpha);
        Assert.True(menu.menuAnim.GetBool("GameEntry"));

        FriendLobby("Ann", MultiplayerGameType.royale, LobbyGameStatus.inLobby);
        FriendLobby("Bob", MultiplayerGameType.royale, LobbyGameStatus.inGame);
        FriendLobby("Cat", MultiplayerGameType.deathMatch, LobbyGameStatus.inLobby);
        menu.ButtonPressFindGame();
        Engine.Run(3);
        // Of the three lobbies only Ann's is listed: Bob's is in game and Cat's is deathMatch
        // while the royale type is chosen.
        Assert.Equal(new[] { "Ann's Game" }, Rows().Select(r => Text(r, "Text_GameName")));

        menu.ToggleSelectLan(true);
        NetworkDiscovery host = Broadcaster(LanGame("Dan's Game", MapCode.market, "Dan", LobbyGameStatus.inLobby));
        Engine.RunFor(2.5f);
        // After switching to LAN only Dan's broadcast row remains, so the Steam row must have been
        // removed; the kill limit of 15 is read from the broadcast.
        MPJoinGameListItem_PC row = Assert.Single(Rows());
        Assert.Equal("Dan's Game", Text(row, "Text_GameName"));
        Assert.True(row.GetComponent<Button>().interactable);
        Assert.Equal(15, row.gameData.iKillLimit);

        host.StopBroadcast();
        // Five seconds with no broadcast must be enough for the LAN row to be dropped.
        Engine.RunFor(5f);
        Assert.Empty(Rows());
        NoExceptions();
    }

    // ---- 13. Lobby ----

    [Fact]
    public void SteamHostHasTheLocalRow_AFriendJoinsAndBeginOpens()
    {
        MakeMenus();
        menu.ButtonPressCreateGame();
        Engine.Run(3);
        Assert.True(lobby.inRoom);
        // Creating a game puts the local Steam persona alone in the player list, with Begin still
        // disabled.
        Assert.Equal(new[] { SteamFriends.GetPersonaName() }, lobby.playerList.Select(p => p.playerName));
        Assert.False(lobby.beginButton.interactable);
        // Only the hosted lobby exists in the Steam host here, so index 0 of the list is that
        // lobby.
        SteamMatchmaking.RequestLobbyList();
        CSteamID hosted = SteamMatchmaking.GetLobbyByIndex(0);
        Assert.Equal(SteamUser.GetSteamID().ToString(), SteamMatchmaking.GetLobbyData(hosted, "HostId"));
        // The default pickups that the registries hold are grenade 1 alone: a member reads "type,id".
        Assert.Equal("6,1", SteamMatchmaking.GetLobbyData(hosted, "PickupLoadout"));

        CSteamID eve = SteamHost.AddUser("Eve");
        // Eve joining adds a second row and enables Begin; her leaving removes the row and
        // disables Begin again.
        SteamHost.Join(hosted, eve);
        Engine.Run(2);
        Assert.Equal(new[] { SteamFriends.GetPersonaName(), "Eve" }, lobby.playerList.Select(p => p.playerName));
        Assert.True(lobby.beginButton.interactable);

        SteamHost.Leave(hosted, eve);
        Engine.Run(2);
        Assert.Single(lobby.playerList);
        Assert.False(lobby.beginButton.interactable);
        NoExceptions();
    }

    [Fact]
    public void SteamClient_TheHostLeavingEmptiesTheRoom()
    {
        MakeMenus();
        CSteamID annsLobby = FriendLobby("Ann", MultiplayerGameType.deathMatch, LobbyGameStatus.inLobby);
        menu.ButtonPressTypeDeathMatch();
        menu.ButtonPressFindGame();
        Engine.Run(3);
        // Clicking the only listed row joins Ann's lobby as a Steam client.
        Assert.Single(Rows()).GetComponent<Button>().onClick.Invoke();
        Engine.Run(3);
        Assert.Equal(LobbyType.client, lobby.type);
        // The member order is not fixed, so OrderBy(n != "Ann") sorts by false before true and
        // puts Ann first before comparing.
        Assert.Equal(new[] { "Ann", SteamFriends.GetPersonaName() }, lobby.playerList.Select(p => p.playerName).OrderBy(n => n != "Ann"));

        // When the owner leaves, the client must leave the room too, which empties the player list
        // and leaves the lobby with zero members.
        SteamHost.Leave(annsLobby, SteamHost.GetLobbyOwner(annsLobby));
        Engine.Run(2);
        Assert.False(lobby.inRoom);
        Assert.Empty(lobby.playerList);
        Assert.Equal(0, SteamMatchmaking.GetNumLobbyMembers(annsLobby));
        NoExceptions();
    }

    [Fact]
    public void LanHost_AGuestAppearsByBroadcast_AndIsDroppedWhenSilent()
    {
        MakeMenus();
        menu.ButtonPressCreateLANGame();
        Engine.Run(2);
        Assert.Single(lobby.playerList);

        // A guest broadcast of "Guest|1234" on the lobby's port 47778 must appear as the second
        // player within 1.5 seconds and enable Begin.
        NetworkDiscovery guest = Broadcaster("Guest|1234", 47778);
        Engine.RunFor(1.5f);
        Assert.Equal("Guest", lobby.playerList[1].playerName);
        Assert.True(lobby.beginButton.interactable);
        // The host's own broadcast ends with its player list string followed by one more field of
        // "0".
        Assert.EndsWith("|" + lobby.getPlayerListAsString() + "|0", NetworkManager_Custom.netManager.discovery.broadcastData);

        guest.StopBroadcast();
        // Seven silent seconds must be enough for the guest to be dropped, leaving the host alone
        // and Begin disabled.
        Engine.RunFor(7f);
        Assert.Single(lobby.playerList);
        Assert.False(lobby.beginButton.interactable);
        NoExceptions();
    }

    [Fact]
    public void LanClient_HostDataRefreshesTheMembers_ASilentHostEmptiesTheRoom()
    {
        MakeMenus();
        menu.ButtonPressTypeDeathMatch();
        menu.ToggleSelectLan(true);
        NetworkDiscovery host = Broadcaster(LanGame("Dan's Game", MapCode.tears, "Dan", LobbyGameStatus.inLobby));
        Engine.RunFor(1.5f);
        // Clicking the LAN row joins Dan's game as a lanClient.
        Assert.Single(Rows()).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(LobbyType.lanClient, lobby.type);

        // The broadcast is stopped, given new data with Fay added and restarted, so the client
        // hears the updated member list.
        host.StopBroadcast();
        host.broadcastData = LanGame("Dan's Game", MapCode.tears, "Dan&Fay", LobbyGameStatus.inLobby);
        host.StartAsServer();
        Engine.RunFor(2f);
        // Skip(1) leaves out the first entry of the player list; the rest must match the host's
        // list of Dan and Fay in that order.
        Assert.Equal(new[] { "Dan", "Fay" }, lobby.playerList.Skip(1).Select(p => p.playerName));
        Assert.Equal(MapCode.tears, lobby.hostGameData.eMapCode);

        host.StopBroadcast();
        // Nine silent seconds must be enough for the client to leave the room and clear its list.
        Engine.RunFor(9f);
        Assert.False(lobby.inRoom);
        Assert.Empty(lobby.playerList);
        NoExceptions();
    }

    // ---- 14. Match start ----

    [Fact]
    public void LanHostHostsTheMapScene_OnlineHostPublishesItsMatch()
    {
        MakeMenus();
        menu.ButtonPressTypeDeathMatch();
        menu.ButtonPressCreateLANGame();
        // A guest is broadcast so the host has a second member before Begin is pressed.
        Broadcaster("Guest|1234", 47778);
        Engine.RunFor(1.5f);
        menu.ButtonPressBeginGame();
        // The fade-finished callback is called directly, after which the chosen deathMatch map
        // scene, LEVEL01, should become active with a running server.
        loading.finishedFade();
        Engine.RunFor(1.5f);
        Assert.Equal("LEVEL01", SceneManager.GetActiveScene().name);
        Assert.True(NetworkServer.active);
        Assert.Equal(GameType.server, ApplicationModel.gameType);
        // Once the match starts, the host's LAN broadcast must end with the inGame status value.
        Assert.EndsWith("|" + (int)LobbyGameStatus.inGame, NetworkManager_Custom.netManager.discovery.broadcastData);
        NoExceptions();
    }

    [Fact]
    public void OnlineHost_MakesAMatchAndPublishesItToTheLobby()
    {
        MakeMenus();
        menu.ButtonPressTypeDeathMatch();
        menu.ButtonPressCreateGame();
        Engine.Run(3);
        SteamMatchmaking.RequestLobbyList();
        CSteamID hosted = SteamMatchmaking.GetLobbyByIndex(0);
        // Eve joins because Begin is only enabled when the lobby holds a second member.
        SteamHost.Join(hosted, SteamHost.AddUser("Eve"));
        Engine.Run(2);

        menu.ButtonPressBeginGame();
        loading.finishedFade();
        Engine.RunFor(1.5f);
        // The host writes the match's network id into the Steam lobby as MatchNetworkID, which
        // lobby members read to join.
        Assert.Equal((ulong)NetworkManager_Custom.netManager.matchInfo.networkId, ulong.Parse(SteamMatchmaking.GetLobbyData(hosted, "MatchNetworkID")));
        Assert.True(NetworkServer.active);
        Assert.Equal("LEVEL01", SceneManager.GetActiveScene().name);
        NoExceptions();
    }

    [Fact]
    public void LobbyMember_JoinsTheMatchTheHostPublishes_LosingTheHostLeavesTheLobby()
    {
        MakeMenus();
        CSteamID annsLobby = FriendLobby("Ann", MultiplayerGameType.deathMatch, LobbyGameStatus.inLobby);
        menu.ButtonPressTypeDeathMatch();
        menu.ButtonPressFindGame();
        Engine.Run(3);
        Rows()[0].GetComponent<Button>().onClick.Invoke();
        Engine.Run(3);

        var match = NetworkHost.CreateMatch("Ann's Game", 8);
        // Ann publishing a match id in her lobby data must put the joined member into the joining
        // state within two frames.
        SteamHost.SetLobbyData(annsLobby, "MatchNetworkID", ((ulong)match).ToString());
        Engine.Run(2);
        Assert.Equal(OnlineConnectionState.joining, lobby.connectionState);
        loading.finishedFade();
        Engine.RunFor(1.5f);
        Assert.Equal(GameType.client, ApplicationModel.gameType);
        Assert.Equal(match, NetworkManager_Custom.netManager.matchInfo.networkId);
        Assert.Equal("LEVEL01", SceneManager.GetActiveScene().name);

        // Dropping the client must bring the player back to MainMenu and out of Ann's lobby,
        // leaving it with zero members.
        NetworkHost.DropClient();
        Engine.Run(3);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SteamMatchmaking.GetNumLobbyMembers(annsLobby));
        NoExceptions();
    }

    // ---- 15. Match settings ----

    [Fact]
    public void SettingsSaveOrCancel_PreviewShowsTheGame_MapPickerCyclesAndWraps()
    {
        MakeMenus();
        menu.ButtonPressTypeDeathMatch();
        menu.ButtonPressCreateLANGame();
        Engine.Run(2);
        const string details = "GameDetails_Group/Mask_Details/Details_Layout/";
        // The preview shows the default setup before anything is saved: a kill limit of 10, a
        // civilian count of 50 and one starting loadout entry.
        Assert.Equal("10", Text(preview, details + "Details_Row/Object_Kills/Text_Ammount"));
        Assert.Equal("50", Text(preview, details + "Details_Row/Object_CivCount/Text_Ammount"));
        Assert.Equal(1, preview.transform.Find("StartingAmmo_Group/Scroll_Panel_Loadout/ScrollArea/Content").childCount);

        mapMenu.resetOptions();
        // Only the three deathMatch maps are visible; the royale map is left out.
        Assert.Equal(3, mapMenu.visibleMaps.Count);
        var scenes = new List<string>();
        // Starting from LEVEL01, three switches go Tears, AutoShow and back to LEVEL01, showing
        // the picker wraps around.
        for (int i = 0; i < 3; i++) { mapMenu.switchImages(); scenes.Add(mapMenu.mapSceneName); }
        Assert.Equal(new[] { "LEVEL04_Tears", "MP_03_AutoShow", "LEVEL01" }, scenes);
        // A fourth switch selects Tears again, which is the map the save must record.
        mapMenu.switchImages();

        settings.killLimitSlider.value = 25;
        // Saving stores kill limit 25 and map Tears in the save data, the current game data, the
        // preview text and the LAN broadcast.
        settings.saveMatchSettingsPressed();
        Engine.RunFor(1.5f);
        Assert.Equal(25, GameSaveManager.Instance.GetMultiplayerSetupStatus().iKillLimit);
        Assert.Equal(MapCode.tears, MultiplayerGameSettings.currentGameData.eMapCode);
        Assert.Equal("25", Text(preview, details + "Details_Row/Object_Kills/Text_Ammount"));
        Assert.Contains("|" + (int)MapCode.tears + "|", NetworkManager_Custom.netManager.discovery.broadcastData);

        settings.killLimitSlider.value = 40;
        // Cancelling must drop the unsaved 40 and restore the slider and game data to the saved
        // 25.
        settings.cancelMatchSettingsPressed();
        Assert.Equal(25f, settings.killLimitSlider.value);
        Assert.Equal(25, MultiplayerGameSettings.currentGameData.iKillLimit);
        NoExceptions();
    }

    static WeaponSelectionToggle LoadoutToggle(WeaponType type, bool selected)
    {
        var go = new GameObject(type + "Toggle");
        At(go, "WeaponDetails").AddComponent<Animator>();
        WeaponSelectionToggle toggle = go.AddComponent<WeaponSelectionToggle>();
        toggle.isLoadout = true;
        toggle.weapDes = new WeaponDesignation(type, 0);
        // The toggle is built as a loadout toggle for one weapon type and starts in the given
        // selected state.
        toggle.setSelectedFromInitial(selected);
        return toggle;
    }

    [Fact]
    public void Settings_LoadoutTogglesKeepOneToThreeWeapons()
    {
        MakeMenus();
        // The knife starts selected and the sniper not; the default loadout is full, so selecting
        // the sniper is refused until the knife is removed.
        WeaponSelectionToggle knife = LoadoutToggle(WeaponType.melee, true), sniper = LoadoutToggle(WeaponType.sniper, false);

        sniper.toggleSelected();
        Assert.False(sniper.selected);
        knife.toggleSelected();
        sniper.toggleSelected();
        Assert.False(knife.selected);
        Assert.True(sniper.selected);

        settings.saveMatchSettingsPressed();
        // The saved loadout lists pistol, rifle and sniper, so the knife was swapped out for the
        // sniper and the weapon count stayed at three.
        Assert.Equal(new[] { WeaponType.pistol, WeaponType.rifle, WeaponType.sniper }, GameSaveManager.Instance.GetMultiplayerSetupStatus().loadOut.Select(d => d.type));
        NoExceptions();
    }
}
