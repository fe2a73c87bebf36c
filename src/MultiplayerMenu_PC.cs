/*
 * Drives the multiplayer menu on PC through animator triggers such as "ModeSelect", "GameEntry",
 * "FindGame" and "Lobby". Each button handler fires the trigger for the next screen, then sets up
 * that screen through the static shared instances of the game list, lobby, preview, settings and
 * SteamInterface, usually after a null check. Awake must run before any handler, since it stores
 * the instance and the animator.
 */
using UnityEngine;
using UnityEngine.UI;

// The script which initialises the multiplayer game, this needs to be attached to the multiplayerMenu game object in the main canvas for now.
public class MultiplayerMenu_PC : MonoBehaviour
{
	
	public static MultiplayerMenu_PC shared;
	[HideInInspector] public Animator menuAnim;
	
	void Awake ()
	{
		// Whichever instance wakes up last becomes the shared one.
		shared = this;
		menuAnim = GetComponent<Animator> ();
	}
	
	public void startMultiplayerMenu ()
	{			
		menuAnim.SetTrigger ("ModeSelect");
		
		// Loads the saved game settings when the menu opens, before a game type is chosen.
		MultiplayerGameSettings.initialiseGameDataFromFile();
	}
	
	public void ButtonPressBackToMain ()
	{
		menuAnim.SetTrigger ("AllOff");

		if (MainMenu.main != null){
			MainMenu.main.mainCanvasAnimator.SetBool("multiplayerSelected", false);
		}

		// Stops any LAN discovery broadcast that is still running when leaving multiplayer.
		if (NetworkManager_Custom.netManager.discovery.running) {
			NetworkManager_Custom.netManager.discovery.StopBroadcast ();
		}
	}
	
	public void ButtonPressTypeDeathMatch ()
	{
		menuAnim.SetTrigger ("GameEntry");
		
		// The game type is set before initUI runs, so the entry screen can build itself for that
		// type.
		MultiplayerGameSettings.shared.setGameType (MultiplayerGameType.deathMatch);
		
		if (MultiplayerEntryScreen_PC.shared != null) {
			MultiplayerEntryScreen_PC.shared.initUI ();
		}
	}
	
	public void ButtonPressTypeT42Royale ()
	{
		menuAnim.SetTrigger ("GameEntry");
		
		MultiplayerGameSettings.shared.setGameType (MultiplayerGameType.royale);
		
		if (MultiplayerEntryScreen_PC.shared != null) {
			MultiplayerEntryScreen_PC.shared.initUI ();
		}
	}
	
	public void ButtonPressBackToModeSelect ()
	{
		menuAnim.SetTrigger ("ModeSelect");
	}
	
	public void ButtonPressFindGame ()
	{
		menuAnim.SetTrigger ("FindGame");
		
		if (MultiplayerGameList_PC.shared != null) {
			MultiplayerGameList_PC.shared.listType = MPListType.online;
			
			MultiplayerGameList_PC.shared.refreshList ();
		}
	}
	
	/// <summary>
	/// The three "create" handlers differ only in the privateLobby flag and the lobby type; the LAN
	/// version does not touch SteamInterface.
	/// </summary>
	public void ButtonPressCreateGame ()
	{
		menuAnim.SetTrigger ("Lobby");
		
		if (SteamInterface.shared != null) {
			SteamInterface.shared.privateLobby = false;
		}

		if (MultiplayerGamePreview.shared != null){
			// The preview is built from MultiplayerGameSettings.currentGameData before the lobby's
			// initUI runs.
			MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData(MultiplayerGameSettings.currentGameData);
		}
		
		if (MultiplayerLobby_PC.shared != null) {
			MultiplayerLobby_PC.shared.type = LobbyType.host;
			
			MultiplayerLobby_PC.shared.initUI();
		}
	}
	
	public void ButtonPressCreatePrivateGame ()
	{
		menuAnim.SetTrigger ("Lobby");
		
		
		if (SteamInterface.shared != null) {
			SteamInterface.shared.privateLobby = true;
		}
		
		if (MultiplayerGamePreview.shared != null){
			MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData(MultiplayerGameSettings.currentGameData);
		}

		if (MultiplayerLobby_PC.shared != null) {
			MultiplayerLobby_PC.shared.type = LobbyType.host;

			MultiplayerLobby_PC.shared.initUI();
		}
	}
	
	public void ButtonPressCreateLANGame ()
	{
		menuAnim.SetTrigger ("Lobby");

		if (MultiplayerGamePreview.shared != null){
			MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData(MultiplayerGameSettings.currentGameData);
		}
		
		if (MultiplayerLobby_PC.shared != null) {
			MultiplayerLobby_PC.shared.type = LobbyType.lanHost;
			
			MultiplayerLobby_PC.shared.initUI();
		}
	}
	
	public void ButtonPressQuickMatch ()
	{
	
	}
	
	public void ButtonPressBackOutOfFindGame ()
	{
		menuAnim.SetTrigger ("GameEntry");
	}
	
	public void ButtonPressSortMode ()
	{
	
	}

	public void ToggleSelectFriendsOnly (bool selected)
	{
		if (SteamInterface.shared != null) {
			SteamInterface.shared.setFriendLobbiesFilter (selected);
		}

		MultiplayerGameList_PC.shared.refreshList();
	}
	
	public void ButtonPressRefresh ()
	{
		MultiplayerGameList_PC.shared.refreshList ();
	}
	
	/// <summary>
	/// Acts only when the toggle turns on; turning it off does nothing.
	/// </summary>
	public void ToggleSelectOnline (bool selected)
	{
		if (selected) {
			MultiplayerGameList_PC.shared.updateListForType (MPListType.online);
		}
	}
	
	public void ToggleSelectLan (bool selected)
	{
		if (selected) {
			MultiplayerGameList_PC.shared.updateListForType (MPListType.lan);
		}
	}
	
	public void ButtonPressBackOutOfLobby ()
	{				
		menuAnim.SetTrigger ("GameEntry");
		
		// The animator goes back to game entry before the lobby is left.
		MultiplayerLobby_PC.shared.leaveRoom (false);
	}
	
	public void ButtonPressBeginGame ()
	{
		if (MultiplayerLobby_PC.shared != null) {
			MultiplayerLobby_PC.shared.beginGameButtonPressed ();
		}
	}

	public void ButtonPressInviteFriend ()
	{
		if (SteamInterface.shared != null)
        {
			SteamInterface.shared.openInviteDialog();
		}
	}
	
	public void ButtonPressCustomiseGame ()
	{
		if (MultiplayerLobby_PC.shared != null) {
			MultiplayerLobby_PC.shared.settingsButtonPressed ();
		}
	}
	
	/// <summary>
	/// Resets the settings sliders to their defaults whenever the lobby screen is shown.
	/// </summary>
	public void CallbackLobbyShown ()
	{
		if (MultiplayerGameSettings.shared != null) {
			MultiplayerGameSettings.shared.setSliderDefaults ();
		}
	}
}
