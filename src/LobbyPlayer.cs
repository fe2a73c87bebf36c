/*
 * Holds one lobby member's name, network address, last-heard time and list label, plus a Steam
 * variant keyed by Steam id. Equality decides list membership: LAN players match by name, Steam
 * players by id.
 */
using System;
using Steamworks;
using UnityEngine;

[Serializable]
public class LobbyPlayer
{
	public LobbyPlayer()
	{
	}

	public LobbyPlayer(string sName, string sPlayerAddress)
	{
		this.playerName = sName;
		this.playerAddress = sPlayerAddress;
		this.lastTimeHere = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Two LAN players with the same name compare equal, whatever their address.
	/// </summary>
	public override bool Equals(object obj)
	{
		LobbyPlayer lobbyPlayer = obj as LobbyPlayer;
		return lobbyPlayer != null && this.playerName.Equals(lobbyPlayer.playerName);
	}

	public override int GetHashCode()
	{
		return this.playerName.GetHashCode();
	}

	public string playerName;

	public string playerAddress;

	public float lastTimeHere;

	public PlayerListItem_PC listItem;
}

[Serializable]
public class SteamLobbyPlayer : LobbyPlayer
{
	/// <summary>
	/// Runs the parameterless base constructor, so lastTimeHere starts at 0 and playerAddress stays
	/// null.
	/// </summary>
	public SteamLobbyPlayer(string sName, CSteamID newId)
	{
		this.playerName = sName;
		this.steamId = newId;
	}

	public override bool Equals(object obj)
	{
		SteamLobbyPlayer steamLobbyPlayer = obj as SteamLobbyPlayer;
		return steamLobbyPlayer != null && this.steamId.Equals(steamLobbyPlayer.steamId);
	}

	public override int GetHashCode()
	{
		return this.steamId.GetHashCode();
	}

	public CSteamID steamId;
}
