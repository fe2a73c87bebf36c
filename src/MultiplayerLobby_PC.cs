/*
 * Runs the PC multiplayer lobby screen for four lobby kinds: LAN host and client over
 * NetworkDiscovery, and online host and client through a Steam lobby plus the UNET matchmaker.
 * initUI sets up the local player, shows the host-only buttons and starts the matching lobby or
 * discovery. Players then arrive through the setLan/setSteam entry methods, each adding to
 * playerList, creating a label in itemList and re-checking the begin button. A repeating timer
 * drops silent LAN peers and backs a LAN client out when the host goes quiet. Starting or joining
 * a match copies game settings into ApplicationModel and NetworkManager_Custom behind the loading
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.UI;

public class MultiplayerLobby_PC : MonoBehaviour
{
	private const float playerTimeOut = 5f;

	private const float hostTimeOut = 7f;

	private const int onlineJoinRetryMax = 2;

	/// <summary>
	/// Set in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static MultiplayerLobby_PC shared;

	public NetworkDiscovery clientDiscovery;

	public LobbyType type;

	public LobbyGameStatus lobbyStatus;

	public OnlineConnectionState connectionState;

	public Button customiseButton;

	public Button beginButton;

	private Animator settingsAnim;

	public bool inRoom;

	public string hostAddress;

	public string hostPort;

	public MultiplayerGameData hostGameData;

	/// <summary>
	/// The local player, added by setPlayerDetails; the LAN timeout sweep skips it by reference.
	/// </summary>
	public LobbyPlayer thisPlayer;

	/// <summary>
	/// Lookups with IndexOf go through the LobbyPlayer/SteamLobbyPlayer Equals overrides, so a LAN
	/// player is found by name and a Steam player by id. itemList holds the matching labels, and
	/// the two lists are cleared together.
	/// </summary>
	public List<LobbyPlayer> playerList = new List<LobbyPlayer>();

	public List<PlayerListItem_PC> itemList = new List<PlayerListItem_PC>();

	public GameObject playerLabelPrefab;

	public Transform playerListParent;

	/// <summary>
	/// realtimeSinceStartup of the last host message; a LAN client leaves once this is more than 7
	/// seconds old.
	/// </summary>
	private float lastHostMessageReceived;

	/// <summary>
	/// Join retries left for the current online join; reset to 2 in initUI, after a successful join
	/// and after giving up.
	/// </summary>
	private int onlineJoinRetryCount = 2;

	/// <summary>
	/// Matchmaker network id of the match being joined, kept so onlineMatchJoinFailed can retry it;
	/// set to zero when a join is abandoned.
	/// </summary>
	private ulong onlineMatchJoiningId;

	/// <summary>
	/// Registers the shared instance, starts the once-a-second room check after a 3 second delay
	/// and subscribes to settings changes. OnDestroy cancels the timer and removes the
	/// subscription; the event is static, so without that it would keep calling into a destroyed
	/// lobby.
	/// </summary>
	private void Awake()
	{
		MultiplayerLobby_PC.shared = this;
		this.settingsAnim = base.GetComponent<Animator>();
		base.InvokeRepeating("periodicallyCheckRoomStatus", 3f, 1f);
		MultiplayerGameSettings.Event_OnChanged_currentGameData += this.gameDataUpdatedFromSettings;
	}

	/// <summary>
	/// If Steam still reports a lobby the player should remain in, the lobby screen is restored
	/// after a short wait instead of starting fresh.
	/// </summary>
	private void Start()
	{
		if (NetworkManager_Custom.netManager.matchMaker == null)
		{
			NetworkManager_Custom.netManager.StartMatchMaker();
		}
		if (SteamInterface.shared != null && SteamInterface.shared.shouldRemainInLobby && SteamInterface.shared.checkIfInLobby())
		{
			base.StartCoroutine(this.waitBeforeReturningToLobby());
		}
		this.connectionState = OnlineConnectionState.idle;
	}

	/// <summary>
	/// Shows the spinner and waits one second. Only if SteamInterface can reload the existing lobby
	/// does it switch the menus to the lobby view and reinitialise the entry screen; the spinner is
	/// released either way.
	/// </summary>
	private IEnumerator waitBeforeReturningToLobby()
	{
		MenuSpinner.setLoadingForBehaviour(this);
		yield return new WaitForSeconds(1f);
		if (SteamInterface.shared.updateDataFromExistingLobby())
		{
			MultiplayerMenu_PC.shared.menuAnim.SetTrigger("Lobby");
			if (MainMenu.main != null)
			{
				MainMenu.main.mainCanvasAnimator.SetBool("multiplayerSelected", true);
			}
			if (MultiplayerEntryScreen_PC.shared != null)
			{
				MultiplayerEntryScreen_PC.shared.initUI();
			}
		}
		MenuSpinner.setFinishedLoadingForBehaviour(this);
		yield break;
	}

	/// <summary>
	/// leaveRoom(true) skips the Steam leaveLobby call, so destroying this object does not itself
	/// leave the Steam lobby.
	/// </summary>
	private void OnDestroy()
	{
		this.leaveRoom(true);
		base.CancelInvoke();
		MultiplayerGameSettings.Event_OnChanged_currentGameData -= this.gameDataUpdatedFromSettings;
	}

	/// <summary>
	/// Resets the room to just the local player. Destroy is deferred to the end of the frame, so
	/// destroying label objects while iterating the parent's children is allowed.
	/// </summary>
	public void initUI()
	{
		this.playerList.Clear();
		this.itemList.Clear();
		foreach (object obj in this.playerListParent)
		{
			Transform transform = (Transform)obj;
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		this.setPlayerDetails();
		// Must run before shouldRemainInLobby is cleared below: an online host returning to an
		// existing lobby still reads it as true there and skips creating a new Steam lobby.
		this.setCustomiseVisibilityBasedOnLobbyType();
		SteamInterface.shared.shouldRemainInLobby = false;
		this.lastHostMessageReceived = Time.realtimeSinceStartup;
		this.onlineJoinRetryCount = 2;
		if (NetworkManager_Custom.netManager.matchMaker == null)
		{
			NetworkManager_Custom.netManager.StartMatchMaker();
		}
	}

	/// <summary>
	/// Builds the local player from the platform display name on LAN, or from the Steam name and id
	/// online, and publishes the name to ApplicationModel. The player is added with a local label,
	/// marked host when this side hosts. The IndexOf check keeps a repeated call from adding a
	/// second entry with the same name or id.
	/// </summary>
	public void setPlayerDetails()
	{
		if (this.type == LobbyType.lanHost || this.type == LobbyType.lanClient)
		{
			this.thisPlayer = new LobbyPlayer(PLManager.Get().IdentityManager.UserManager.GetUserDisplayName(PLManager.Get().ActiveUser), "7777");
		}
		else
		{
			this.thisPlayer = new SteamLobbyPlayer(SteamInterface.shared.getSteamName(), SteamInterface.shared.getSteamID());
		}
		ApplicationModel.multiplayerPlayerName = this.thisPlayer.playerName;
		if (this.playerList.IndexOf(this.thisPlayer) < 0)
		{
			this.playerList.Add(this.thisPlayer);
			this.addPlayerToRoom(this.thisPlayer, true, this.type == LobbyType.host || this.type == LobbyType.lanHost);
		}
	}

	/// <summary>
	/// Only hosts can open the settings panel; hideSettings closes it for any type.
	/// </summary>
	public void settingsButtonPressed()
	{
		if (this.type == LobbyType.host || this.type == LobbyType.lanHost)
		{
			this.settingsAnim.SetBool("settingsOn", true);
		}
	}

	public void hideSettings()
	{
		this.settingsAnim.SetBool("settingsOn", false);
	}

	/// <summary>
	/// receivedData is read as fields joined by '|', with the name first. A payload with a single
	/// field, such as the "inRoom" fallback from startBroadcastingToLANHost, is ignored. A new name
	/// adds a player and label, marked host when the sender's address equals hostAddress, and
	/// restarts the LAN broadcast. A known name only refreshes lastTimeHere, which keeps it clear
	/// of the 5 second timeout.
	/// </summary>
	public void setLanPlayerEnteredRoom(string address, string receivedData)
	{
		string[] array = receivedData.Split(new char[]
		{
			'|'
		});
		if (array.Length > 1)
		{
			LobbyPlayer item = new LobbyPlayer(array[0], address);
			int num = this.playerList.IndexOf(item);
			if (num < 0)
			{
				this.playerList.Add(item);
				this.addPlayerToRoom(item, false, address == this.hostAddress);
				NetworkManager_Custom.netManager.startBroadcastingLan(null);
				this.evaluatePlayerListAndUpdateUI();
			}
			else
			{
				LobbyPlayer lobbyPlayer = this.playerList[num];
				lobbyPlayer.lastTimeHere = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// Adds a Steam member once, keyed by steam id through SteamLobbyPlayer.Equals; repeat calls
	/// change nothing.
	/// </summary>
	public void setSteamPlayerEnteredRoom(SteamLobbyPlayer player, bool host)
	{
		if (this.playerList.IndexOf(player) < 0)
		{
			this.playerList.Add(player);
			this.addPlayerToRoom(player, false, host);
			this.evaluatePlayerListAndUpdateUI();
		}
	}

	/// <summary>
	/// Finds the member by steam id, then removes both the player entry and its label and re-checks
	/// the begin button; an unknown id does nothing.
	/// </summary>
	public void setSteamPlayerLeftRoom(CSteamID playerId)
	{
		SteamLobbyPlayer steamLobbyPlayer = null;
		for (int i = 0; i < this.playerList.Count; i++)
		{
			SteamLobbyPlayer steamLobbyPlayer2 = (SteamLobbyPlayer)this.playerList[i];
			if (steamLobbyPlayer2.steamId == playerId)
			{
				steamLobbyPlayer = (this.playerList[i] as SteamLobbyPlayer);
				break;
			}
		}
		if (steamLobbyPlayer != null)
		{
			this.playerList.Remove(steamLobbyPlayer);
			this.itemList.Remove(steamLobbyPlayer.listItem);
			UnityEngine.Object.Destroy(steamLobbyPlayer.listItem.gameObject);
			this.evaluatePlayerListAndUpdateUI();
		}
	}

	/// <summary>
	/// Instantiates one label per player and hands it the player through setPlayer; the callers add
	/// the player to playerList first. Every label starts with no microphone. SetParent with
	/// worldPositionStays false keeps the prefab's layout values relative to the list, and the
	/// scale is then reset to 1.
	/// </summary>
	private void addPlayerToRoom(LobbyPlayer newPlayer, bool local, bool host)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.playerLabelPrefab, Vector2.zero, Quaternion.identity) as GameObject;
		PlayerListItem_PC component = gameObject.GetComponent<PlayerListItem_PC>();
		component.setPlayer(newPlayer);
		this.itemList.Add(component);
		// Starts the timeout clock now, so a freshly added LAN peer has 5 seconds to be heard from
		// again.
		newPlayer.lastTimeHere = Time.realtimeSinceStartup;
		if (local)
		{
			component.setLocal();
		}
		if (host)
		{
			component.setHost();
		}
		component.setNoMic();
		gameObject.transform.SetParent(this.playerListParent, false);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// A host can begin only when at least one other player is present: with a count of 1 the
	/// button is disabled, with 2 or more it is enabled. Client buttons are left alone because
	/// setCustomiseVisibilityBasedOnLobbyType hides them.
	/// </summary>
	private void evaluatePlayerListAndUpdateUI()
	{
		if (this.playerList.Count > 1)
		{
			if (this.type == LobbyType.lanHost || this.type == LobbyType.host)
			{
				this.beginButton.interactable = true;
			}
		}
		else if (this.type == LobbyType.lanHost || this.type == LobbyType.host)
		{
			this.beginButton.interactable = false;
		}
	}

	/// <summary>
	/// Stops this lobby's discovery and leaves the Steam lobby for online types, unless called from
	/// OnDestroy. It then clears the labels, the game list, both player lists and the room state.
	/// The LAN host's own broadcast is stopped a few frames later by a coroutine, which is started
	/// only while the object is active because Unity cannot start coroutines on an inactive
	/// GameObject.
	/// </summary>
	public void leaveRoom(bool fromDestroy)
	{
		if (this.clientDiscovery.running)
		{
			this.clientDiscovery.StopBroadcast();
		}
		if (this.type == LobbyType.lanHost && base.gameObject.activeInHierarchy)
		{
			base.StartCoroutine(this.waitBeforeTurningOffBroadcast());
		}
		if (!fromDestroy && (this.type == LobbyType.host || this.type == LobbyType.client))
		{
			SteamInterface.shared.leaveLobby();
		}
		foreach (object obj in this.playerListParent)
		{
			Transform transform = (Transform)obj;
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		if (MultiplayerGameList_PC.shared != null)
		{
			MultiplayerGameList_PC.shared.clearList();
		}
		this.connectionState = OnlineConnectionState.idle;
		this.playerList.Clear();
		this.itemList.Clear();
		this.inRoom = false;
	}

	/// <summary>
	/// Waits ten frames, then stops NetworkManager_Custom's discovery broadcast if it is still
	/// running.
	/// </summary>
	private IEnumerator waitBeforeTurningOffBroadcast()
	{
		int i;
		for (i = 10; i > 0; i--)
		{
			yield return null;
		}
		if (NetworkManager_Custom.netManager.discovery.running)
		{
			NetworkManager_Custom.netManager.discovery.StopBroadcast();
		}
		yield break;
	}

	/// <summary>
	/// Host types show customise and begin and start their Steam lobby or LAN listening; client
	/// types hide both, and a LAN client starts announcing itself. inRoom is set for every type,
	/// which turns on periodicallyCheckRoomStatus.
	/// </summary>
	private void setCustomiseVisibilityBasedOnLobbyType()
	{
		switch (this.type)
		{
		case LobbyType.host:
			this.customiseButton.gameObject.SetActive(true);
			this.beginButton.gameObject.SetActive(true);
			if (!SteamInterface.shared.shouldRemainInLobby)
			{
				this.startSteamLobby();
			}
			break;
		case LobbyType.client:
			this.customiseButton.gameObject.SetActive(false);
			this.beginButton.gameObject.SetActive(false);
			break;
		case LobbyType.lanHost:
			this.customiseButton.gameObject.SetActive(true);
			this.beginButton.gameObject.SetActive(true);
			this.startListeningForLANClients();
			break;
		case LobbyType.lanClient:
			this.customiseButton.gameObject.SetActive(false);
			this.beginButton.gameObject.SetActive(false);
			this.startBroadcastingToLANHost();
			break;
		}
		this.inRoom = true;
	}

	private void startSteamLobby()
	{
		if (SteamInterface.shared != null)
		{
			SteamInterface.shared.createLobby();
		}
	}

	/// <summary>
	/// The LAN host listens for joining players with clientDiscovery in NetworkDiscovery client
	/// mode, and also starts its own broadcast through NetworkManager_Custom.
	/// </summary>
	private void startListeningForLANClients()
	{
		if (!this.clientDiscovery.running)
		{
			this.clientDiscovery.Initialize();
			this.clientDiscovery.StartAsClient();
		}
		NetworkManager_Custom.netManager.startBroadcastingLan(null);
	}

	/// <summary>
	/// The LAN client announces itself with clientDiscovery in server mode. It broadcasts
	/// "name|guid" when MainMenu.main exists and "inRoom" otherwise; nothing changes if discovery
	/// is already running.
	/// </summary>
	private void startBroadcastingToLANHost()
	{
		if (!this.clientDiscovery.running)
		{
			string broadcastData = "inRoom";
			if (MainMenu.main != null)
			{
				broadcastData = this.thisPlayer.playerName;
				broadcastData = broadcastData + "|" + MainMenu.main.fetchGUIDForMachine();
			}
			this.clientDiscovery.Initialize();
			this.clientDiscovery.broadcastData = broadcastData;
			this.clientDiscovery.StartAsServer();
		}
	}

	/// <summary>
	/// Runs once a second. A LAN client backs out of the lobby when the host has been silent for
	/// more than 7 seconds. On LAN, each remote player not refreshed for more than 5 seconds is
	/// dropped: with lastTimeHere at 10.0 and the clock at 15.5, the gap of 5.5 removes it. Stale
	/// players are gathered first and removed after the scan, so playerList is not changed while it
	/// is being indexed; entries whose listItem is null stay in the list.
	/// </summary>
	private void periodicallyCheckRoomStatus()
	{
		if (this.inRoom)
		{
			if (this.type == LobbyType.lanClient && Time.realtimeSinceStartup - this.lastHostMessageReceived > 7f)
			{
				MultiplayerMenu_PC.shared.ButtonPressBackOutOfLobby();
				return;
			}
			if (this.type == LobbyType.lanClient || this.type == LobbyType.lanHost)
			{
				List<LobbyPlayer> list = new List<LobbyPlayer>();
				for (int i = 0; i < this.playerList.Count; i++)
				{
					if (this.playerList[i] != this.thisPlayer)
					{
						if (Time.realtimeSinceStartup - this.playerList[i].lastTimeHere > 5f)
						{
							list.Add(this.playerList[i]);
						}
					}
				}
				for (int j = 0; j < list.Count; j++)
				{
					if (list[j].listItem != null)
					{
						this.itemList.Remove(list[j].listItem);
						UnityEngine.Object.Destroy(list[j].listItem.gameObject);
						this.playerList.Remove(list[j]);
					}
				}
				this.evaluatePlayerListAndUpdateUI();
			}
		}
	}

	/// <summary>
	/// Stores the host's settings for a later join, refreshes the player list from the host's
	/// message and resets the host silence timer.
	/// </summary>
	public void setReceivedDataFromHost(string address, string dataString, MultiplayerGameData gameData)
	{
		this.hostGameData = gameData;
		this.setPlayerListFromDataString(address, dataString);
		this.lastHostMessageReceived = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Only a LAN client parses the host message. The fourth ':'-separated field is split by '|';
	/// its ninth field holds player names joined by '&amp;', the format getPlayerListAsString
	/// produces, and its tenth holds the lobby status. The status is acted on before the names, so
	/// an inGame status starts the join first. Each name is keyed with the host's address; unknown
	/// names get a label and known ones are refreshed.
	/// </summary>
	private void setPlayerListFromDataString(string address, string dataString)
	{
		if (this.type == LobbyType.lanClient)
		{
			string[] array = dataString.Split(new char[]
			{
				':'
			});
			string text = array[3];
			string[] array2 = text.Split(new char[]
			{
				'|'
			});
			string text2 = array2[8];
			string text3 = array2[9];
			string[] array3 = text2.Split(new char[]
			{
				'&'
			});
			this.updateBasedOnStatus(text3);
			for (int i = 0; i < array3.Length; i++)
			{
				LobbyPlayer item = new LobbyPlayer(array3[i], address);
				int num = this.playerList.IndexOf(item);
				if (num < 0)
				{
					this.playerList.Add(item);
					this.addPlayerToRoom(item, false, false);
				}
				else
				{
					LobbyPlayer lobbyPlayer = this.playerList[num];
					lobbyPlayer.lastTimeHere = Time.realtimeSinceStartup;
				}
			}
		}
	}

	/// <summary>
	/// Needs at least two players. A LAN host starts a LAN match, an online host starts an online
	/// match, and clients do nothing.
	/// </summary>
	public void beginGameButtonPressed()
	{
		if (this.playerList.Count > 1)
		{
			if (this.type == LobbyType.lanHost)
			{
				this.startLanMatch();
			}
			if (this.type == LobbyType.host)
			{
				this.startOnlineMatch();
			}
		}
	}

	/// <summary>
	/// A null or empty status counts as 0. Otherwise the text is parsed as a short and cast to
	/// LobbyGameStatus, and only inGame triggers joinLanMatch.
	/// </summary>
	private void updateBasedOnStatus(string status)
	{
		int num = 0;
		if (status != null && status != string.Empty)
		{
			num = Convert.ToInt16(status);
		}
		LobbyGameStatus lobbyGameStatus = (LobbyGameStatus)num;
		if (lobbyGameStatus == LobbyGameStatus.inGame)
		{
			this.joinLanMatch();
		}
	}

	/// <summary>
	/// Joins player names with '&amp;' in list order: players P1 and P2 give "P1&amp;P2", a single
	/// player gives "P1" and an empty list gives an empty string.
	/// </summary>
	public string getPlayerListAsString()
	{
		string text = string.Empty;
		for (int i = 0; i < this.playerList.Count; i++)
		{
			if (i > 0)
			{
				text += "&";
			}
			text += this.playerList[i].playerName;
		}
		return text;
	}

	/// <summary>
	/// Copies the current settings' map into ApplicationModel as a server and sets the online scene
	/// from the map code, with MainMenu as the offline scene. Behind the loading screen it marks
	/// the lobby in game and starts hosting only inside the callback of the LAN broadcast.
	/// </summary>
	private void startLanMatch()
	{
		ApplicationModel.currentLoadoutProfile = MultiplayerGameSettings.currentGameData.cMapDetails;
		ApplicationModel.gameType = GameType.server;
		NetworkManager_Custom netManager = NetworkManager_Custom.netManager;
		netManager.onlineScene = MultiplayerGameSettings.shared.getMapForMapDesignation(MultiplayerGameSettings.currentGameData.eMapCode).sceneName;
		NetworkManager_Custom.netManager.setOfflineScene("MainMenu");
		MainMenuLoadingScreen.shared.loadInText.text = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_UI_17_01");
		MainMenuLoadingScreen.shared.showLoadingWithAction(delegate
		{
			if (MainMenu.main != null)
			{
				MainMenu.main.platformMainMenuOnTriggerGame(false);
			}
			this.lobbyStatus = LobbyGameStatus.inGame;
			NetworkManager_Custom.netManager.startBroadcastingLan(delegate
			{
				NetworkManager_Custom.netManager.StartHost();
			});
		});
	}

	/// <summary>
	/// Mirrors the host's map, civilian count and kill limit into ApplicationModel and points the
	/// network manager at hostAddress and hostPort. Behind the loading screen it stops any running
	/// discovery broadcast before starting the client.
	/// </summary>
	private void joinLanMatch()
	{
		ApplicationModel.currentLoadoutProfile = this.hostGameData.cMapDetails;
		ApplicationModel.gameType = GameType.client;
		NetworkManager_Custom.netManager.networkAddress = this.hostAddress;
		NetworkManager_Custom.netManager.networkPort = (int)Convert.ToInt16(this.hostPort);
		ApplicationModel.multiplayerCivilianCount = this.hostGameData.iCivCount;
		ApplicationModel.multiplayerKillLimit = this.hostGameData.iKillLimit;
		NetworkManager_Custom netManager = NetworkManager_Custom.netManager;
		netManager.onlineScene = MultiplayerGameSettings.shared.getMapForMapDesignation(this.hostGameData.eMapCode).sceneName;
		NetworkManager_Custom.netManager.setOfflineScene("MainMenu");
		MainMenuLoadingScreen.shared.loadInText.text = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_UI_17_01");
		MainMenuLoadingScreen.shared.showLoadingWithAction(delegate
		{
			if (MainMenu.main != null)
			{
				MainMenu.main.platformMainMenuOnTriggerGame(false);
			}
			if (NetworkManager_Custom.netManager.discovery.running)
			{
				NetworkManager_Custom.netManager.discovery.StopBroadcast();
			}
			NetworkManager_Custom.netManager.StartClient();
		});
	}

	/// <summary>
	/// Only an online host pushes changed settings into the Steam lobby data; other types ignore
	/// the event.
	/// </summary>
	private void gameDataUpdatedFromSettings(MultiplayerGameData newGameData)
	{
		if (this.type == LobbyType.host)
		{
			SteamInterface.shared.setLobbyDataFromMPGameData(newGameData);
		}
	}

	/// <summary>
	/// Prepares the server settings, makes sure a matchmaker exists and marks the state as
	/// creating. The match is created behind the loading screen, named after the local player and
	/// sized by multiplayerPlayerMax, and OnlineMatchCreate receives the result. Without a
	/// matchmaker, a toast is shown and the loading screen is reset.
	/// </summary>
	private void startOnlineMatch()
	{
		ApplicationModel.currentLoadoutProfile = MultiplayerGameSettings.currentGameData.cMapDetails;
		ApplicationModel.gameType = GameType.server;
		NetworkManager_Custom netManager = NetworkManager_Custom.netManager;
		netManager.onlineScene = MultiplayerGameSettings.shared.getMapForMapDesignation(MultiplayerGameSettings.currentGameData.eMapCode).sceneName;
		NetworkManager_Custom.netManager.setOfflineScene("MainMenu");
		MainMenuLoadingScreen.shared.loadInText.text = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_UI_17_01");
		if (NetworkManager_Custom.netManager.matchMaker == null)
		{
			NetworkManager_Custom.netManager.StartMatchMaker();
		}
		this.connectionState = OnlineConnectionState.creating;
		MainMenuLoadingScreen.shared.showLoadingWithAction(delegate
		{
			if (MainMenu.main != null)
			{
				MainMenu.main.platformMainMenuOnTriggerGame(false);
			}
			this.lobbyStatus = LobbyGameStatus.inGame;
			NetworkManager_Custom.netManager.setOfflineScene("MainMenu");
			if (NetworkManager_Custom.netManager.matchMaker != null)
			{
				NetworkManager_Custom.netManager.matchMaker.CreateMatch(this.thisPlayer.playerName + "'s Game", (uint)ApplicationModel.multiplayerPlayerMax, true, string.Empty, string.Empty, string.Empty, 0, 0, new NetworkMatch.DataResponseDelegate<MatchInfo>(this.OnlineMatchCreate));
			}
			else if (MenuToast.shared != null)
			{
				MenuToast.shared.showToastWithMessageAndPostAction(PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " + 5, delegate
				{
					MainMenuLoadingScreen.shared.resetScreen();
				});
			}
		});
	}

	/// <summary>
	/// On success it registers the match token, listens on the match, hands the match network id to
	/// SteamInterface and starts hosting. On failure it shows a toast, resets the loading screen
	/// and returns to idle.
	/// </summary>
	private void OnlineMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success)
		{
			Debug.Log("Create match succeeded");
			Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);
			NetworkServer.Listen(matchInfo, 0x1E61);
			ApplicationModel.gameType = GameType.server;
			SteamInterface.shared.setMatchInfoFromUNETMatchMatchMakingService(matchInfo.networkId);
			NetworkManager_Custom.netManager.StartHost(matchInfo);
		}
		else if (MenuToast.shared != null)
		{
			MenuToast.shared.showToastWithMessageAndPostAction(PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " + 5, delegate
			{
				MainMenuLoadingScreen.shared.resetScreen();
			});
			this.connectionState = OnlineConnectionState.idle;
		}
	}

	/// <summary>
	/// Copies the host's settings as a LAN join does, remembers the match id for retries and marks
	/// the state as joining, then requests the join behind the loading screen. With no matchmaker
	/// available, the join is abandoned, the room is left and a toast is shown.
	/// </summary>
	public void joinMatch(ulong matchNetworkId)
	{
		Debug.Log("Online Host started match");
		ApplicationModel.currentLoadoutProfile = this.hostGameData.cMapDetails;
		ApplicationModel.gameType = GameType.client;
		ApplicationModel.multiplayerCivilianCount = this.hostGameData.iCivCount;
		ApplicationModel.multiplayerKillLimit = this.hostGameData.iKillLimit;
		NetworkManager_Custom netManager = NetworkManager_Custom.netManager;
		netManager.onlineScene = MultiplayerGameSettings.shared.getMapForMapDesignation(this.hostGameData.eMapCode).sceneName;
		NetworkManager_Custom.netManager.setOfflineScene("MainMenu");
		MainMenuLoadingScreen.shared.loadInText.text = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_UI_17_01");
		this.onlineMatchJoiningId = matchNetworkId;
		this.connectionState = OnlineConnectionState.joining;
		if (NetworkManager_Custom.netManager.matchMaker == null)
		{
			NetworkManager_Custom.netManager.StartMatchMaker();
		}
		MainMenuLoadingScreen.shared.showLoadingWithAction(delegate
		{
			if (NetworkManager_Custom.netManager != null && NetworkManager_Custom.netManager.matchMaker != null)
			{
				NetworkManager_Custom.netManager.matchMaker.JoinMatch((NetworkID)this.onlineMatchJoiningId, string.Empty, string.Empty, string.Empty, 0, 0, new NetworkMatch.DataResponseDelegate<MatchInfo>(this.OnlineMatchJoined));
			}
			else if (MenuToast.shared != null)
			{
				this.onlineMatchJoiningId = 0UL;
				this.leaveRoom(false);
				MenuToast.shared.showToastWithMessageAndPostAction(PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_07"), delegate
				{
					MainMenuLoadingScreen.shared.resetScreen();
				});
			}
		});
	}

	/// <summary>
	/// On success it starts the client on the match, registers OnConnected for the connect message,
	/// connects and resets the retry count; any failure goes to onlineMatchJoinFailed.
	/// </summary>
	private void OnlineMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success)
		{
			Debug.Log("Join match succeeded");
			Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);
			ApplicationModel.gameType = GameType.client;
			NetworkManager_Custom.netManager.StartClient(matchInfo);
			NetworkClient client = NetworkManager_Custom.netManager.client;
			client.RegisterHandler(32, new NetworkMessageDelegate(this.OnConnected));
			client.Connect(matchInfo);
			this.onlineJoinRetryCount = 2;
			if (MainMenu.main != null)
			{
				MainMenu.main.platformMainMenuOnTriggerGame(false);
			}
		}
		else
		{
			this.onlineMatchJoinFailed(extendedInfo);
		}
	}

	/// <summary>
	/// Retries the join with the stored id until the count runs out. Starting from 2, the first
	/// failure leaves 1 and logs attempt 1, the second leaves 0 and logs attempt 2, and a third
	/// gives up, so at most three join requests are made. Giving up clears the id, leaves the room,
	/// restores the count and shows a toast.
	/// </summary>
	public void onlineMatchJoinFailed(string errorInfo)
	{
		Debug.Log("Failed to join Online PC Match. Extended Info:" + errorInfo);
		if (this.onlineJoinRetryCount <= 0)
		{
			if (MenuToast.shared != null)
			{
				this.onlineMatchJoiningId = 0UL;
				this.leaveRoom(false);
				this.onlineJoinRetryCount = 2;
				MenuToast.shared.showToastWithMessageAndPostAction(PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_07"), delegate
				{
					MainMenuLoadingScreen.shared.resetScreen();
				});
			}
		}
		else
		{
			this.onlineJoinRetryCount--;
			Debug.Log("Retrying (attempt " + (2 - this.onlineJoinRetryCount) + ") to join online game.");
			if (NetworkManager_Custom.netManager != null && NetworkManager_Custom.netManager.matchMaker != null)
			{
				NetworkManager_Custom.netManager.matchMaker.JoinMatch((NetworkID)this.onlineMatchJoiningId, string.Empty, string.Empty, string.Empty, 0, 0, new NetworkMatch.DataResponseDelegate<MatchInfo>(this.OnlineMatchJoined));
			}
		}
	}

	/// <summary>
	/// Only logs that the connection was made.
	/// </summary>
	public void OnConnected(NetworkMessage msg)
	{
		Debug.Log("Connected!");
	}
}
