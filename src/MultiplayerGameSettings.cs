using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match settings panel. The chosen settings live in the save slot's MultiplayerSetupStatus;
/// currentGameData is built from them. The panel edits the sliders and weapon lists, which save writes back (telling the
/// listeners of Event_OnChanged_currentGameData) and cancel throws away.
/// </summary>
public class MultiplayerGameSettings : MonoBehaviour
{
	const int k_iMaxLoadoutWeapons = 3;

	public delegate void delOnChanged_currentGameData(MultiplayerGameData newGameData);
	public static event delOnChanged_currentGameData Event_OnChanged_currentGameData;

	public static MultiplayerGameSettings shared;
	public static MultiplayerGameData currentGameData = new MultiplayerGameData();

	public MultiplayerMap[] maps;
	public MultiplayerMap currentMap;
	public MultiplayerGameType gameType;
	public MultiplayerMenu multiplayerMenu;

	public Slider killLimitSlider;
	public Slider civCountSlider;
	public Slider maxPlayersSlider;

	List<WeaponDesignation> m_lstEditedLoadOut = new List<WeaponDesignation>();
	List<WeaponDesignation> m_lstEditedWeaponDrops = new List<WeaponDesignation>();

	void Awake()
	{
		shared = this;
	}

	protected virtual void OnEnable()
	{
		setSliderDefaults();
	}

	protected virtual void Start()
	{
		multiplayerMenu = FindObjectOfType<MultiplayerMenu>();
	}

	/// <summary>
	/// Rebuilds currentGameData from the save slot, dropping any change that was not saved.
	/// </summary>
	public static void initialiseGameDataFromFile()
	{
		MultiplayerSetupStatus status = GameSaveManager.Instance.GetMultiplayerSetupStatus();
		currentGameData = gameDataFromSetupStatus(status);
		if (shared != null)
		{
			shared.gameType = status.gameType;
		}
	}

	static MultiplayerGameData gameDataFromSetupStatus(MultiplayerSetupStatus status)
	{
		MultiplayerGameData gameData = new MultiplayerGameData();
		gameData.eMapCode = status.eMapCode;
		gameData.iCivCount = status.iCivCount;
		gameData.iKillLimit = status.iKillLimit;
		gameData.cMapDetails = MultiplayerMapDetails.mapDetailsFromMultiplayerSetupStatus(status);
		return gameData;
	}

	public MultiplayerMap getMapForMapDesignation(MapCode mapDesignation)
	{
		for (int i = 0; i < maps.Length; i++)
		{
			if (maps[i].mapCode == mapDesignation)
			{
				return maps[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Sets the type of game to play, as MultiplayerTypePicker does.
	/// </summary>
	public void setGameType(MultiplayerGameType type)
	{
		currentGameData.cMapDetails.gameType = type;
		gameType = type;
	}

	/// <summary>
	/// Starts a fresh edit of the saved settings and shows them on the panel.
	/// </summary>
	public void setSliderDefaults()
	{
		MultiplayerSetupStatus saved = GameSaveManager.Instance.GetMultiplayerSetupStatus();
		m_lstEditedLoadOut = new List<WeaponDesignation>(saved.loadOut);
		m_lstEditedWeaponDrops = new List<WeaponDesignation>(saved.weaponDrops);

		if (killLimitSlider != null)
		{
			killLimitSlider.value = currentGameData.iKillLimit;
		}
		if (civCountSlider != null)
		{
			civCountSlider.value = currentGameData.iCivCount;
		}

		currentMap = getMapForMapDesignation(currentGameData.eMapCode);
		if (currentMap != null && MultiplayerMapMenu.shared != null)
		{
			MultiplayerMapMenu.shared.setMapVisible(currentMap);
		}
	}

	/// <summary>
	/// True when the weapon was added to or taken from the loadout; the loadout keeps one to three weapons.
	/// </summary>
	public bool loadoutWeaponDesignationToggled(WeaponDesignation weapDes)
	{
		return toggleDesignationInList(m_lstEditedLoadOut, weapDes, 1, k_iMaxLoadoutWeapons);
	}

	/// <summary>
	/// True when the weapon was added to or taken from the weapons that spawn on the pads (at least one stays).
	/// </summary>
	public bool spawnWeaponDesignationToggled(WeaponDesignation weapDes)
	{
		return toggleDesignationInList(m_lstEditedWeaponDrops, weapDes, 1, int.MaxValue);
	}

	static bool toggleDesignationInList(List<WeaponDesignation> list, WeaponDesignation weapDes, int minCount, int maxCount)
	{
		int index = list.FindIndex(d => weapDes.Equals(d));
		if (index > -1)
		{
			if (list.Count <= minCount)
			{
				return false;
			}
			list.RemoveAt(index);
			return true;
		}
		if (list.Count >= maxCount)
		{
			return false;
		}
		list.Add(weapDes);
		return true;
	}

	public virtual void saveMatchSettingsPressed()
	{
		MultiplayerSetupStatus status = GameSaveManager.Instance.GetMultiplayerSetupStatus();
		if (killLimitSlider != null)
		{
			status.iKillLimit = (int)killLimitSlider.value;
		}
		if (civCountSlider != null)
		{
			status.iCivCount = (int)civCountSlider.value;
		}
		status.gameType = gameType;
		if (currentMap != null)
		{
			status.eMapCode = currentMap.mapCode;
		}
		status.loadOut = m_lstEditedLoadOut.ToArray();
		status.weaponDrops = m_lstEditedWeaponDrops.ToArray();

		GameSaveManager.Instance.SetMultiplayerSetupStatus(status);
		initialiseGameDataFromFile();
		setSliderDefaults();

		if (Event_OnChanged_currentGameData != null)
		{
			Event_OnChanged_currentGameData(currentGameData);
		}
	}

	public virtual void cancelMatchSettingsPressed()
	{
		setSliderDefaults();
	}

	protected void deactivateSelfIfCurrentlyInMultiplayerMenu()
	{
		if (multiplayerMenu != null)
		{
			gameObject.SetActive(false);
		}
	}
}
