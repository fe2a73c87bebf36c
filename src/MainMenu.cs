/*
 * Drives the title menu, whose buttons go through evaluateAudioStatusBeforeContinuting so that
 * changed audio settings are autosaved first. The buttons then start a single-player host, open
 * the multiplayer menu or quit. Start resolves scene objects, clears the join list and launches a
 * coroutine that creates a loopback endpoint on port 7777. bLoopBackConnectionIsSetUp stays false
 * until that endpoint is valid, and startSinglePlayer does nothing before then. Presence and the
 * button help bar are updated on start, on entering multiplayer and when a game is triggered, and
 * OnDestroy hides every help bar entry this instance showed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Net;
using UnityEngine.Networking.Match;

public class MainMenu : MonoBehaviour
{
	public static MainMenu main;

	private Text playerNameText;
	private Text versionText;
	List<MatchInfoSnapshot> matchList = new List<MatchInfoSnapshot>();
	/// <summary>
	/// Gate for startSinglePlayer; only CO_CreateSecureTunnelForLoopback sets it true, and only
	/// after the endpoint reports Valid.
	/// </summary>
	bool bLoopBackConnectionIsSetUp = false;
	private bool matchCreated;
	private MatchInfo matchInfo;
	private bool refreshing;
	public GameObject joinGameButton;

	[HideInInspector]
	public Animator mainCanvasAnimator;
	[HideInInspector]
	public NetworkManager manager;

	public List<string> lanGameAddresses = new List<string>();
	public GameObject joinGameLayoutGroup;
	public GameObject mainCanvas;
	public GameObject defaultFocusObject;

	/// <summary>
	/// Filled lazily by fetchGUIDForMachine; both fields are public, so a value set from outside is
	/// returned as is while guidCached is true.
	/// </summary>
	public string cachedGuid;
	public bool guidCached = false;

	void Awake ()
	{
		main = this;	
	}

	void OnDestroy()
	{
		// Stops the endpoint polling coroutine so it cannot write to the network manager or the
		// flag after this object is gone.
		StopAllCoroutines();
		main = null;
		platformMainMenuOnDestroy();
	}

	void Start()
	{
		// WaitForSeconds here and in the loading screen runs on scaled time, so a time scale of
		// zero would stall those waits.
		Time.timeScale = 1;
		mainCanvasAnimator = mainCanvas.GetComponent<Animator>();

		manager = GameObject.Find("NetworkManager").GetComponent<NetworkManager>();

		joinGameLayoutGroup = GameObject.Find("Join_CanvasGroup/Scroll_Panel/ScrollArea/Content");

		SetVersionText("ver. " + ApplicationModel.gameVersion);

		clearGameList();

		InitialiseNetworkManagerForLoopbackConnection ();

		EventSystem.current.SetSelectedGameObject(null);

		StartCoroutine (CO_PlatformMainMenuOnStart ());
	}

	public void singlePlayerButtonPressed()
	{
		SaveGameCanvas.shared.setShowing();
		mainCanvasAnimator.SetBool("showSaveSlots", true);
	}

	public void startSinglePlayer()
	{
		// With the loopback endpoint not ready, including after its creation failed, the press is
		// ignored; this class starts endpoint creation only from Start.
		evaluateAudioStatusBeforeContinuting(()=> {
			if( true == bLoopBackConnectionIsSetUp )
			{
				lanMode = false;
				
				ApplicationModel.gameType = GameType.singlePlayer;
				MainMenuLoadingScreen.shared.loadCurrentBlurb();
				NetworkManager_Custom.netManager.onlineScene = "Main_StartingArea";
				NetworkManager_Custom.netManager.setOfflineScene("MainMenu");
				
				// StartHost runs as the loading screen's post-fade action, after the fade and its
				// one-second wait, not immediately.
				MainMenuLoadingScreen.shared.showLoadingWithAction(() => { NetworkManager_Custom.netManager.StartHost();} );
				platformMainMenuOnTriggerGame(true);
			}
		});
	}

	public void multiplayerButtonPressed()
	{
		evaluateAudioStatusBeforeContinuting(()=>{
			mainCanvasAnimator.SetBool ("multiplayerSelected", true);
			if( MultiplayerMenu_PC.shared != null )
			{
				MultiplayerMenu_PC.shared.startMultiplayerMenu ();
			}
			platformMainMenuToMultiplayer ();
		});
	}

	public void consoleMultiplayerButtonPressed()
	{
		evaluateAudioStatusBeforeContinuting(()=>{
			OnButton_CheckOnlineStateAndLoadMultiplayerMenu ();
		});
	}

	public void exitGameButtonPressed()
	{
		evaluateAudioStatusBeforeContinuting(()=>{
			Application.Quit();
		});
	}
	
	public static bool lanMode = false;
	
	/// <summary>
	/// The action runs at once when there is no menu audio controller or checkIfChangedAndSave
	/// returns false. Otherwise it runs only after two autosave waits wrapped around a new autosave
	/// request.
	/// </summary>
	void evaluateAudioStatusBeforeContinuting(UnityEngine.Events.UnityAction actionToPerformed)
	{
		if (MenuAudioController.shared != null)
		{
			if (MenuAudioController.shared.checkIfChangedAndSave())
			{
				//check if autosave is in progress before starting action, otherwise the audio rollback will not occur before starting the level
				StartCoroutine(StaticMethods.checkAutoSaveProgressBeforeContinuing(delegate()
				{
					//prompt an autosave because the volume has been adjusted
					GameSaveManager.Instance.RequestAutoSave();
					
					//check if autosave is in progress before starting action, otherwise the audio rollback will not occur before Multiplayer menu
					StartCoroutine(StaticMethods.checkAutoSaveProgressBeforeContinuing(()=>{
						actionToPerformed();
					}));
				}));
			}
			else
			{
				actionToPerformed();
			}
		}
		else
		{
			actionToPerformed();
		}
	}

	/// <summary>
	/// Expects "type,id" entries joined by '#'. For example "3,2#5,1.5" gives the pairs ("3","2")
	/// and ("5","1.5"); each type is cast to WeaponType and each id is parsed as a float with the
	/// current culture. Grenade entries go to nadeList by the id truncated to int, the others to
	/// weapList, and lookups that return null are skipped. An empty string or an entry without a
	/// comma throws, leaving the entries added before it in the lists.
	/// </summary>
	public void parseWeaponStringIntoLists(string weapString, List<Weapon> weapList, List<Grenade> nadeList)
	{
		string[] typeIdUnitPairs = weapString.Split('#');

		foreach(string pair in typeIdUnitPairs)
		{
			string[] typeIdArray = pair.Split(',');

			WeaponType type = (WeaponType)Convert.ToInt16(typeIdArray[0]);

			float typeId = Convert.ToSingle(typeIdArray[1]);

			if(type != WeaponType.grenade)
			{
				Weapon weap = WeaponRegistry.registry.getWeaponWithTypeAndId(type, typeId);
				
				if(weap != null)
				{
					weapList.Add(weap);
				}
			}
			else
			{
				Grenade nade = GrenadeRegistry.registry.getGrenadeWithId((int)typeId);

				if(nade != null)
				{
					nadeList.Add(nade);
				}
			}
		}
	}

	/// <summary>
	/// The GUID is made once per instance and kept only in memory, so a new MainMenu produces a
	/// different one unless the fields are set.
	/// </summary>
	public string fetchGUIDForMachine()
	{
		if(guidCached == false)
		{
			cachedGuid = System.Guid.NewGuid().ToString ();
			guidCached = true;
		}

		return cachedGuid;
	}

	private void clearGameList ()
	{
		lanGameAddresses.Clear();

		// Walks backwards because detaching a child shifts the indices of the later ones; children
		// are detached, not destroyed.
		for(int i = joinGameLayoutGroup.transform.childCount - 1; i >= 0; i--)
		{
			joinGameLayoutGroup.transform.GetChild(i).SetParent(null);
		}
	}

	IEnumerator waitBeforeLoadingNewLevel()
	{
		GameObject.Find ("Multiplayer_CanvasGroup").GetComponent<CanvasGroup> ().interactable = false;
		yield return new WaitForSeconds (0.1f);
		SceneManager.LoadScene ("LEVEL01");
	}

	private void InitialiseNetworkManagerForLoopbackConnection()
	{
		if( NetworkManager_Custom.netManager.discovery.running )
		{
			NetworkManager_Custom.netManager.discovery.StopBroadcast();
		}

		// Cleared before the coroutine starts, so single player stays blocked until the new
		// endpoint reports Valid.
		bLoopBackConnectionIsSetUp = false;
		StartCoroutine( CO_CreateSecureTunnelForLoopback() );
	}

	private IEnumerator CO_CreateSecureTunnelForLoopback()
	{
		PL_OnlineManager PLOMan = PLManager.Get().OnlineManager;

		// Any immediate status other than Creating ends the coroutine with
		// bLoopBackConnectionIsSetUp still false.
		PL_OnlineManager.EEndPointStatus eEPStatus = PLOMan.NetworkEndPoint_CreateAsync( PlatformLayer.SPLO_EndPointDescriptor.CreateLoopbackDescriptor( 7777 ) );

		if( PL_OnlineManager.EEndPointStatus.Creating != eEPStatus )
		{
			yield break;
		}

		// Polls once per frame. Creating yields and loops, Valid breaks the switch so the loop
		// condition exits, and any other status ends the coroutine without storing an endpoint.
		while( PL_OnlineManager.EEndPointStatus.Valid != eEPStatus )
		{
			eEPStatus = PLOMan.NetworkEndPoint_CheckStatus();

			switch( eEPStatus )
			{
				case PL_OnlineManager.EEndPointStatus.Creating:
				{
					yield return null;
				}
				break;

				case PL_OnlineManager.EEndPointStatus.Valid:
				break;

				default:
					yield break;

			}
		}

		System.Net.EndPoint PlatformClientEndPoint = PLOMan.NetworkEndPoint_GetCurrent();

		NetworkManager_Custom.netManager.secureTunnelEndpoint = PlatformClientEndPoint;
		bLoopBackConnectionIsSetUp = true;
	}

	/// <summary>
	/// The label is found by path on first use and cached; the second check covers an object found
	/// without a Text component.
	/// </summary>
	private void SetVersionText( string strVersionString )
	{
		if (null == versionText)
		{
			versionText = GameObject.Find( "Canvas_Start/Text_Version" ).GetComponent<Text>();
		}

		if (null != versionText)
		{
			versionText.text = "";
		}
	}

	private void platformRateLimitedSetPresence( VELVELOR_GameSpecific.EGamePresence ePresence, bool bForceSetPresence = false )
	{
		VELVELOR_GameSpecific.RequestSetPresenceForActiveUser( ePresence );
	}

	private IEnumerator CO_PlatformMainMenuOnStart ()
	{
		yield return null; //give method Start() a chance to finish
		platformRateLimitedSetPresence( VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MENU, false );

		PLManager.Get().UIButtonHelpBar.Show( this, PLUI_ButtonHelpBar.EDisplayFlags.Navigation |
																PLUI_ButtonHelpBar.EDisplayFlags.Confirm |
																PLUI_ButtonHelpBar.EDisplayFlags.UserName |
																PLUI_ButtonHelpBar.EDisplayFlags.UserPicker );
	}

	private void platformMainMenuToMultiplayer ()
	{
		platformRateLimitedSetPresence( VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MENU_MP, false );

		PLManager.Get().UIButtonHelpBar.Hide( this );
		PLManager.Get().UIButtonHelpBar.Show( this, PLUI_ButtonHelpBar.EDisplayFlags.Navigation |
																PLUI_ButtonHelpBar.EDisplayFlags.Confirm |
																PLUI_ButtonHelpBar.EDisplayFlags.Back |
																PLUI_ButtonHelpBar.EDisplayFlags.UserName |
																PLUI_ButtonHelpBar.EDisplayFlags.UserPicker );
	}

	private void platformMultiplayerToMainMenu ()
	{
		platformRateLimitedSetPresence( VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MENU, false );

		PLManager.Get().UIButtonHelpBar.Hide( this );
		PLManager.Get().UIButtonHelpBar.Show( this, PLUI_ButtonHelpBar.EDisplayFlags.Navigation |
																PLUI_ButtonHelpBar.EDisplayFlags.Confirm |
																PLUI_ButtonHelpBar.EDisplayFlags.UserName |
																PLUI_ButtonHelpBar.EDisplayFlags.UserPicker );
	}

	/// <summary>
	/// Hides all help bar entries this instance showed, then picks a presence from the network
	/// manager's online scene. Main_StartingArea gives the single- or multiplayer city depending on
	/// the flag, the other listed scenes give fixed multiplayer values, and any unlisted scene
	/// keeps VELVELOR_PRES_SP_EXPLORING. Example: startSinglePlayer sets Main_StartingArea and
	/// passes true, so the single-player city presence is sent.
	/// </summary>
	public void platformMainMenuOnTriggerGame( bool bGameModeIsSinglePlayer = false )
	{
		PLManager.Get().UIButtonHelpBar.HideAllInStackShownBy( this );

		//set presence for single/multiplayer map
		VELVELOR_GameSpecific.EGamePresence ePresenceNew = VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_SP_EXPLORING;

		switch( NetworkManager_Custom.netManager.onlineScene )
		{
			case "Main_StartingArea":
			{
				ePresenceNew = bGameModeIsSinglePlayer ? VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_SP_CITY : VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MP_CITY;
			}
			break;

			case "LEVEL01":
			{
				ePresenceNew = VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MP_MARKET;
			}
			break;

			case "LEVEL04_Tears":
			{
				ePresenceNew = VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MP_TEARS;
			}
			break;

			case "MP_03_AutoShow":
			{
				ePresenceNew = VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MP_AUTOSHOW;
			}
			break;

			case "MP_04_LooksLikeAQuadrocopter":
			{
				ePresenceNew = VELVELOR_GameSpecific.EGamePresence.VELVELOR_PRES_MP_QUADRO;
			}
			break;
		}
		
		platformRateLimitedSetPresence( ePresenceNew, true );
		PLManager.Get().FromGame_InformLoadingStarted();
	}

	private void platformMainMenuOnDestroy()
	{
		PLManager.Get().UIButtonHelpBar.HideAllInStackShownBy( this );
	}

	private enum EMPPermissionCheckState:int
	{
		Idle,
		CheckingAsync,
	}
	/// <summary>
	/// While CheckingAsync, further presses of the online check button fall through the switch and
	/// do nothing.
	/// </summary>
	private EMPPermissionCheckState m_eMPPermissionCheckingState = EMPPermissionCheckState.Idle;

	[System.Diagnostics.Conditional( "LOCAL_DEBUG_LOG" )]
	private void DEBUGLOG( string strLogMe )
	{
	}
	
	public void OnButton_CheckOnlineStateAndLoadMultiplayerMenu()
	{
		switch( m_eMPPermissionCheckingState )
		{
			case EMPPermissionCheckState.Idle:
			{
				m_eMPPermissionCheckingState = EMPPermissionCheckState.CheckingAsync;

				PLManager.Get().OnlineManager.ValidateAndHandleErrors_UserIsAbleToUseOnlineMultiplayer(
						PLManager.Get().ActiveUser,
						( PL_OnlineManager cOnMan, PL_OnlineManager.ECBOnlineCheckResult eOnlineCheckResult ) =>
						{
							// Reset for every result so the button works again; only Ok goes on to
							// load the multiplayer menu scene, and other results do nothing in
							// this callback.
							m_eMPPermissionCheckingState = EMPPermissionCheckState.Idle;

							switch( eOnlineCheckResult )
							{
								case PL_OnlineManager.ECBOnlineCheckResult.Ok:
								{
									PLManager.Get().LoadingScreen.RequestLoadLevel( MultiplayerMenu.k_strScene_MultiplayerMenu );
								}
								break;
							}
						});
			}
			break;
		}
	}

	/// <summary>
	/// Calls to this method are compiled only when THIS_IS_A_DEMO_BUILD is defined. It resets the
	/// current slot in memory and prefixes the version label, so versionText must already be
	/// assigned.
	/// </summary>
	[System.Diagnostics.Conditional( "THIS_IS_A_DEMO_BUILD" )]
	private void DEMOBUILD_IfThisIsADemoBuildWipeProgressData()
	{
		Debug.LogWarning( "<color=\"red\"><b>THIS IS A DEMO BUILD - wiping save slot " + GameSaveManager.Instance.GetCurrentSaveSlot() + " to default " +
				"in memory this isn't permanent until the next save</b></color>" );

		Debug.LogWarning( "<color=\"#AA0000FF\"><b>N.B. disable DEMO BUILD by commenting out #define THIS_IS_A_DEMO_BUILD at the top of MainMenu.cs</b></color>" );

		GameSaveManager.Instance.ResetCurrentSlotDataToDefaultInMemory();
		versionText.text = "GDC 2017 DEMO " + versionText.text;
	}
}
