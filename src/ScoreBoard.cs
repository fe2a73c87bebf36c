/*
 * Keeps a networked scoreboard of player tags, a short kill and event feed, and round-end screens
 * in sync across server and clients. Each public entry point calls a Command that runs on the
 * server, and the server then fires a matching ClientRpc that does the actual UI and score work on
 * every client. Player state lives in the TAPlayer held by each tag object's PlayerTagListener;
 * changes set needsUpdate so the tag redraws. The static shared and ownPlayer fields let other
 * scripts reach the board without a reference, so Awake must run before anyone uses shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ScoreBoard : NetworkBehaviour 
{
	public GameObject playerTagPrefab;
	public static GameObject ownPlayer;
	
	/// <summary>
	/// Tag objects built from playerTagPrefab; every Rpc that touches scores finds a player by
	/// linearly scanning this list for a matching playerId.
	/// </summary>
	public List<GameObject> playerTagList = new List<GameObject>();
	/// <summary>
	/// Rolling feed of at most three messages, oldest first, rendered into notificationText.
	/// </summary>
	private List<string> notificationList = new List<string>();
	
	public static ScoreBoard shared;
	private Animator propsBoardAnimator;
	private Text killedByText, timeToRespawnText, propsText;
	
	private Canvas guiCanvas;
	
	private Text notificationText;

	#region Harlem Shake
	private void Awake()
	{	
		// Set in Awake, not Start, so other scripts can use ScoreBoard.shared in their own Start.
		shared = this;
	}
	#endregion

	void Start () {
		// Unlike the kill banner objects below, the canvas may be missing; tags are then never
		// created, because RpcAddPlayerOverNetwork checks guiCanvas.
		GameObject multiplayerCanvasObject = GameObject.Find("MultiplayerCanvas");
		if (multiplayerCanvasObject != null)
		{
			guiCanvas = GameObject.Find("MultiplayerCanvas").GetComponent<Canvas>();
		}
		
		propsBoardAnimator = GameObject.Find("KillCanvasGroup").GetComponent<Animator>();
		propsText = GameObject.Find("KillText").GetComponent<Text>();
		
		GameObject eventsTextObj = GameObject.Find("EventsText");
		if (eventsTextObj)
		{
			notificationText = eventsTextObj.GetComponent<Text>();
		}
	}
	
	
	/// <summary>
	/// Called where NetworkServer.FindLocalObject can resolve both ids, so names come from the
	/// server's copies. When an object or its CharacterDetails cannot be found, the defaults "a
	/// killer" and "Player" stay in the message. The death is counted in every mode, but the feed
	/// entry is only sent outside single player.
	/// </summary>
	public void playerDiedFromPlayerWithId(NetworkInstanceId killedId, NetworkInstanceId killerId, float timeBeforeRespawn, string killedText)
	{
		string killerName = "a killer";
		string killedName = "Player";
		
		// The death is queued before the names are resolved, so the count still goes up even if
		// the message cannot be built.
		CmdAddDeathForPlayerWithId(killedId);
		GameObject killerObject = NetworkServer.FindLocalObject(killerId);
		if (killerObject != null)
		{
			CharacterDetails otherCharDetails = killerObject.GetComponent<CharacterDetails>();
			if (otherCharDetails)
			{
				// Players are shown by their character name; any other agent is shown by its type.
				if (otherCharDetails.agentType == AgentType.Player)
				{
					killerName = otherCharDetails.charName;
				}
				else
				{
					killerName = otherCharDetails.type;
				}
			}
		}

		GameObject killedObject = NetworkServer.FindLocalObject(killedId);
		if (killedObject != null)
		{
			CharacterDetails otherCharDetails = killedObject.GetComponent<CharacterDetails>();
			if (otherCharDetails)
			{
				if (otherCharDetails.agentType == AgentType.Player)
				{
					killedName = otherCharDetails.charName;
				}
				else
				{
					killedName = otherCharDetails.type;
				}
			}
		}
			
		// Fills the placeholders of the localized template; a placeholder that is missing from the
		// template is simply left unused.
		string curStr = LocalizableStrings.shared.getStringForStringCode("VELVELOR_Rnd3_MP_00_12");
		curStr = curStr.Replace("<Player>", killedName);
		curStr = curStr.Replace("<Player2>", killerName);
		curStr = curStr.Replace("<killed type>", killedText);
		string strToAdd = curStr;
		
		if (ApplicationModel.gameType != GameType.singlePlayer)
		{
			CmdUpdateNotificationLog(strToAdd, killerName, killedName, killerId);
		}
	}
	
	public void playerGotKillWithId(NetworkInstanceId playerId)
	{
		CmdAddKillForPlayerWithId(playerId);
	}
	
	public void playerGotNetworkWeaponKillWithId(NetworkInstanceId playerId)
	{
		CmdAddKillForPlayerWithId(playerId);
	}
	
	/// <summary>
	/// Removes a kill from the given player, so a suicide lowers that player's score instead of
	/// counting as a kill.
	/// </summary>
	public void playerGotNetworkWeaponSuicideWithId(NetworkInstanceId playerId)
	{
		CmdRemoveKillForPlayerWithIp(playerId);
	}
	
	
	public void addPlayer(string Name, NetworkInstanceId playerId, string newPlayerCustomData)
	{
		CmdAddPlayerOverNetwork(Name, playerId, newPlayerCustomData);
	}
	
	public void removePlayer(NetworkInstanceId playerId)
	{
		CmdRemovePlayerOverNetwork(playerId);
	}
	
	public void showDeadBoard(string killerName, float respawnTime, string killedText)
	{
		DeathScreenController.controller.playerDied(killerName, respawnTime, killedText);
	}
	
	/// <summary>
	/// Runs locally only, with no network call; it is reached from RpcUpdateNotificationLog when
	/// the local player is the killer.
	/// </summary>
	public void showProps(string personYouKilled)
	{
		string displayStr = LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_02_01");
		displayStr = displayStr.Replace("<XXX>", personYouKilled);
		propsText.text = displayStr;
		propsBoardAnimator.SetTrigger("showProps");
	}
	
	public void playerWonRoyale(NetworkInstanceId playerId)
	{
		CmdPlayerWonRoyale(playerId);
	}
	
	
	/// <summary>
	/// Returns the first tag whose player matches netId, or null. Destroyed or null entries are
	/// skipped here, unlike the Rpc loops, which call GetComponent on every entry.
	/// </summary>
	public TAPlayer findPlayerWithNetId(NetworkInstanceId netId)
	{
		TAPlayer returnPlayer = null;
		
		for (int i = 0; i < playerTagList.Count; i++)
		{
			GameObject p = playerTagList[i];
			if(p != null)
			{
				PlayerTagListener listener = p.GetComponent<PlayerTagListener>();
				if (listener && listener.thisPlayer != null && listener.thisPlayer.playerId == netId)
				{
					returnPlayer = listener.thisPlayer;
					break;
				}
			}
		}
		
		return returnPlayer;
	}
	
	public void triggerLoadingCanvasClearOnClients()
	{
		// Only the server starts these broadcasts; on a client the call does nothing.
		if (isServer)
		{
			CmdTriggerLoadingCanvasClearOnClients();
		}
	}
	
	public void sendPlayerCountUpdateToClients()
	{
		if (isServer)
		{
			CmdSendPlayerCountUpdateToClients();
		}
	}
	
	// REGION: Score Board Stuff
	#region Score Board Stuff
	
	[Command]
	private void CmdUpdateClientsWithPlayer(string Name, NetworkInstanceId playerId, int kills, int deaths, string newPlayerCustomData)
	{
		RpcUpdateClientsWithPlayer(Name, playerId, kills, deaths, newPlayerCustomData);
	}
	
	[ClientRpc]
	private void RpcUpdateClientsWithPlayer(string Name, NetworkInstanceId playerId, int kills, int deaths, string newPlayerCustomData)
	{
		// The server already holds every tag, so only clients fill gaps from this replay.
		if (isServer)
		{
			// do nothing, because server doesnt want to receive the update :)
		}
		else
		{
			// A player id that already has a tag is skipped, so replays sent to every client add
			// only the players a newcomer lacks.
			bool canAdd = true;
			foreach (GameObject p in playerTagList)
			{
				PlayerTagListener listener = p.GetComponent<PlayerTagListener>();
				if (listener.thisPlayer.playerId == playerId)
				{
					canAdd = false;
				}
			}
			if (canAdd)
			{
				GameObject tagPlayerObj = (GameObject)Instantiate(playerTagPrefab);
				tagPlayerObj.transform.SetParent(guiCanvas.transform.FindChild("TagBlueWrapper"), false);
				tagPlayerObj.transform.localScale = new Vector3(1, 1, 1);
				
				PlayerTagListener listener = tagPlayerObj.GetComponent<PlayerTagListener>();
				listener.thisPlayer = new TAPlayer(Name, playerId, newPlayerCustomData);
				listener.thisPlayer.scoreBoard = this;
				// Kills and deaths are copied from the server's copy so a late joiner sees current
				// scores rather than zeros.
				listener.thisPlayer.playerKills = kills;
				listener.thisPlayer.playerDeaths = deaths;
				listener.needsUpdate = true;
				
				playerTagList.Add(tagPlayerObj);
			}
		}
	}
	
	[Command]
	private void CmdRemovePlayerOverNetwork(NetworkInstanceId playerId)
	{
		RpcRemovePlayerOverNetwork(playerId);
	}
	
	[ClientRpc]
	private void RpcRemovePlayerOverNetwork(NetworkInstanceId playerId)
	{
		// If several tags share the id, each produces a leave message, but only the last match is
		// removed from the list and destroyed.
		GameObject objToRemove = null;
		foreach (GameObject p in playerTagList)
		{
			PlayerTagListener listener = p.GetComponent<PlayerTagListener>();
			if (listener.thisPlayer.playerId == playerId)
			{
				objToRemove = p;
					
				string curStr = LocalizableStrings.shared.getStringForStringCode("VELVELOR_Rnd3_MP_00_13");
				curStr = curStr.Replace("<Player>", listener.thisPlayer.playerName);
				// Empty killer and killed names keep this leave message from triggering the kill
				// banner in RpcUpdateNotificationLog.
				CmdUpdateNotificationLog(curStr, string.Empty, string.Empty, listener.thisPlayer.playerId);
			}
		}
		if (objToRemove != null && objToRemove.GetComponent<PlayerTagListener>())
		{
			playerTagList.Remove(objToRemove);
			Destroy(objToRemove);
		}
	}
	#endregion
	
	// REGION: Score Board Stuff
	#region Score Board Stuff
	
	[Command]
	private void CmdAddPlayerOverNetwork(string Name, NetworkInstanceId playerId, string newPlayerCustomData)
	{
		RpcAddPlayerOverNetwork(Name, playerId, newPlayerCustomData);
	}
	
	[Command]
	private void CmdAddKillForPlayerWithId(NetworkInstanceId playerId)
	{
		RpcAddKillForPlayerWithId(playerId);
	}
	
	[Command]
	private void CmdRemoveKillForPlayerWithIp(NetworkInstanceId playerId)
	{
		RpcRemoveKillForPlayerWithIp(playerId);
	}
	
	[Command]
	private void CmdAddDeathForPlayerWithId(NetworkInstanceId playerId)
	{
		RpcAddDeathForPlayerWithId(playerId);
	}
	
	[ClientRpc]
	private void RpcAddPlayerOverNetwork(string Name, NetworkInstanceId playerId, string newPlayerCustomData)
	{
		if (guiCanvas != null)
		{
			// On the host, each existing tag is re-sent before the new tag is added. A joining
			// client can therefore rebuild the players it missed, and the newcomer's own tag is
			// not part of the replay.
			if(isServer)
			{
				PlayerTagListener listener;
				foreach (GameObject p in playerTagList)
				{
					listener = p.GetComponent<PlayerTagListener>();
					CmdUpdateClientsWithPlayer(listener.thisPlayer.playerName, listener.thisPlayer.playerId, listener.thisPlayer.playerKills, listener.thisPlayer.playerDeaths, listener.thisPlayer.playerCustomData);
				}
			}
			
			GameObject tagPlayerObj = (GameObject)Instantiate(playerTagPrefab);
			tagPlayerObj.transform.SetParent(guiCanvas.transform.FindChild("TagBlueWrapper"), false);
			tagPlayerObj.transform.localScale = new Vector3(1, 1, 1);
			PlayerTagListener listener2 = tagPlayerObj.GetComponent<PlayerTagListener>();
			// New players start from the TAPlayer constructor's values; only the replay path
			// copies kills and deaths.
			listener2.thisPlayer = new TAPlayer(Name, playerId, newPlayerCustomData);
			listener2.thisPlayer.scoreBoard = this;
			listener2.needsUpdate = true;
			
			playerTagList.Add(tagPlayerObj);
			
			// Only the instance with authority sends the join message, so it is posted once rather
			// than once per client.
			if (hasAuthority)
			{
				string curStr = LocalizableStrings.shared.getStringForStringCode("VELVELOR_Rnd3_MP_00_14");
				curStr = curStr.Replace("<Player>", Name);
				CmdUpdateNotificationLog(curStr, string.Empty, string.Empty, listener2.thisPlayer.playerId);
			}
		}
		
		
		// Player counts refresh even when guiCanvas is missing and no tag was created.
		if (LoadingScreen.shared != null)
		{
			LoadingScreen.shared.updatePlayersInRoomText();
		}
		if (RoyaleCanvas.shared != null)
		{
			RoyaleCanvas.shared.updateNumberOfPlayersText();
		}
	}
	
	[ClientRpc]
	private void RpcAddKillForPlayerWithId(NetworkInstanceId id)
	{
		foreach (GameObject p in playerTagList)
		{
			PlayerTagListener listener = p.GetComponent<PlayerTagListener>();
			
			// Every tag with a matching id is updated; an id with no tag changes nothing.
			if (listener.thisPlayer.playerId == id)
			{
				listener.thisPlayer.addKill();
				listener.needsUpdate = true;
			}
		}
		
		// juice updates on the players when they get a kill
		GameObject killer = ClientScene.FindLocalObject(id);
		// Only the machine whose local player got the kill refills its own juice bar.
		if (killer != null && killer.GetComponent<NetworkIdentity>() != null && killer.GetComponent<NetworkIdentity>().isLocalPlayer)
		{
			// if this is called without a mission being active (MP), grant the player a full juice bar
			if (MissionManager.activeMissionDetails == null)
			{
				PlayerJuice.current.updateJuiceBarToFull();
			}
		}
	}
	
	[ClientRpc]
	private void RpcRemoveKillForPlayerWithIp(NetworkInstanceId id)
	{
		foreach (GameObject p in playerTagList)
		{
			PlayerTagListener listener = p.GetComponent<PlayerTagListener>();
			if (listener.thisPlayer.playerId == id)
			{
				listener.thisPlayer.removeKill();
				listener.needsUpdate = true;
			} 
		}
	}
	
	[ClientRpc]
	private void RpcAddDeathForPlayerWithId(NetworkInstanceId id)
	{
		foreach (GameObject p in playerTagList)
		{
			PlayerTagListener listener = p.GetComponent<PlayerTagListener>();
			// Deaths are counted the same way as kills; the juice check below uses the id of the
			// player who died.
			if (listener.thisPlayer.playerId == id)
			{
				listener.thisPlayer.addDeath();
				listener.needsUpdate = true;
			}
		}
		
		// juice updates on dying
		GameObject killerObject = ClientScene.FindLocalObject(id);
		if (killerObject != null && killerObject.GetComponent<NetworkIdentity>().isLocalPlayer)
		{
			// if this is called without a mission being active (MP), grant the player a full juice bar
			if (MissionManager.activeMissionDetails == null)
			{
				PlayerJuice.current.updateJuiceBarToFull();
			}
		}
	}
	#endregion
	
	
	// REGION: Notification Log
	#region Notification Log
	
	[Command]
	private void CmdUpdateNotificationLog(string message, string killerName, string killedName, NetworkInstanceId killerId)
	{
		RpcUpdateNotificationLog(message, killerName, killedName, killerId);
	}
	
	[ClientRpc]
	private void RpcUpdateNotificationLog(string message, string killerName, string killedName, NetworkInstanceId killerId)
	{
		// Caps the feed at three. For example, with A, B and C stored, adding D first drops A,
		// giving the text "B\nC\nD\n".
		if (notificationList.Count == 3)
		{
			notificationList.RemoveAt(0);
		}
		notificationList.Add(message);
		
		string updatedText = string.Empty;
		foreach (string s in notificationList)
		{
			updatedText += s + "\n";
		}
		
		if (notificationText != null)
		{
			notificationText.text = updatedText;
		}
		
		GameObject killerObject = ClientScene.FindLocalObject(killerId);
		// The banner and juice refill happen only on the killer's own machine. Join and leave
		// messages pass an empty killedName, so they never trigger it.
		if (killerObject != null && killerObject.GetComponent<NetworkIdentity>().isLocalPlayer && killedName != string.Empty)
		{
			showProps(killedName);
			
			// if this is called without a mission being active (MP), grant the player a full juice bar
			if (MissionManager.activeMissionDetails == null)
			{
				PlayerJuice.current.updateJuiceBarToFull();
			}
		}
	}
	#endregion
	
	// REGION: UI functions for winning
	#region UI functions for winning
	
	[Command]
	private void CmdPlayerWonRoyale(NetworkInstanceId playerId)
	{
		RpcPlayerWonRoyale(playerId);
	}
	
	[ClientRpc]
	private void RpcPlayerWonRoyale(NetworkInstanceId playerId)
	{
		string winString = string.Empty;
		string winContextString = string.Empty;
		TAPlayer winningPlayer = null;

		GameObject playerObject = ClientScene.FindLocalObject(playerId);
		if (playerObject)
		{
			CharacterDetails charDetails = playerObject.GetComponent<CharacterDetails>();
			if (charDetails)
			{
				// The local winner's name is wrapped in asterisks, while other players' names are
				// used plain.
				if (playerObject.GetComponent<NetworkIdentity>().isLocalPlayer)
				{
					winString = "*" + charDetails.charName + "*";
			
					// Kill count comes from the scoreboard tag, not from CharacterDetails; with no
					// tag, winningPlayer stays null.
					winningPlayer = findPlayerWithNetId(playerId);
					if (winningPlayer != null)
					{
						winContextString = "You won with " + winningPlayer.playerKills + " kills.";
					}
				}
				else
				{
					winString = charDetails.charName;
					
					winningPlayer = findPlayerWithNetId(playerId);
					if (winningPlayer != null)
					{
						winContextString = winString + " won with " + winningPlayer.playerKills + " kills.";
					}
				}
			}
		}
		
		// The game-over screen is shown even when no winner was resolved, in which case it is
		// passed a null player together with the full tag list.
		if (MultiplayerGameOverCanvas.shared != null)
		{
			MultiplayerGameOverCanvas.shared.showGameOverScreenForPlayers(winningPlayer, playerTagList);
		}
	}
	#endregion
	
	[ClientRpc]
	private void RpcTriggerLoadingCanvasClearOnClients()
	{
		// The host is skipped, so only remote clients dismiss their loading screen.
		if (!isServer)
		{
			if (LoadingScreen.shared != null)
			{
				LoadingScreen.shared.donePressed();
			}
		}
	}
	
	[Command]
	private void CmdTriggerLoadingCanvasClearOnClients()
	{
		RpcTriggerLoadingCanvasClearOnClients();
	}
	
	[ClientRpc]
	private void RpcSendPlayerCountUpdateToClients()
	{
		// Clients only; the host already refreshed its counts when the player joined in
		// RpcAddPlayerOverNetwork.
		if (!isServer)
		{
			// update whatever players are in
			if (LoadingScreen.shared != null)
			{
				LoadingScreen.shared.updatePlayersInRoomText();
			}
			
			// update the royale number of players
			if (RoyaleCanvas.shared != null)
			{
				RoyaleCanvas.shared.updateNumberOfPlayersText();
			}
		}
	}
	
	[Command]
	private void CmdSendPlayerCountUpdateToClients()
	{
		RpcSendPlayerCountUpdateToClients();
	}
}
