/*
 * Shows a read-only summary of the selected multiplayer game in the lobby. Awake caches every
 * label, image, button and list parent by child path. setupUiFromMultiplayerGameData clears them,
 * fills the texts from the game data and its map details, and instantiates one weaponListItem per
 * starting or spawnable grenade and weapon. Update hides the panel whenever the multiplayer menu
 * leaves the host or client lobby states, and shows the customise button only while this machine
 * is hosting. Whether the panel is shown is kept in the animator's MPGamePreview.Display bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerGamePreview : MonoBehaviour {

	public static MultiplayerGamePreview shared;
	public GameObject weaponListItem;
	private MultiplayerMenu multiplayerMenu;
	private Animator UIAnimator;

	private Transform startingWeaponsParent;
	private Transform spawnWeaponParent;

	private Text startingGrenadeAmmo;
	private Text startingPistolAmmo;
	private Text startingRifleAmmo;
	private Text startingSniperAmmo;
	private Text startingSpecialAmmo;

	private Text pickupGrenadeAmmo;
	private Text pickupPistolAmmo;
	private Text pickupRifleAmmo;
	private Text pickupSniperAmmo;
	private Text pickupSpecialAmmo;
	
	private Button buttonCustomiseGame;
	private Text gameType;
	private Text mapName;
	private Image mapImage;
	private Text killLimit;
	private Text civCount;

	protected virtual void Awake()
	{
		shared = this;
		multiplayerMenu = GameObject.FindObjectOfType<MultiplayerMenu>();
		UIAnimator = GetComponent<Animator>();

		startingWeaponsParent = transform.FindChild("StartingAmmo_Group/Scroll_Panel_Loadout/ScrollArea/Content");
		spawnWeaponParent = transform.FindChild("Pickups_Group/Scroll_Panel_Loadout/ScrollArea/Content");

		// Paths must match the hierarchy exactly; a missing child makes FindChild return null and
		// the chained GetComponent throw, which stops the rest of Awake.
		startingGrenadeAmmo = transform.FindChild("StartingAmmo_Group/Panel_StartingAmmo/ScrollArea/Content/GrenadeAmmo/Details/Text_Ammount").GetComponent<Text>();
		startingPistolAmmo = transform.FindChild("StartingAmmo_Group/Panel_StartingAmmo/ScrollArea/Content/PistolAmmo/Details/Text_Ammount").GetComponent<Text>();
		startingRifleAmmo = transform.FindChild("StartingAmmo_Group/Panel_StartingAmmo/ScrollArea/Content/RifleAmmo/Details/Text_Ammount").GetComponent<Text>();
		startingSniperAmmo = transform.FindChild("StartingAmmo_Group/Panel_StartingAmmo/ScrollArea/Content/SniperAmmo/Details/Text_Ammount").GetComponent<Text>();
		startingSpecialAmmo = transform.FindChild("StartingAmmo_Group/Panel_StartingAmmo/ScrollArea/Content/SpecialAmmo/Details/Text_Ammount").GetComponent<Text>();

		pickupGrenadeAmmo = transform.FindChild("Pickups_Group/Panel_StartingAmmo/ScrollArea/Content/GrenadeAmmo/Details/Text_Ammount").GetComponent<Text>();
		pickupPistolAmmo = transform.FindChild("Pickups_Group/Panel_StartingAmmo/ScrollArea/Content/PistolAmmo/Details/Text_Ammount").GetComponent<Text>();
		pickupRifleAmmo = transform.FindChild("Pickups_Group/Panel_StartingAmmo/ScrollArea/Content/RifleAmmo/Details/Text_Ammount").GetComponent<Text>();
		pickupSniperAmmo = transform.FindChild("Pickups_Group/Panel_StartingAmmo/ScrollArea/Content/SniperAmmo/Details/Text_Ammount").GetComponent<Text>();
		pickupSpecialAmmo = transform.FindChild("Pickups_Group/Panel_StartingAmmo/ScrollArea/Content/SpecialAmmo/Details/Text_Ammount").GetComponent<Text>();

		buttonCustomiseGame = transform.FindChild("GameDetails_Group/Mask_Details/Details_Layout/Button_Customise").GetComponent<Button>();
		gameType = transform.FindChild("GameDetails_Group/Mask_Details/Details_Layout/Text_GameType").GetComponent<Text>();
		mapName = transform.FindChild("GameDetails_Group/Mask_Details/Details_Layout/Text_MapName").GetComponent<Text>();
		mapImage = transform.FindChild("GameDetails_Group/Mask_Details/Details_Layout/MapImageWrapper/MapImage").GetComponent<Image>();
		killLimit = transform.FindChild("GameDetails_Group/Mask_Details/Details_Layout/Details_Row/Object_Kills/Text_Ammount").GetComponent<Text>();
		civCount = transform.FindChild("GameDetails_Group/Mask_Details/Details_Layout/Details_Row/Object_CivCount/Text_Ammount").GetComponent<Text>();
	}

	protected virtual void OnDestroy()
	{

	}

	protected virtual void Update()
	{
		// Only hides; showing happens in setupUiFromMultiplayerGameData, so the panel stays hidden
		// after re-entering a valid state until new data is set.
		if( false == MultiplayerMenuIsInAValidStateToShowUI() && UIIsDisplayed() )
		{
			SetUIDisplayed( false );
		}

		// Each branch writes only when the button's active state differs from the hosting state,
		// so SetActive is not called every frame.
		if( false == ThisMachineIsHosting() && buttonCustomiseGame.gameObject.activeSelf )
		{
			buttonCustomiseGame.gameObject.SetActive( false );
		}
		else if( ThisMachineIsHosting() && false == buttonCustomiseGame.gameObject.activeSelf )
		{
			buttonCustomiseGame.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// Hides the preview and the host lobby menu while the settings panel is open; the host menu
	/// step is skipped when Awake found no MultiplayerMenu.
	/// </summary>
	public virtual void ButtonOnClick_CustomiseGame()
	{
		MultiplayerGameSettings.shared.gameObject.SetActive(true);
		SetUIDisplayed( false );

		if( multiplayerMenu )
		{
			multiplayerMenu.m_GameLobbyHostMenu.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// True only for the three host lobby states; the client lobby and joining states count as not
	/// hosting.
	/// </summary>
	protected virtual bool ThisMachineIsHosting()
	{
		switch( multiplayerMenu.CurrentState )
		{
			case MultiplayerMenu.EState.GameLobby_Host:
			case MultiplayerMenu.EState.GameLobby_Host_FindingPlayers:
			case MultiplayerMenu.EState.GameLobby_Host_FindingPlayers_Cancelling:
			return true;

			default:
			return false;
		}
	}

	/// <summary>
	/// Same host states as ThisMachineIsHosting plus the client lobby; joining and every unlisted
	/// state return false through the shared default.
	/// </summary>
	protected virtual bool MultiplayerMenuIsInAValidStateToShowUI()
	{
		switch( multiplayerMenu.CurrentState )
		{
			case MultiplayerMenu.EState.GameLobby_Host:
			case MultiplayerMenu.EState.GameLobby_Host_FindingPlayers:
			case MultiplayerMenu.EState.GameLobby_Host_FindingPlayers_Cancelling:
			case MultiplayerMenu.EState.GameLobby_Client:
			return true;

			default:
			case MultiplayerMenu.EState.GameLobby_Joining:
			return false;
		}
	}

	/// <summary>
	/// The animator bool is the only record of visibility, so UIIsDisplayed and SetUIDisplayed must
	/// use the same parameter name.
	/// </summary>
	protected virtual bool UIIsDisplayed()
	{
		return UIAnimator.GetBool( "MPGamePreview.Display" );
	}

	public virtual void SetUIDisplayed( bool bDisplay )
	{
		UIAnimator.SetBool( "MPGamePreview.Display", bDisplay );
	}

	public void setupUiFromMultiplayerGameData(MultiplayerGameData gameData)
	{
		// Data arriving outside a lobby state is dropped without touching what is shown.
		if( false == MultiplayerMenuIsInAValidStateToShowUI() )
		{
			return;
		}

		if( false == UIIsDisplayed() )
		{
			SetUIDisplayed( true );
		}

		clearPreviewData();

		MultiplayerMapDetails mapData = gameData.cMapDetails;

		gameType.text = getStringForGameType(mapData.gameType);
		killLimit.text = gameData.iKillLimit.ToString();
		civCount.text = gameData.iCivCount.ToString();

		// Map name and large image come from the settings' map for eMapCode, while game type and
		// ammo figures come from gameData.cMapDetails.
		MultiplayerMap cMapDetails = MultiplayerGameSettings.shared.getMapForMapDesignation(gameData.eMapCode);
		mapName.text = cMapDetails.getLocalisedDisplayName();
		mapImage.sprite = cMapDetails.largeMapSprite;
		
		startingGrenadeAmmo.text = mapData.grenadeAmmo.ToString();
		startingPistolAmmo.text = mapData.pistolAmmo.ToString();
		startingRifleAmmo.text = mapData.rifleAmmo.ToString();
		startingSniperAmmo.text = mapData.sniperAmmo.ToString();
		startingSpecialAmmo.text = mapData.specialAmmo.ToString();

		pickupGrenadeAmmo.text = mapData.grenadeAmmoDropAmount.ToString();
		pickupPistolAmmo.text = mapData.pistolAmmoDropAmount.ToString();
		pickupRifleAmmo.text = mapData.rifleAmmoDropAmount.ToString();
		pickupSniperAmmo.text = mapData.sniperAmmoDropAmount.ToString();
		pickupSpecialAmmo.text = mapData.specialAmmoDropAmount.ToString();
		
		// Starting grenades are appended before starting weapons under the same parent, and pickup
		// grenades before pickup weapons, so this loop order sets the sibling order.
		for(int i = 0; i < mapData.startingGrenades.Length; i ++)
		{
			GameObject listItem = (GameObject)Instantiate (weaponListItem, Vector2.zero, Quaternion.identity);
			listItem.transform.SetParent(startingWeaponsParent);
			// SetParent keeps the world transform by default, so the local scale is reset to 1 to
			// cancel any scale of the parent canvas.
			listItem.transform.localScale = new Vector3(1,1,1);
			configureListItemForGrenade(listItem, mapData.startingGrenades[i]);
		}
		
		for(int i = 0; i < mapData.startingWeapons.Length; i ++)
		{
			GameObject listItem = (GameObject)Instantiate (weaponListItem, Vector2.zero, Quaternion.identity);
			listItem.transform.SetParent(startingWeaponsParent);
			listItem.transform.localScale = new Vector3(1,1,1);
			configureListItemForWeapon(listItem, mapData.startingWeapons[i]);
		}

		for(int i = 0; i < mapData.possibleGrenadeSpawns.Length; i ++)
		{
			GameObject listItem = (GameObject)Instantiate (weaponListItem, Vector2.zero, Quaternion.identity);
			listItem.transform.SetParent(spawnWeaponParent);
			listItem.transform.localScale = new Vector3(1f, 1f, 1f);
			configureListItemForGrenade(listItem, mapData.possibleGrenadeSpawns[i]);
		}

		for(int i = 0; i < mapData.possibleWeaponSpawns.Length; i ++)
		{
			GameObject listItem = (GameObject)Instantiate (weaponListItem, Vector2.zero, Quaternion.identity);
			listItem.transform.SetParent(spawnWeaponParent);
			listItem.transform.localScale = new Vector3(1f, 1f, 1f);
			configureListItemForWeapon(listItem, mapData.possibleWeaponSpawns[i]);
		}		
	}

	public void CustomiseGameButton_SetInteractivity( bool bIsInteractive )
	{
		buttonCustomiseGame.interactable = bIsInteractive;
	}

	public void clearPreviewData()
	{
		gameType.text = "-";
		killLimit.text = "-";
		civCount.text = "-";
		mapName.text = "-";

		startingGrenadeAmmo.text = "-";
		startingPistolAmmo.text = "-";
		startingRifleAmmo.text = "-";
		startingSniperAmmo.text = "-";
		startingSpecialAmmo.text = "-";

		pickupGrenadeAmmo.text = "-";
		pickupPistolAmmo.text = "-";
		pickupRifleAmmo.text = "-";
		pickupSniperAmmo.text = "-";
		pickupSpecialAmmo.text = "-";

		// Destroy is deferred to the end of the frame, so the old rows are still children while
		// setupUiFromMultiplayerGameData adds new ones in the same frame.
		foreach( Transform t in startingWeaponsParent )
		{
			Destroy( t.gameObject );
		}

		foreach( Transform t in spawnWeaponParent )
		{
			Destroy( t.gameObject );
		}
	}

	/// <summary>
	/// Expects the list item to hold WeaponDetails/Text_WeaponName and WeaponDetails/Image_Weapon;
	/// grenades use wheelImage, weapons use weaponWheelImage.
	/// </summary>
	public void configureListItemForGrenade(GameObject objToconfigure, Grenade nade)
	{
		Text weaponName = objToconfigure.transform.FindChild("WeaponDetails/Text_WeaponName").GetComponent<Text>();
		Image weaponImage = objToconfigure.transform.FindChild("WeaponDetails/Image_Weapon").GetComponent<Image>();

		weaponName.text = nade.getLocalisedDisplayName();
		weaponImage.sprite = nade.wheelImage;
	}

	public void configureListItemForWeapon(GameObject objToconfigure, Weapon weap)
	{
		Text weaponName = objToconfigure.transform.FindChild("WeaponDetails/Text_WeaponName").GetComponent<Text>();
		Image weaponImage = objToconfigure.transform.FindChild("WeaponDetails/Image_Weapon").GetComponent<Image>();

		weaponName.text = weap.getLocalisedDisplayName();
		weaponImage.sprite = weap.weaponWheelImage;
	}

	/// <summary>
	/// Maps deathMatch and royale to localisation string IDs; any other type passes "-" through the
	/// same lookup rather than returning it directly.
	/// </summary>
	public string getStringForGameType(MultiplayerGameType type)
	{
		PL_LocalisationManager LocMan = PLManager.Get().LocalisationManager;
		string stringToLoc = string.Empty;
		
		switch(type)
		{
			case MultiplayerGameType.deathMatch:
			{
				stringToLoc = "VELVELOR_MainMenu_2_14";
			}
			break;
			
			case MultiplayerGameType.royale:
			{
				stringToLoc = "VELVELOR_MainMenu_2_15";
			}
			break;
			
			default:
			{
				stringToLoc = "-";
			}
			break;
		}
		
		return LocMan.GetLocalisedStringForStringID(stringToLoc);
	}
}
