/*
 * Defines the serialisable state held in one game save slot: mission progress, inventories,
 * unlocks, spawn points, multiplayer setup, audio settings and completion, each in its own class
 * so GameSaveSlot can hold one of each. Most fields are arrays of ids that start empty, so a new
 * slot has nothing collected, opened or unlocked. StatusTracker keeps a dictionary that is not
 * serialised. The slot must therefore call PreSerialiseToJSON before writing and
 * PostDeserialisedFromJSON after reading, which copy that dictionary into and out of two parallel
 * arrays.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

[System.Serializable]
public class StatusTracker
{
	/// <summary>
	/// A fresh tracker holds empty arrays rather than null, so its lists can be iterated straight
	/// away.
	/// </summary>
	public int[] completedMissionIds = new int[]{ };
	public int[] roninjadMissionIds = new int[]{ };
	public int[] roninedMissionIds = new int[]{ };
	public int[] ninjadMissionIds = new int[]{ };
	public string currentStoryBlurb;

	/// <summary>
	/// Marked non-serialised; its contents travel through the two private arrays below, which the
	/// pre and post methods fill and consume.
	/// </summary>
	[System.NonSerialized()]
	public Dictionary<int, int> missionCompletionCount = new Dictionary<int, int>();

	[SerializeField()]
	private int[] aMissionCompletionKeys;
	[SerializeField()]
	private int[] aMissionCompletionValues;

	/// <summary>
	/// Copies keys and values into the arrays by index; Dictionary enumerates Keys and Values in
	/// matching order, so element i of each array forms one pair. Example: {3:2, 7:1} gives keys
	/// [3,7] and values [2,1].
	/// </summary>
	public void PreSerialiseToJSON()
	{
		aMissionCompletionKeys = new int[ missionCompletionCount.Keys.Count ];
		missionCompletionCount.Keys.CopyTo(aMissionCompletionKeys, 0);
		aMissionCompletionValues = new int[ missionCompletionCount.Values.Count ];
		missionCompletionCount.Values.CopyTo(aMissionCompletionValues, 0);
	}
	/// <summary>
	/// Rebuilds the dictionary from the arrays and then sets them to null, so it needs
	/// PreSerialiseToJSON to have filled them before the write. Keys must be unique because Add
	/// throws on a repeat, and the values array needs at least as many entries as the keys array.
	/// </summary>
	public void PostSerialiseFromJSON()
	{
		missionCompletionCount = new Dictionary<int, int>( aMissionCompletionKeys.Length );
						
		for(int i = 0; i < aMissionCompletionKeys.Length; i++)
			missionCompletionCount.Add( aMissionCompletionKeys[i], aMissionCompletionValues[i] );

		aMissionCompletionKeys = null;
		aMissionCompletionValues = null;
	}
}

[System.Serializable]
public class GuardPostManagerStatus
{
	public int[] clearedPostIds = new int[]{ };
}

[System.Serializable]
public class ShopUnlockStatus
{
	public int[] unlockedBarges = new int[]{ };
}

[System.Serializable]
public class SpawnPointsStatus
{
	public string[] unlockedIds = new string[]{ };
	public Vector3 startSpawn = Vector3.zero;
}

[System.Serializable]
public class TerminalsStatus
{
	public float[] afActiveTerminalIds = new float[]{ };
}

[System.Serializable]
public class ClothingInventoryStatus
{
	public int selectedSkinId = 0;
	public int[] ownedClothingIds = new int[]{ };
	public int[] ownedCoatSkinIds = new int[]{ };

}
[System.Serializable]
public class TrackaInventoryStatus
{
	public int selectedSkinId = 0;
	public int[] ownedTrackaIds = new int[]{ };
	public int[] ownedCatSkinIds = new int[]{ };
}

[System.Serializable]
public class HolsterDetails
{
	public WeaponType holsterType;
	public int currentIndex;
	public float[] subIds = new float[]{ };
}

[System.Serializable]
public class InventoryStatus
{
	//Holsters
	public HolsterDetails[] holsterSlots = new HolsterDetails[]{};
	public WeaponType selectedHolster;
	
	//Grenade slots
	public int[] grenadeIds = new int[]{ };
	public int selectedGrenadeIndex = 0;

	//Customisation
	public int selectedSkinId = 0;
	public int[] weaponSkinIds = new int[]{};

	//Juice
	public float juiceAmount = 300;

	//Ammo Counts
	public int grenadeAmmo;
	public int pistolAmmo;
	public int rifleAmmo;
	public int specialAmmo;
	public int sniperAmmo;
}

[System.Serializable]
public class SecretDoorOpenStatus
{
	public int[] openedDoorIds = new int[]{ };
}

[System.Serializable]
public class CollectiblesStatus
{
	public int totalNumberOfUnlockedItems = 0;
	public int[] collectedCollectibleIds = new int[]{ };
}

[System.Serializable]
public class TokyoTourismStatus
{
	public int totalNumberOfTouredItems = 0;
	public int[] touredTriggerIds = new int[]{ };
}

/// <summary>
/// Equality compares the weapon type and the exact float id; a null argument is never equal.
/// </summary>
[System.Serializable]
public class WeaponDesignation : System.IEquatable<WeaponDesignation>
{
	public WeaponType type;
	public float weaponId;

	public WeaponDesignation(WeaponType newType, float newWeaponId){ type = newType; weaponId = newWeaponId; }

	public bool Equals(WeaponDesignation other)
	{
		if(other == null)
		{
			return false;
		}

		return other.type == type && other.weaponId == weaponId;
	}
}

[System.Serializable]
public class MultiplayerSetupStatus
{
	public MultiplayerGameType gameType;
	public int pistolAmmo;
	public int rifleAmmo;
	public int sniperAmmo;
	public int specialAmmo;
	public int grenadeAmmo;

	/// <summary>
	/// Default loadout is melee, pistol and rifle, each with id 0.
	/// </summary>
	public WeaponDesignation[] loadOut = new WeaponDesignation[3] { 
		new WeaponDesignation(WeaponType.melee, 0), 
		new WeaponDesignation(WeaponType.pistol, 0f), 
		new WeaponDesignation(WeaponType.rifle, 0f)
	};
	
	/// <summary>
	/// Default pickups; the grenade entry uses id 1 while the other two use 0.
	/// </summary>
	public WeaponDesignation[] weaponDrops = new WeaponDesignation[3] { 
		new WeaponDesignation(WeaponType.sniper, 0f),
		new WeaponDesignation(WeaponType.special, 0f),
		new WeaponDesignation(WeaponType.grenade, 1)//grenade
	};

	public int pistolAmmoDrop = 30;
	public int rifleAmmoDrop = 30;
	public int sniperAmmoDrop = 10;
	public int specialAmmoDrop = 3;
	public int grenadeAmmoDrop = 10;

	public MapCode eMapCode;
	
	public int iCivCount = 50;
	public int iKillLimit = 10;
}

[System.Serializable]
public class GameAudioSettings
{
	/// <summary>
	/// These initialisers copy ApplicationModel's values at the moment the object is constructed,
	/// so a new settings object holds a snapshot and does not follow later changes.
	/// </summary>
	public float musicVolume = ApplicationModel.musicVolume;
	public float SFXVolume = ApplicationModel.sfxVolume;
	public bool isMuted = ApplicationModel.isMuted;
	public float masterVolume = ApplicationModel.masterVolume;
	public float crowdVolume = ApplicationModel.crowdVolume;
}

[System.Serializable]
public class GameProgress
{
	public float gameCompletionPercentage = 0f;
}

[System.Serializable]
public class GameSaveSlot
{
	public ControlsPreferences m_cControlsPreferences;
	public StatusTracker m_cStatusTracker;
	public PurseContents m_cPurseContents;
	public InventoryStatus m_cInventoryStatus;
	public SecretDoorOpenStatus m_cSecretDoorOpenStatus;
	public CollectiblesStatus m_cCollectiblesStatus;
	public TokyoTourismStatus m_cTourismStatus;
	public StoryEventStatus m_cStoryEventStatus;
	public GuardPostManagerStatus m_cGuardPostManagerStatus;
	public ShopUnlockStatus m_cShopUnlockStatus;
	public SpawnPointsStatus m_cSpawnPointsStatus;
	public TerminalsStatus m_cTerminalsStatus;
	public ClothingInventoryStatus m_cClothingInventoryStatus;
	public TrackaInventoryStatus m_cTrackaInventoryStatus;
	public MultiplayerSetupStatus m_cMultiplayerSetupStatus;
	public GameAudioSettings m_cGameAudioSettings;
	public GameProgress m_cGameProgress;

	/// <summary>
	/// Leaves every sub-object null; CreateDefaultSaveSlot is what fills them.
	/// </summary>
	public GameSaveSlot(){}

	/// <summary>
	/// Assigns a fresh instance to every one of the seventeen fields, so each part of the slot
	/// starts from its own field defaults.
	/// </summary>
	public static GameSaveSlot CreateDefaultSaveSlot()
	{
		GameSaveSlot cNewGameSlot = new GameSaveSlot();

		cNewGameSlot.m_cControlsPreferences = new ControlsPreferences();
		cNewGameSlot.m_cStatusTracker = new StatusTracker();
		cNewGameSlot.m_cPurseContents = new PurseContents();
		
		cNewGameSlot.m_cStoryEventStatus = new StoryEventStatus();
		cNewGameSlot.m_cSecretDoorOpenStatus = new SecretDoorOpenStatus();
		cNewGameSlot.m_cCollectiblesStatus = new CollectiblesStatus();
		cNewGameSlot.m_cTourismStatus = new TokyoTourismStatus ();
		cNewGameSlot.m_cGuardPostManagerStatus = new GuardPostManagerStatus();
		cNewGameSlot.m_cShopUnlockStatus = new ShopUnlockStatus();
		cNewGameSlot.m_cSpawnPointsStatus = new SpawnPointsStatus();
		cNewGameSlot.m_cTerminalsStatus = new TerminalsStatus();
		cNewGameSlot.m_cClothingInventoryStatus = new ClothingInventoryStatus();
		cNewGameSlot.m_cTrackaInventoryStatus = new TrackaInventoryStatus();
		cNewGameSlot.m_cInventoryStatus = new InventoryStatus();
		cNewGameSlot.m_cMultiplayerSetupStatus = new MultiplayerSetupStatus();
		cNewGameSlot.m_cGameAudioSettings =  new GameAudioSettings();
		cNewGameSlot.m_cGameProgress = new GameProgress();

		return cNewGameSlot;
	}

	/// <summary>
	/// Call before writing the slot to JSON; StatusTracker is the only part that needs converting.
	/// </summary>
	public void PreSerialiseToJSON()
	{
		m_cStatusTracker.PreSerialiseToJSON();
	}

	/// <summary>
	/// Call after reading the slot from JSON; it consumes the arrays that PreSerialiseToJSON wrote.
	/// </summary>
	public void PostDeserialisedFromJSON()
	{
		m_cStatusTracker.PostSerialiseFromJSON();
	}
}
