/*
 * Sets up a multiplayer match scene. Awake registers the static instance and takes the loadout
 * profile from ApplicationModel. Start finds spawn points, writes the profile's drop amounts into
 * each ammo pad, and runs setup for the current game type. initPlayer later gives the local player
 * its spawn position, weapons and ammo, while BeginTimer counts timeRemaining down once per
 * second. MultiplayerMapDetails carries the loadout and is built from a setup status by its
 * factory.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Linq;
using System.Collections.Generic;


public class MultiplayerLevel : Level
{
    /// <summary>
    /// Static handle set in Awake so other scripts can reach the active level.
    /// </summary>
    public static MultiplayerLevel level;

    /// <summary>
    /// Local player object, assigned in initPlayer.
    /// </summary>
    public static GameObject player;
    [HideInInspector]
    public int playerCount = 1;
    [HideInInspector]
    public int timeRemaining;
    [HideInInspector]
    public bool  isCountingDown;
	[HideInInspector]
	public ScoreBoard scoreBoard;
    public MultiplayerMapDetails currentLoadoutProfile;
    public GameObject[] spawnPoints;
    public GameObject[] ammoPads;
    public GameObject[] weaponSpawnPads;

    public Weapon[] possibleWeaponSpawns;
    public Grenade[] possibleGrenadeSpawns;

    public override void Awake()
    {
        level = this;
        // The profile may be null; every loadout step below checks it and is skipped when it is,
        // leaving pads and player with their defaults.
        currentLoadoutProfile = ApplicationModel.currentLoadoutProfile;
    }


    // Use this for initialization
    void Start () 
	{
		// Makes the match run at normal speed whatever time scale was in effect when the scene
		// loaded.
		Time.timeScale = 1;
		
		if(shouldAutoStartMusic)
			SoundLoopController.controller.startAmbient();
	
		scoreBoard = GetComponent<ScoreBoard>();

		// Spawn points are found by tag each time Start runs, replacing the inspector array.
		spawnPoints = GameObject.FindGameObjectsWithTag ("PlayerSpawner");

        //  Sort out the mode
        if(currentLoadoutProfile != null)
        {
            ammoPads = GameObject.FindGameObjectsWithTag("AmmoSpawnPad");
            weaponSpawnPads = GameObject.FindGameObjectsWithTag("WeaponSpawnPad");

            // Each pad gets the drop amount for its weapon type; for example, a pad whose
            // weaponTypeToSpawn is rifle receives rifleAmmoDropAmount. Types outside the five
            // cases keep their existing amount, and empty entries or objects without AmmoSpawnPad
            // are skipped.
            for(int i = 0; i < ammoPads.Length; i++)
            {
                GameObject currentAmmoPad = ammoPads[i];
                if(currentAmmoPad)
                {
                    AmmoSpawnPad currentPad = currentAmmoPad.GetComponent<AmmoSpawnPad>();
                    if(currentPad)
                    {
                        switch(currentPad.weaponTypeToSpawn)
                        {
                            case WeaponType.pistol:
                                currentPad.ammoAmountToSpawn = currentLoadoutProfile.pistolAmmoDropAmount;
                                break;
                            case WeaponType.rifle:
                                currentPad.ammoAmountToSpawn = currentLoadoutProfile.rifleAmmoDropAmount;
                                break;
                            case WeaponType.sniper:
                                currentPad.ammoAmountToSpawn = currentLoadoutProfile.sniperAmmoDropAmount;
                                break;
                            case WeaponType.special:
                                currentPad.ammoAmountToSpawn = currentLoadoutProfile.specialAmmoDropAmount;
                                break;
                            case WeaponType.grenade:
                                currentPad.ammoAmountToSpawn = currentLoadoutProfile.grenadeAmmoDropAmount;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // The spawn pools come from the profile only when it exists; otherwise the inspector
            // arrays stay.
            possibleWeaponSpawns = currentLoadoutProfile.possibleWeaponSpawns;
            possibleGrenadeSpawns = currentLoadoutProfile.possibleGrenadeSpawns;
        }

        // Single player needs no extra setup. Clients and the server both start royale mode when
        // the profile asks for it, but only the server may broadcast on LAN and seed the clock
        // from the configured game length.
        switch (ApplicationModel.gameType)
		{
			case GameType.singlePlayer:
				break;

			case GameType.client:
                if (MultiplayerObjectController.shared != null && currentLoadoutProfile != null && currentLoadoutProfile.gameType == MultiplayerGameType.royale)
                {
                    MultiplayerObjectController.shared.initRoyaleMode();
                }
				break;

			case GameType.server:
				if(MainMenu.lanMode)
					NetworkManager_Custom.netManager.startBroadcastingLan(null);

				// Seconds as consumed by _tick, which subtracts one per second.
				timeRemaining = ApplicationModel.multiplayerGameLength;
                if (MultiplayerObjectController.shared != null && currentLoadoutProfile != null && currentLoadoutProfile.gameType == MultiplayerGameType.royale)
                {
                    MultiplayerObjectController.shared.initRoyaleMode();
                }
                break;
		}
	}
	
	/// <summary>
	/// Called with the local player's object. The spawn position is picked by SpawnPointController
	/// and handed to PlayerSyncOverflow rather than written to the transform here.
	/// </summary>
	public void initPlayer(GameObject playerObj)
	{
		player = playerObj;
		player.GetComponent<PlayerSyncOverflow>().SetSendPlayerToPosition(SpawnPointController.controller.getRandomSpawnPoint().worldPosition);
		ScoreBoard.ownPlayer = player;

		// The compass is optional; when present it follows the player's Armature child.
		GameObject objectiveCompass = GameObject.Find("ObjectiveCompass") as GameObject;
		if(objectiveCompass != null)
			objectiveCompass.GetComponent<FollowTarget>().followTarget = player.transform.Find("Armature").gameObject;

        if (currentLoadoutProfile != null)
        {
            Transform playerArmature = player.transform.FindChild("Armature");
            if (playerArmature != null)
            {
                PlayerWeaponInventory inventory = playerArmature.GetComponent<PlayerWeaponInventory>();
                if (inventory)
                {
                    // Null slots in the profile's weapon and grenade arrays are skipped, so a
                    // loadout can leave gaps.
                    for (int i = 0; i < currentLoadoutProfile.startingWeapons.Length; i++)
                    {
                        Weapon currentWeapon = currentLoadoutProfile.startingWeapons[i];
                        if (currentWeapon != null)
                        {
                            inventory.addWeaponToBelt(currentWeapon, false);
                        }
                    }

                    for (int i = 0; i < currentLoadoutProfile.startingGrenades.Length; i++)
                    {
                        Grenade currentG = currentLoadoutProfile.startingGrenades[i];
                        if (currentG != null)
                        {
                            inventory.addGrenadeToInventory(currentG, false);
                        }
                    }

                    // Ammo totals are overwritten, not added to, once the items are placed.
                    inventory.pistolAmmo = currentLoadoutProfile.pistolAmmo;
                    inventory.rifleAmmo = currentLoadoutProfile.rifleAmmo;
                    inventory.sniperAmmo = currentLoadoutProfile.sniperAmmo;
                    inventory.specialAmmo = currentLoadoutProfile.specialAmmo;
                    inventory.grenadeAmmo = currentLoadoutProfile.grenadeAmmo;

                    // The weapon UI is initialised only after items and ammo are set, so it is
                    // built from the full loadout.
                    inventory.initWeaponUI();
                }
                PlayerWeaponSwitch weaponSwitcher = playerArmature.GetComponent<PlayerWeaponSwitch>();
                if(weaponSwitcher != null)
                {
                    weaponSwitcher.initialiseForMP();
                }

                PlayerClothing playerClothes = playerArmature.GetComponent<PlayerClothing>();
                // In multiplayer, the player's appearance is set to randomise on each death.
                if(playerClothes)
                    playerClothes.randomiseAppreanceOnDeath = true;
            }
        }
        
	}
	
	/// <summary>
	/// The kill limit and total length go to ApplicationModel, which is shared beyond this level,
	/// while the remaining time is stored only on this instance.
	/// </summary>
	public void setGameSettings(int killLimit, int timeleft, int timeLimit)
	{
		ApplicationModel.multiplayerKillLimit = killLimit;
		timeRemaining = timeleft;
		ApplicationModel.multiplayerGameLength = timeLimit;
	}
	
	/// <summary>
	/// Only records the count; nothing is spawned here.
	/// </summary>
	public void spawnPlayerForCount(int currentPlayerCount)
	{
		this.playerCount = currentPlayerCount;
	}

    #region match settings
    /// <summary>
    /// The guard stops a second call from starting a parallel chain of ticks, which would drain the
    /// clock twice as fast.
    /// </summary>
    public void BeginTimer()
	{
		if(!isCountingDown)
		{
			isCountingDown = true;
			Invoke ("_tick",1f);
		}
	}
	
	/// <summary>
	/// Reschedules itself every second through Invoke while time remains. For example,
	/// timeRemaining 3 becomes 2, 1 and 0 over three ticks, and the chain stops at 0 with
	/// isCountingDown cleared so BeginTimer can start it again. If the timer starts at 0 or below,
	/// one tick leaves a negative value and stops.
	/// </summary>
	void _tick()
	{
		timeRemaining -= 1;
		
		if(timeRemaining > 0)
		{
			Invoke("_tick",1f);
		}
		else
		{
			isCountingDown = false;
		}
	}
    #endregion
}

/// <summary>
/// Loadout for a match: the game type, starting items and ammo, the pools that drop pads draw from,
/// and per-type drop amounts.
/// </summary>
[System.Serializable] //ALL CLIENTS MUST INIT WITH SAME VERSION OF THIS CLASS!!! YOU HAVE BEEN WARNED!!! THIS NEEDS TO BE SERIALIZABLE!
public class MultiplayerMapDetails
{
    public MultiplayerGameType gameType;

    public Weapon[] startingWeapons;
    public Grenade[] startingGrenades;

    public Weapon[] possibleWeaponSpawns;
    public Grenade[] possibleGrenadeSpawns;

    public int pistolAmmo, rifleAmmo, sniperAmmo, specialAmmo, grenadeAmmo;

    public int pistolAmmoDropAmount, rifleAmmoDropAmount, sniperAmmoDropAmount, specialAmmoDropAmount, grenadeAmmoDropAmount;

    /// <summary>
    /// The first five ints are drop amounts and the second five are starting ammo, the reverse of
    /// the field order. For example, pi becomes pistolAmmoDropAmount and piS becomes pistolAmmo, so
    /// callers must pass them in that order.
    /// </summary>
    public MultiplayerMapDetails(MultiplayerGameType type, int pi, int ri, int sn, int sp, int gr, int piS, int riS, int snS, int spS, int grS, Weapon[] startWeaps, Grenade[] startNades, Weapon[] spwnWeaps, Grenade[] spwnNades)
    {
        gameType = type;

        pistolAmmo = piS;
        rifleAmmo = riS;
        sniperAmmo = snS;
        specialAmmo = spS;
        grenadeAmmo = grS;

        pistolAmmoDropAmount = pi;
        rifleAmmoDropAmount = ri;
        sniperAmmoDropAmount = sn;
        specialAmmoDropAmount = sp;
        grenadeAmmoDropAmount = gr;

        startingWeapons = startWeaps;
        startingGrenades = startNades;

        possibleWeaponSpawns = spwnWeaps;
        possibleGrenadeSpawns = spwnNades;
    }

    //static factory
    public static MultiplayerMapDetails mapDetailsFromMultiplayerSetupStatus(MultiplayerSetupStatus status)
    {
        // Builds map details from a setup status: the loadout becomes the starting items and the
        // weapon drops become the spawn pools.
        List<Grenade> startingGrenades = new List<Grenade>();
        List<Weapon> startingWeapons = new List<Weapon>();

        List<Grenade> possibleGrenadeSpawns = new List<Grenade>();
        List<Weapon> possibleWeaponSpawns = new List<Weapon>();

        List<WeaponDesignation> setupWeapons = status.loadOut.ToList<WeaponDesignation>();

        List<WeaponDesignation> setupWeaponDrops = status.weaponDrops.ToList<WeaponDesignation>();

        for(int i = 0; i < setupWeapons.Count; i ++)
        {
            WeaponDesignation currentDesignation = setupWeapons[i];
            // Grenades are resolved through GrenadeRegistry by id alone and other types through
            // WeaponRegistry by type and id. Any designation that resolves to null is left out, so
            // the arrays can be shorter than the status lists.
            if(currentDesignation.type == WeaponType.grenade)
            {
                Grenade currentGrenade = GrenadeRegistry.registry.getGrenadeWithId((int)currentDesignation.weaponId);
                if(currentGrenade != null)
                {
                    startingGrenades.Add(currentGrenade);
                }
            }
            else
            {
                Weapon currentWeapon = WeaponRegistry.registry.getWeaponWithTypeAndId(currentDesignation.type, currentDesignation.weaponId);
                if(currentWeapon != null)
                {
                    startingWeapons.Add(currentWeapon);
                }
            }
        }

        // Same resolution as above, applied to the drop list to fill the spawn pools.
        for (int i = 0; i < setupWeaponDrops.Count; i++)
        {
            WeaponDesignation currentDesignation = setupWeaponDrops[i];
            if (currentDesignation.type == WeaponType.grenade)
            {
                Grenade currentGrenade = GrenadeRegistry.registry.getGrenadeWithId((int)currentDesignation.weaponId);
                if (currentGrenade != null)
                {
                    possibleGrenadeSpawns.Add(currentGrenade);
                }
            }
            else
            {
                Weapon currentWeapon = WeaponRegistry.registry.getWeaponWithTypeAndId(currentDesignation.type, currentDesignation.weaponId);
                if (currentWeapon != null)
                {
                    possibleWeaponSpawns.Add(currentWeapon);
                }
            }
        }

        // The argument order matches the constructor's drop-amounts-first layout.
        MultiplayerMapDetails result = new MultiplayerMapDetails(
            status.gameType,
            status.pistolAmmoDrop,
            status.rifleAmmoDrop,
            status.sniperAmmoDrop,
            status.specialAmmoDrop,
            status.grenadeAmmoDrop,
            status.pistolAmmo,
            status.rifleAmmo,
            status.sniperAmmo,
            status.specialAmmo,
            status.grenadeAmmo,
            startingWeapons.ToArray(),
            startingGrenades.ToArray(),
            possibleWeaponSpawns.ToArray(),
            possibleGrenadeSpawns.ToArray()
            );

        return result;
    }
}
