using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// The game's network manager. It switches scenes and hosts as UNet's NetworkManager does, and
/// advertises a LAN game through its NetworkDiscovery: the broadcast is UNet's
/// "NetworkManager:address:port" followed by ":" and the game's fields, separated by '|':
/// name, civilians, map code, ammo, starting loadout, pickup loadout, game type, kill limit,
/// players ('&amp;'-joined) and lobby status.
/// </summary>
public class NetworkManager_Custom : NetworkManager
{
	public static string loadInBlurb;

	/// <summary>
	/// The scene's network manager, which NetworkManager's own Awake makes the singleton.
	/// </summary>
	public static NetworkManager_Custom netManager { get { return singleton as NetworkManager_Custom; } }

	/// <summary>
	/// The LAN discovery beside the manager on its object.
	/// </summary>
	public NetworkDiscovery discovery { get { return GetComponent<NetworkDiscovery>(); } }

	public void setOfflineScene(string sceneName)
	{
		offlineScene = sceneName;
	}

	/// <summary>
	/// (Re)starts the LAN broadcast with the current game's data. The broadcast data can only change
	/// while discovery is stopped, so a running broadcast is stopped first. onBroadcasting runs once
	/// the new broadcast is on.
	/// </summary>
	public void startBroadcastingLan(UnityAction onBroadcasting)
	{
		StartCoroutine(restartBroadcast(onBroadcasting));
	}

	IEnumerator restartBroadcast(UnityAction onBroadcasting)
	{
		if (discovery.running)
		{
			discovery.StopBroadcast();
		}
		while (discovery.running)
		{
			yield return null;
		}

		discovery.Initialize();
		discovery.broadcastData = "NetworkManager:" + networkAddress + ":" + networkPort + ":" + getBroadcastStringForCurrentGame();
		discovery.StartAsServer();

		if (onBroadcasting != null)
		{
			onBroadcasting();
		}
	}

	string getBroadcastStringForCurrentGame()
	{
		MultiplayerGameData gameData = MultiplayerGameSettings.currentGameData;
		MultiplayerMapDetails cMap = gameData.cMapDetails;

		string players = string.Empty;
		LobbyGameStatus status = LobbyGameStatus.inGame;
		if (MultiplayerLobby_PC.shared != null)
		{
			players = MultiplayerLobby_PC.shared.getPlayerListAsString();
			status = MultiplayerLobby_PC.shared.lobbyStatus;
		}

		string ammo = cMap.pistolAmmoDropAmount + "," + cMap.rifleAmmoDropAmount + "," + cMap.sniperAmmoDropAmount + "," + cMap.specialAmmoDropAmount + "," + cMap.grenadeAmmoDropAmount
			+ "," + cMap.pistolAmmo + "," + cMap.rifleAmmo + "," + cMap.sniperAmmo + "," + cMap.specialAmmo + "," + cMap.grenadeAmmo;

		return ApplicationModel.multiplayerPlayerName + "'s Game"
			+ "|" + gameData.iCivCount
			+ "|" + (int)gameData.eMapCode
			+ "|" + ammo
			+ "|" + getWeaponString(cMap.startingWeapons, cMap.startingGrenades)
			+ "|" + getWeaponString(cMap.possibleWeaponSpawns, cMap.possibleGrenadeSpawns)
			+ "|" + (int)cMap.gameType
			+ "|" + gameData.iKillLimit
			+ "|" + players
			+ "|" + (int)status;
	}

	/// <summary>
	/// "type,id" pairs joined by '#', as MainMenu.parseWeaponStringIntoLists reads them.
	/// </summary>
	static string getWeaponString(Weapon[] weapons, Grenade[] grenades)
	{
		string result = string.Empty;
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i] != null)
			{
				result += (result.Length > 0 ? "#" : string.Empty) + (int)weapons[i].weaponClass + "," + weapons[i].weaponSubId;
			}
		}
		for (int i = 0; i < grenades.Length; i++)
		{
			if (grenades[i] != null)
			{
				result += (result.Length > 0 ? "#" : string.Empty) + (int)WeaponType.grenade + "," + grenades[i].id;
			}
		}
		return result;
	}

	/// <summary>
	/// Rebuilds a game's data from its broadcast. Fields that are missing or not numbers read as 0.
	/// </summary>
	public MultiplayerGameData getGameDataFromBroadcastString(string data)
	{
		string[] fields = data.Split(':')[3].Split('|');

		string[] ammo = fields[3].Split(',');
		List<Weapon> startingWeapons = new List<Weapon>();
		List<Grenade> startingGrenades = new List<Grenade>();
		List<Weapon> possibleWeapons = new List<Weapon>();
		List<Grenade> possibleGrenades = new List<Grenade>();
		if (fields[4] != string.Empty)
		{
			MainMenu.main.parseWeaponStringIntoLists(fields[4], startingWeapons, startingGrenades);
		}
		if (fields[5] != string.Empty)
		{
			MainMenu.main.parseWeaponStringIntoLists(fields[5], possibleWeapons, possibleGrenades);
		}

		MultiplayerGameData gameData = new MultiplayerGameData();
		gameData.iCivCount = parseInt(fields, 1);
		gameData.eMapCode = (MapCode)parseInt(fields, 2);
		gameData.iKillLimit = parseInt(fields, 7);
		gameData.cMapDetails = new MultiplayerMapDetails((MultiplayerGameType)parseInt(fields, 6),
			parseInt(ammo, 0), parseInt(ammo, 1), parseInt(ammo, 2), parseInt(ammo, 3), parseInt(ammo, 4),
			parseInt(ammo, 5), parseInt(ammo, 6), parseInt(ammo, 7), parseInt(ammo, 8), parseInt(ammo, 9),
			startingWeapons.ToArray(), startingGrenades.ToArray(), possibleWeapons.ToArray(), possibleGrenades.ToArray());
		return gameData;
	}

	static int parseInt(string[] values, int index)
	{
		int result;
		return index < values.Length && int.TryParse(values[index], out result) ? result : 0;
	}

	/// <summary>
	/// Losing the connection to the host is handed to SteamInterface, which leaves the lobby and
	/// tells the player.
	/// </summary>
	public override void OnClientDisconnect(NetworkConnection conn)
	{
		base.OnClientDisconnect(conn);
		if (SteamInterface.shared != null)
		{
			SteamInterface.shared.OnUNETClientDisconnect(VELVELOR_GameSpecific.EMPRoundEndReason.Disconnected);
		}
	}
}
