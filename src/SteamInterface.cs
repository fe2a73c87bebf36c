/*
 * Connects the game's multiplayer menus to Steam matchmaking lobbies through a single persistent
 * instance. After Steam reports ready, it registers callbacks and call results, so each public
 * request made later returns its answer in one of the OnLobby handlers. Those handlers set the
 * shared lobby id and host id, which the leave, invite and lobby data methods then use. The host
 * publishes match settings as string key/value lobby data, and joiners decode the same keys back
 * into game data. Once a MatchNetworkID key appears, clients join the networked match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.UI;
using Steamworks;

/// <summary>
/// Most public methods first pass checkIfInitialised, and on failure they show an error toast
/// instead of calling Steam.
/// </summary>
public class SteamInterface : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the first instance; the static getSteamLanguage reads it.
	/// </summary>
	public static SteamInterface shared;
	/// <summary>
	/// Filled by initLanguageData, and keeps its previous value when Steam's language string
	/// matches none of the handled names.
	/// </summary>
	public PL_LocalisationManager.ESupportedLanguages currentLanguage;

	/// <summary>
	/// Becomes true only when Steam came up within the timeout and every callback was created;
	/// checkIfInitialised requires both this and SteamManager.Initialized.
	/// </summary>
	private bool initialised;
	/// <summary>
	/// A zero id means "not in a lobby". OnLobbyEnter and OnLobbyCreated set it, and leaveLobby
	/// clears it.
	/// </summary>
	private CSteamID m_Lobby;
	/// <summary>
	/// Parsed from the lobby's "HostId" data; compared with member ids to mark the host and to
	/// detect that the host has left.
	/// </summary>
	private CSteamID m_HostId;
	/// <summary>
	/// When true, a UNET disconnect in OnUNETClientDisconnect does not leave the Steam lobby.
	/// </summary>
	public bool shouldRemainInLobby;
	/// <summary>
	/// Chooses a private or public lobby type in createLobby.
	/// </summary>
	public bool privateLobby;
	/// <summary>
	/// When set, OnLobbyMatchList lists only lobbies whose "HostId" parses and names a Steam
	/// friend.
	/// </summary>
	private bool friendsOnly;

	/// <summary>
	/// Callbacks receive events Steam pushes at any time, not only replies to our own calls.
	/// </summary>
	protected Callback<LobbyInvite_t> m_LobbyInvite;
	protected Callback<LobbyEnter_t> m_LobbyEnter;
	protected Callback<LobbyDataUpdate_t> m_LobbyDataUpdate;
	protected Callback<LobbyChatUpdate_t> m_LobbyChatUpdate;
	protected Callback<GameLobbyJoinRequested_t> m_GameLobbyJoinRequested;

	/// <summary>
	/// Call results are bound with Set to the handle from one specific API call and deliver that
	/// call's reply.
	/// </summary>
	private CallResult<LobbyEnter_t> OnLobbyEnterCallResult;
	private CallResult<LobbyMatchList_t> OnLobbyMatchListCallResult;
	private CallResult<LobbyCreated_t> OnLobbyCreatedCallResult;

	/// <summary>
	/// Stored by joinLobby and run at most once, by the join call result on success; it is dropped
	/// on failure.
	/// </summary>
	private UnityAction joinLobbyAction;

	/// <summary>
	/// Keeps the first instance alive across scene loads; a later copy destroys its own GameObject,
	/// so shared always points to one object.
	/// </summary>
	void Awake() {

		if (shared == null) {

			DontDestroyOnLoad (gameObject);
			shared = this;
		
		} else if (shared != this) {

			Destroy (gameObject);
			return;

		}

	}

	// Use this for initialization
	void Start () {
		// Steam may not be ready when Start runs, so setup waits in a coroutine.
		StartCoroutine (waitTillSteamInitialisedBeforeInitialising ());
	}

	/// <summary>
	/// Polls SteamManager.Initialized once per frame for up to 10 seconds of unscaled real time. On
	/// timeout initialised stays false and nothing is registered, so every guarded method later
	/// fails its check.
	/// </summary>
	IEnumerator waitTillSteamInitialisedBeforeInitialising() {

		float timeBeforeWaiting = Time.realtimeSinceStartup;
		bool hasTimedOut = false;

		//If steam isn't initialised, keep checking every frame until we are, or a timeout.
		while (!SteamManager.Initialized) {

			//10 Second timeout
			if (Time.realtimeSinceStartup - timeBeforeWaiting < 10f) {
				yield return null;
			} else {
				Debug.LogWarning ("Steam interface initialisation did timeout");
				hasTimedOut = true;
				break;
			}

		}

		if (!hasTimedOut) {

			initialised = true;
			// OnLobbyEnter is registered twice: this callback overload runs for any lobby entry,
			// while the two-argument overload below answers joinLobby's call.
			m_LobbyInvite = Callback<LobbyInvite_t>.Create (OnLobbyInvite);

			m_LobbyEnter = Callback<LobbyEnter_t>.Create (OnLobbyEnter);

			m_LobbyDataUpdate = Callback<LobbyDataUpdate_t>.Create (OnLobbyDataUpdate);

			m_LobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create (OnLobbyChatUpdate);

			m_GameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create (OnGameLobbyJoinRequested);


			OnLobbyEnterCallResult = CallResult<LobbyEnter_t>.Create (OnLobbyEnter);

			OnLobbyMatchListCallResult = CallResult<LobbyMatchList_t>.Create (OnLobbyMatchList);

			OnLobbyCreatedCallResult = CallResult<LobbyCreated_t>.Create (OnLobbyCreated);

			// Runs only after Steam is ready, because SteamApps cannot be queried before that.
			initLanguageData ();
		}

	}

	/// <summary>
	/// The string only names the operation in the warning. The result gates every Steam call in the
	/// public methods.
	/// </summary>
	bool checkIfInitialised(string forOperation) {

		if (SteamManager.Initialized == true && initialised == true) {
			return true;
		} else {
			Debug.LogWarning ("Steam (or SteamInterface) not Initialized - could not " + forOperation);
			return false;
		}

	}

	public void initLanguageData() {

		// Compares against Steam's lowercase API language names; any other value leaves
		// currentLanguage unchanged.
		string currentLang = SteamApps.GetCurrentGameLanguage ();

		if (currentLang == "english") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.English;
		}
		if (currentLang == "german") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.German;
		}
		if (currentLang == "french") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.French;
		}
		if (currentLang == "italian") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.Italian;
		}
		if (currentLang == "spanish") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.Spanish;
		}
		if (currentLang == "schinese") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.Chinese_Simp;
		}
		if (currentLang == "russian") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.Russian;
		}
		if (currentLang == "japanese") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.Japanese;
		}
		if (currentLang == "brazilian") {
			currentLanguage = PL_LocalisationManager.ESupportedLanguages.Portuguese_Br;
		}
	}
	//Static Utility Functions

	public static PL_LocalisationManager.ESupportedLanguages getSteamLanguage() {

		//Already initialised singleton & steam initialised

		if (shared == null || shared.initialised == false) {

			// Falls back to English when there is no instance yet or Steam setup has not finished.
			Debug.LogWarning ("Tried To get Steam language when not initialised");
			return PL_LocalisationManager.ESupportedLanguages.English;

		} else {

			return shared.currentLanguage;

		}

	}

	//Instance Methods

	public bool checkIfInLobby() {
		// Compares with CSteamID(0), the value m_Lobby holds before any entry or creation and
		// after leaveLobby clears it.
		if (checkIfInitialised ("check if in lobby") && m_Lobby != new CSteamID (0)) {
			return true;
		}
		return false;
	}

	public void createLobby() {

		if (checkIfInitialised ("create lobby")) {

			// The reply arrives in OnLobbyCreated through the call result; the lobby allows at
			// most 8 members.
			SteamAPICall_t id = SteamMatchmaking.CreateLobby(privateLobby ? ELobbyType.k_ELobbyTypePrivate : ELobbyType.k_ELobbyTypePublic, //Make visible through filters
				8); // Max Players
			OnLobbyCreatedCallResult.Set (id);

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}
				

		}

	}

	public void fetchLobbies() {

		//Steam will find all friend lobbies if there are no filters, so no need to differentiate between friend or invite only.
		if (checkIfInitialised ("fetch lobbies")) {

			// Filters apply to the next RequestLobbyList only, so they are added first. Only
			// lobbies whose "GameType" data equals the current game type's integer are returned.
			SteamMatchmaking.AddRequestLobbyListStringFilter ("GameType", ((int)MultiplayerGameSettings.shared.gameType).ToString(), ELobbyComparison.k_ELobbyComparisonEqual);

			if (MultiplayerGameSettings.shared.gameType == MultiplayerGameType.royale) {

				// For royale games it also requires GameStatus "0", the value
				// setLobbyDataFromMPGameData writes for a match not started, so royale matches
				// already under way are hidden.
				SteamMatchmaking.AddRequestLobbyListStringFilter ("GameStatus", 0.ToString(), ELobbyComparison.k_ELobbyComparisonEqual);

			}

			SteamAPICall_t id = SteamMatchmaking.RequestLobbyList ();
			// The matching lobbies are delivered to OnLobbyMatchList.
			OnLobbyMatchListCallResult.Set (id);

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}

		}

	}

	public void setFriendLobbiesFilter(bool filterSet) {
		friendsOnly = filterSet;
	}

	public void joinLobby(CSteamID lobbyToJoin, UnityAction newJoinLobbyAction) {

		if (checkIfInitialised ("join lobby")) {

			// A null action leaves any earlier stored action in place instead of clearing it.
			if (newJoinLobbyAction != null) {
				joinLobbyAction = newJoinLobbyAction;
			}

			SteamAPICall_t id = SteamMatchmaking.JoinLobby (lobbyToJoin);
			// Success or failure is reported to the two-argument OnLobbyEnter.
			OnLobbyEnterCallResult.Set (id);

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}

		}

	}

	public string getSteamName() {

		if (checkIfInitialised ("fetch steam name")) {
			return SteamFriends.GetPersonaName ();
		} else {
			// Without Steam, the operating system user name is used, which also feeds the
			// "LobbyName" written by setLobbyDataFromMPGameData.
			return Environment.UserName;
		}

	}

	public CSteamID getSteamID() {

		if(checkIfInitialised("fetch steam Id")) {
			return SteamUser.GetSteamID();
		} else {
			// Returns the same zero id that marks "no lobby", so callers comparing with m_HostId
			// get no match.
			return new CSteamID(0);
		}

	}

	public void leaveLobby() {

		if (checkIfInitialised ("leave lobby")) {
			Debug.Log ("Leave Steam Lobby");
			// The local ids are cleared after leaving, so checkIfInLobby reports false and later
			// host comparisons fail.
			SteamMatchmaking.LeaveLobby (m_Lobby);
			m_Lobby.Clear();
			m_HostId.Clear();

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}

		}
	}

	public void openInviteDialog() {

		if (checkIfInitialised ("invite friend")) {
			
			// Opens the Steam overlay's invite dialog for the current lobby.
			SteamFriends.ActivateGameOverlayInviteDialog (m_Lobby);

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}

		} 

	}

	/// <summary>
	/// Rebuilds the preview and room UI from the current lobby's data. It returns false when Steam
	/// is not ready, no lobby is held or no preview exists, and returns true otherwise.
	/// </summary>
	public bool updateDataFromExistingLobby() {

		if (checkIfInitialised ("update UI with LobbyData") && checkIfInLobby() && MultiplayerGamePreview.shared != null) {

			MultiplayerGameData lobbyData = getMPGameDataFromLobbyData (m_Lobby);
			MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData (lobbyData);
			// The host id must be set before the matchmaking check on the next line, because that
			// check reads the host's online state.
			setHostFromLobbyData (m_Lobby);
			checkIfLobbyDataUpdateIncludesMatchMakingInfo (m_Lobby);
			//If we are calling this function it's after joining a lobby, not after setting lobby data so as the host we need to init the room
			if (MultiplayerLobby_PC.shared != null) {

				// If the lobby's "HostId" equals our own id, this machine is the host; for
				// example, a creator rejoining its own lobby becomes host.
				if (m_HostId == getSteamID ()) {
					MultiplayerLobby_PC.shared.type = LobbyType.host;
				} else {
					MultiplayerLobby_PC.shared.type = LobbyType.client;
				}

				MultiplayerLobby_PC.shared.initUI ();
				int memCount = SteamMatchmaking.GetNumLobbyMembers (m_Lobby);
				bool hostIsIn = false;

				for (int i = 0; i < memCount; i++) {

					CSteamID currectMemberId = SteamMatchmaking.GetLobbyMemberByIndex (m_Lobby, i);
					if (currectMemberId == m_HostId) {
						hostIsIn = true;
					}
					// The persona fetch is asynchronous, so the name read next is whatever Steam
					// already holds for that user.
					SteamFriends.RequestUserInformation (currectMemberId, true);
					SteamLobbyPlayer playerData = new SteamLobbyPlayer (SteamFriends.GetFriendPersonaName (currectMemberId), currectMemberId);
					MultiplayerLobby_PC.shared.setSteamPlayerEnteredRoom (playerData, (playerData.steamId == m_HostId));

				}

				// If the host id never appears among the members, the room is left and a toast
				// returns to the game entry menu. The method still returns true.
				if (!hostIsIn) {
					//User requested anyway - not an actual error, thus returning to previous menu.
					if (MenuToast.shared != null) {
						MultiplayerLobby_PC.shared.leaveRoom (false);
						MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_01"), delegate() {
							MultiplayerMenu_PC.shared.menuAnim.SetTrigger("GameEntry");
						});
					}
				}

			}

			return true;

		} else {
			return false;
		}
		 
	}

	//Steam Callbacks

	private void OnLobbyInvite(LobbyInvite_t pCallback){}

	/// <summary>
	/// Runs for any lobby entry, including ones not started through joinLobby, and records the
	/// lobby id only on success.
	/// </summary>
	private void OnLobbyEnter(LobbyEnter_t pCallback) {

		if (pCallback.m_EChatRoomEnterResponse != (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess) {
			return;
		}
		m_Lobby = new CSteamID (pCallback.m_ulSteamIDLobby);

	}

	private void OnLobbyEnter(LobbyEnter_t pCallback, bool bIOFailure){

		// On an I/O failure or a refused entry, the stored action is dropped so a later join does
		// not run it.
		if (bIOFailure || pCallback.m_EChatRoomEnterResponse != (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess) {
			Debug.LogWarning ("Steam lobby join failed");
			joinLobbyAction = null;
			return;
		}
		m_Lobby = new CSteamID (pCallback.m_ulSteamIDLobby);
		// The preview and host id are set before the stored action runs, so the action sees data
		// already applied.
		if (MultiplayerGamePreview.shared != null) {
			MultiplayerGameData lobbyData = getMPGameDataFromLobbyData (m_Lobby);
			MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData (lobbyData);
			setHostFromLobbyData (m_Lobby);
			checkIfLobbyDataUpdateIncludesMatchMakingInfo (m_Lobby);
		}
		if (joinLobbyAction != null) {
			joinLobbyAction.Invoke ();
			joinLobbyAction = null;
		}

		// Only clients rebuild the member list here, flagging each member against m_HostId.
		if (MultiplayerLobby_PC.shared != null && MultiplayerLobby_PC.shared.type == LobbyType.client) {
			int memCount = SteamMatchmaking.GetNumLobbyMembers (m_Lobby);
			for (int i = 0; i < memCount; i++) {

				CSteamID currectMemberId = SteamMatchmaking.GetLobbyMemberByIndex (m_Lobby, i);
				SteamFriends.RequestUserInformation (currectMemberId, true);
				SteamLobbyPlayer playerData = new SteamLobbyPlayer (SteamFriends.GetFriendPersonaName (currectMemberId), currectMemberId);
				MultiplayerLobby_PC.shared.setSteamPlayerEnteredRoom (playerData, (playerData.steamId == m_HostId));
				Debug.Log ("Name Of User in Room:" + SteamFriends.GetFriendPersonaName (currectMemberId));
				
			}
		}

	}

	/// <summary>
	/// The callback's own fields are ignored; the handler always reloads data from m_Lobby, and
	/// only for a client already in a room.
	/// </summary>
	private void OnLobbyDataUpdate(LobbyDataUpdate_t pCallback) {

		//Only update client rooms (those already joined) with new data.
		if (MultiplayerLobby_PC.shared != null && MultiplayerLobby_PC.shared.inRoom && MultiplayerLobby_PC.shared.type == LobbyType.client && MultiplayerGamePreview.shared != null) {

			MultiplayerGameData lobbyData = getMPGameDataFromLobbyData (m_Lobby);
			MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData (lobbyData);
			MultiplayerLobby_PC.shared.hostGameData = lobbyData;
			setHostFromLobbyData (m_Lobby);
			checkIfLobbyDataUpdateIncludesMatchMakingInfo (m_Lobby);
		}
	}

	/// <summary>
	/// An entry adds the player. Every other state change, such as leaving or disconnecting, is
	/// treated as a departure.
	/// </summary>
	private void OnLobbyChatUpdate(LobbyChatUpdate_t pCallback) {

		if (MultiplayerLobby_PC.shared != null) {

			CSteamID changedUser = new CSteamID (pCallback.m_ulSteamIDUserChanged);

			//Entered
			if (pCallback.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered ) {
				SteamFriends.RequestUserInformation (changedUser, true);
				SteamLobbyPlayer playerData = new SteamLobbyPlayer (SteamFriends.GetFriendPersonaName (changedUser), changedUser);
				MultiplayerLobby_PC.shared.setSteamPlayerEnteredRoom (playerData, (playerData.steamId == m_HostId));
			} else {

				SteamFriends.RequestUserInformation (changedUser, true);
				MultiplayerLobby_PC.shared.setSteamPlayerLeftRoom (changedUser);

				// When the departing user is the host of the room this client is in, the client
				// leaves and returns to the game list.
				if (MultiplayerLobby_PC.shared.inRoom && MultiplayerLobby_PC.shared.type == LobbyType.client && m_HostId == changedUser) {

					//If someone left the room, and it was the host that means the host closed the room. The client must go back to the game list.

					if (MenuToast.shared != null) {
						MultiplayerLobby_PC.shared.leaveRoom (false);
						MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_01"), delegate() {
							MultiplayerMenu_PC.shared.menuAnim.SetTrigger("GameEntry");
						});
					}
				}


			}

		}

	}

	/// <summary>
	/// GetLobbyByIndex reads from the list delivered with this result, indexed from 0 up to
	/// m_nLobbiesMatching.
	/// </summary>
	private void OnLobbyMatchList(LobbyMatchList_t pCallback, bool bIOFailure) {

		if (MultiplayerGameList_PC.shared != null) {

			//Parse through each room, adding a list item.
			for (int i = 0; i < pCallback.m_nLobbiesMatching; i++) {

				CSteamID lobby = SteamMatchmaking.GetLobbyByIndex(i);

				//If friend flag has been set, check if the host is in our friends - the lobby is invite only by default so we need to restrict the list to people we know.

				if (friendsOnly) {

					// A lobby whose "HostId" is missing or not a number is skipped under the
					// friends filter.
					string hostId = SteamMatchmaking.GetLobbyData (lobby, "HostId");
					ulong hostIdValue;
					if (!ulong.TryParse (hostId, out hostIdValue)) {
						continue;
					}
					CSteamID hostSteamId = new CSteamID (hostIdValue);

					//Not A Friend, Ignore.
					if (!SteamFriends.HasFriend (hostSteamId, EFriendFlags.k_EFriendFlagAll)) {
						continue;
					}
						
				}

				MultiplayerGameData lobbyData = getMPGameDataFromLobbyData (lobby);

				string lobbyName = SteamMatchmaking.GetLobbyData (lobby, "LobbyName");
				MultiplayerGameList_PC.shared.receivedOnlineGameListItem (lobbyName, lobbyData, lobby);


			}

		}

	}

	private void OnLobbyCreated(LobbyCreated_t pCallback, bool bIOFailure) {

		// Records the new lobby, then immediately publishes the current game settings as its data.
		m_Lobby = new CSteamID (pCallback.m_ulSteamIDLobby);

		//Create Lobby Match Metadata
		setLobbyDataFromMPGameData (MultiplayerGameSettings.currentGameData);

	}

	/// <summary>
	/// Runs when the user accepts an invite or join request from the overlay. A request for the
	/// lobby already held is ignored; otherwise any current room is left before the game list joins
	/// the new lobby.
	/// </summary>
	void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback) {

		if (pCallback.m_steamIDLobby != m_Lobby) {

			//Cancel current room if necessary (don't need to joinGL, obviously, we're just about to go there with the join lobby process)
			if (MultiplayerLobby_PC.shared != null) {

				if (MultiplayerLobby_PC.shared.inRoom) {
					MultiplayerLobby_PC.shared.leaveRoom(false);
				}

				if (MultiplayerGameList_PC.shared != null) {
					MultiplayerGameList_PC.shared.joinOnlineLobby (pCallback.m_steamIDLobby);
				}
			
			}

		}

	}

	/// <summary>
	/// Serialises one MultiplayerGameData into lobby data keys for joiners and list filters.
	/// </summary>
	public void setLobbyDataFromMPGameData(MultiplayerGameData gameData) {

		// Ammo is written as ten comma-separated integers: five drop amounts, then five ammo
		// amounts, in pistol, rifle, sniper, special, grenade order. For example, drops 1–5 and
		// ammo 10–50 give "1,2,3,4,5,10,20,30,40,50", and getMPGameDataFromLobbyData reads indices
		// 0–9 in the same order.
		MultiplayerMapDetails cMap = gameData.cMapDetails;

		//Parse Ammo Data

		string pickupAmmoData = string.Empty + cMap.pistolAmmoDropAmount + "," + cMap.rifleAmmoDropAmount + "," + cMap.sniperAmmoDropAmount + "," + cMap.specialAmmoDropAmount + "," + cMap.grenadeAmmoDropAmount
			+ "," + cMap.pistolAmmo + "," + cMap.rifleAmmo + "," + cMap.sniperAmmo + "," + cMap.specialAmmo + "," + cMap.grenadeAmmo;

		//Parse Starting/Possible Weapons

		bool isFirstWep = false;
		string sWeaponStrData = string.Empty;
		// Example: slot 0 holding class 2, sub id 1 and slot 1 holding class 3, sub id 0 give
		// "2,1#3,0".
		for (int i = 0; i < cMap.startingWeapons.Length; i++) {

			Weapon cWeapon = cMap.startingWeapons [i];
			if (cWeapon != null) {
				isFirstWep = true;
				// Each entry is "weaponClass,subId", and entries are joined with "#". The string
				// is read back by MainMenu.main.parseWeaponStringIntoLists.
				sWeaponStrData += string.Empty + (i > 0 ? "#" : string.Empty) + ((int)cWeapon.weaponClass) + "," + cWeapon.weaponSubId;
			}

		}

		// A grenade gets a "#" prefix only if something was already written. For example, grenade
		// id 4 after "2,1#3,0" adds "#" followed by the grenade type's integer and ",4".
		for (int e = 0; e < cMap.startingGrenades.Length; e++) {

			Grenade cGrenade = cMap.startingGrenades [e];
			if (cGrenade != null) {
				// Grenades are stored under WeaponType.grenade with their grenade id in place of
				// a sub id, in the same list as the weapons.
				sWeaponStrData += string.Empty + (isFirstWep == true ? "#" : string.Empty) + ((int)WeaponType.grenade) + "," + cGrenade.id;
				isFirstWep = true;
			}

		}

		bool isFirstPossible = false;
		string spawnAbleWeaponStr = string.Empty;
		// The pickup list uses the same format as the starting loadout.
		for (int i = 0; i < cMap.possibleWeaponSpawns.Length; i++) {

			Weapon cWeapon = cMap.possibleWeaponSpawns [i];
			if (cWeapon != null) {
				isFirstPossible = true;
				spawnAbleWeaponStr += string.Empty + (i > 0 ? "#" : string.Empty) + ((int)cWeapon.weaponClass) + "," + cWeapon.weaponSubId;
			}

		}

		for (int e = 0; e < cMap.possibleGrenadeSpawns.Length; e++) {

			Grenade cGrenade = cMap.possibleGrenadeSpawns [e];
			if (cGrenade != null) {
				spawnAbleWeaponStr += string.Empty + (isFirstPossible == true ? "#" : string.Empty) + ((int)WeaponType.grenade) + "," + cGrenade.id;
				isFirstPossible = true;
			}

		}

		//These lobby details are fetched before any stats menu shows up - match status prevents the user from joining a lobby that
		//has started, however this filtering doesn't prevent disconnected clients from accessing the lobby.

		string lobbyStatus = "0";	//Match not started
		// Without a lobby menu the status stays "0".
		if (MultiplayerLobby_PC.shared != null) {
			int lobbyStatusInt = (int)MultiplayerLobby_PC.shared.lobbyStatus;
			lobbyStatus = lobbyStatusInt.ToString();
		}

		//Parsed

		SteamMatchmaking.SetLobbyData (m_Lobby, "LobbyName", getSteamName() +  "'s Game");
		SteamMatchmaking.SetLobbyData (m_Lobby, "CivCount", gameData.iCivCount.ToString() );
		SteamMatchmaking.SetLobbyData (m_Lobby, "MapCode", ((int)gameData.eMapCode).ToString());
		SteamMatchmaking.SetLobbyData (m_Lobby, "AmmoData", pickupAmmoData);
		SteamMatchmaking.SetLobbyData (m_Lobby, "StartingLoadout", sWeaponStrData);
		SteamMatchmaking.SetLobbyData (m_Lobby, "PickupLoadout", spawnAbleWeaponStr);
		SteamMatchmaking.SetLobbyData (m_Lobby, "GameType", ((int)cMap.gameType).ToString());
		SteamMatchmaking.SetLobbyData (m_Lobby, "KillLimit", gameData.iKillLimit.ToString());
		SteamMatchmaking.SetLobbyData (m_Lobby, "GameStatus", lobbyStatus.ToString());
		SteamMatchmaking.SetLobbyData (m_Lobby, "HostId", getSteamID().ToString());

	}

	public void setMatchInfoFromUNETMatchMatchMakingService(NetworkID netId) {

		if (checkIfInitialised ("Set matchmaking info")) {

			// The network id is cast through Int64 to UInt64 and written as a decimal string.
			// checkIfLobbyDataUpdateIncludesMatchMakingInfo parses it back with ulong.TryParse and
			// then joins.
			SteamMatchmaking.SetLobbyData (m_Lobby, "MatchNetworkID", ((UInt64)(Int64)netId).ToString());

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}

		}
		 
	}

	public void clearMatchInfo() {

		if (checkIfInitialised ("Set matchmaking info")) {

			// An empty value makes the matchmaking check skip the join.
			SteamMatchmaking.SetLobbyData (m_Lobby,  "MatchNetworkID", string.Empty);

		} else {

			if (MenuToast.shared != null) {
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_17") + ": " +  0, null);
			}

		}

	}

	/// <summary>
	/// Only the Disconnected reason is handled. If a join was in progress, it is reported as a
	/// failed join and nothing else happens.
	/// </summary>
	public void OnUNETClientDisconnect(VELVELOR_GameSpecific.EMPRoundEndReason eReason) {
		switch (eReason) {
		case VELVELOR_GameSpecific.EMPRoundEndReason.Disconnected:

			bool handled = false;

			if (MultiplayerLobby_PC.shared != null && MultiplayerLobby_PC.shared.inRoom) {

				if (MultiplayerLobby_PC.shared.connectionState == OnlineConnectionState.joining) {
					MultiplayerLobby_PC.shared.onlineMatchJoinFailed(VELVELOR_GameSpecific.EMPRoundEndReason.Disconnected.ToString());
					handled = true;
				} else {
					// This case still falls through to the steps below, because handled stays
					// false.
					MultiplayerMenu_PC.shared.menuAnim.SetTrigger ("GameEntry");
				}

			}

			if (!handled) {

				// Unless told to stay, the lobby is left. The toast is skipped while the scene is
				// quitting.
				if (!shouldRemainInLobby) {
					leaveLobby();
					if (!GameShortcuts.quittingScene) {
						StartCoroutine(MenuToast.tryWaitTillAvailableToShow (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_02"), null));
					}
				}

				if (MainMenuLoadingScreen.shared != null) {
					MainMenuLoadingScreen.shared.resetScreen ();
				}

			}

			break;
		default:
			break;
		}
	}


    /// <summary>
    /// Leaves m_HostId unchanged when "HostId" is empty or not a valid unsigned number.
    /// </summary>
    private void setHostFromLobbyData(CSteamID lobbyToCheck) {

		string sHostId = SteamMatchmaking.GetLobbyData (lobbyToCheck, "HostId");
		ulong hostIdValue;
		if (sHostId != string.Empty && ulong.TryParse (sHostId, out hostIdValue)) {
			m_HostId = new CSteamID(hostIdValue);
		}

	}

	/// <summary>
	/// Runs after each lobby data refresh. Once a MatchNetworkID is present, the client joins if
	/// the host's persona state reads online right now; otherwise it leaves the room and shows a
	/// toast.
	/// </summary>
	private void checkIfLobbyDataUpdateIncludesMatchMakingInfo(CSteamID lobbyToCheck) {

		string netId = SteamMatchmaking.GetLobbyData (lobbyToCheck, "MatchNetworkID");

		ulong netIdValue;
		if (netId != string.Empty && ulong.TryParse (netId, out netIdValue)) {

			//Check whether the host is connected - if they are join, if not cancel the join.
			SteamFriends.RequestUserInformation(m_HostId, true);
			if (SteamFriends.GetFriendPersonaState (m_HostId) == EPersonaState.k_EPersonaStateOnline) {
				MultiplayerLobby_PC.shared.joinMatch (netIdValue);
			} else {
				//Host offline, cancel.
				//User requested anyway - not an actual error, thus returning to previous menu.
				MultiplayerLobby_PC.shared.leaveRoom (false);
				MenuToast.shared.showToastWithMessageAndPostAction (PLManager.Get().LocalisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_01"), delegate() {
					MultiplayerMenu_PC.shared.menuAnim.SetTrigger("GameEntry");
				});
					
			}

		}

	}

	/// <summary>
	/// Inverse of setLobbyDataFromMPGameData. GetLobbyData returns an empty string for a missing
	/// key, and parseLobbyInt turns that into 0.
	/// </summary>
	private MultiplayerGameData getMPGameDataFromLobbyData(CSteamID lobbyToFetchDataFrom) {

		string lobbyName = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "LobbyName");
		string sCivCount = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "CivCount");
		string sMap = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "MapCode");
		string sAmmoDropData = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "AmmoData");
		string sStartingLoadoutStr = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "StartingLoadout");
		string sPickupLoadoutStr = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "PickupLoadout");
		string sGameType = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "GameType");
		string sKillLimit = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "KillLimit");
		string gameStatus = SteamMatchmaking.GetLobbyData (lobbyToFetchDataFrom, "GameStatus");

		//Parse Data

		int iCivCount = parseLobbyInt(sCivCount);
		int iMapCode = parseLobbyInt(sMap);

		//Split Ammo Data by Comma, parse each as a separate issue

		string[] sAmmoSplit = sAmmoDropData.Split(',');
		int iDropAmountPistol, iDropAmountRifle, iDropAmountSniper, iDropAmountSpecial, iDropAmountGrenade;
		int iPistolAmmo, iRifleAmmo, iSniperAmmo, iSpecialAmmo, iGrenadeAmmo;
		iDropAmountPistol = parseLobbyInt (sAmmoSplit, 0);
		iDropAmountRifle = parseLobbyInt (sAmmoSplit, 1);
		iDropAmountSniper = parseLobbyInt (sAmmoSplit, 2);
		iDropAmountSpecial = parseLobbyInt (sAmmoSplit, 3);
		iDropAmountGrenade = parseLobbyInt (sAmmoSplit, 4);

		iPistolAmmo = parseLobbyInt (sAmmoSplit, 5);
		iRifleAmmo = parseLobbyInt (sAmmoSplit, 6);
		iSniperAmmo = parseLobbyInt (sAmmoSplit, 7);
		iSpecialAmmo = parseLobbyInt (sAmmoSplit, 8);
		iGrenadeAmmo = parseLobbyInt (sAmmoSplit, 9);

		//Parse Starting Weapon

		List<Weapon> startingWeapons = new List<Weapon> ();
		List<Grenade> startingGrenades = new List<Grenade> ();

		// Decodes the "class,subId#..." loadout string into weapon and grenade lists.
		MainMenu.main.parseWeaponStringIntoLists (sStartingLoadoutStr, startingWeapons, startingGrenades);

		//Parse pickupLoadout (SpawnAble)

		List<Weapon> possibleWeapons = new List<Weapon> ();
		List<Grenade> possibleGrenades = new List<Grenade> ();

		MainMenu.main.parseWeaponStringIntoLists(sPickupLoadoutStr, possibleWeapons, possibleGrenades);

		//Get Game Type

		int iGameType = parseLobbyInt (sGameType);

		//Get Killed Limit

		int iKillLimit = parseLobbyInt (sKillLimit);

		//Create Drop Data and Map Details

		MultiplayerMapDetails cMap = new MultiplayerMapDetails ((MultiplayerGameType)iGameType, iDropAmountPistol, iDropAmountRifle, iDropAmountSniper, iDropAmountSpecial, iDropAmountGrenade, iPistolAmmo , iRifleAmmo, iSniperAmmo, iSpecialAmmo, iGrenadeAmmo, startingWeapons.ToArray(), startingGrenades.ToArray(), possibleWeapons.ToArray(), possibleGrenades.ToArray());

		MultiplayerMap cMultiPlayerMap = MultiplayerMapMenu.shared.getMapForMapDesignation ((MapCode)iMapCode);

		MultiplayerGameData gameData = new MultiplayerGameData ();

		// The map code and counts are taken as parsed, with no range check, so a missing or
		// unparsable value becomes 0.
		gameData.eMapCode = (MapCode)iMapCode;
		gameData.iCivCount = iCivCount;
		gameData.cMapDetails = cMap;
		gameData.iKillLimit = iKillLimit;

		return gameData;

	}

	/// <summary>
	/// Accepts only values that fit in a short (-32768 to 32767); "40000" or "abc" both give 0.
	/// </summary>
	private static int parseLobbyInt(string value) {
		short result;
		return short.TryParse (value, out result) ? result : 0;
	}

	/// <summary>
	/// An index past the end of the array gives 0, so short ammo strings still decode.
	/// </summary>
	private static int parseLobbyInt(string[] values, int index) {
		return index < values.Length ? parseLobbyInt (values [index]) : 0;
	}

}
