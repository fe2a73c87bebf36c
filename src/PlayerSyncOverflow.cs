using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class PlayerSyncOverflow : NetworkBehaviour {
	//referneces
	Transform armature;

	//logic
	public bool isNetworked;

	//scripts
	PlayerClothing clothing;
	PlayerMovement movement;
	PlayerReactions reactions;

	void Awake() {
		isNetworked = !(ApplicationModel.gameType == GameType.singlePlayer);
		
		armature = transform.FindChild ("Armature");
		
		clothing = armature.GetComponent<PlayerClothing>();
		movement = armature.GetComponent<PlayerMovement>();
		reactions = armature.GetComponent<PlayerReactions>();
	}
	
	// attack stuff
	
	public void SetPlayerDiedFromPlayerWithId(NetworkInstanceId killerId, string killedText) {
		CmdPlayerDiedFromPlayerWithId(GetComponent<NetworkIdentity>().netId, killerId, killedText);
		
		string killerText = string.Empty;
		GameObject player = ClientScene.FindLocalObject(killerId);
		
		if(player != null) {
			CharacterDetails killer = player.GetComponent<CharacterDetails>();
			
			if(killer) {
				if(killer.agentType == AgentType.Player)
					killerText = killer.charName;
				else if(killer.charName == string.Empty)
					killerText = killer.type;
				else killerText = killer.charName + " (" + killer.type + ")";
				
				reactions.playerKilledByCharacter(killer);
			}
			
			if(player.GetComponent<NetworkIdentity>().isLocalPlayer)
				killerText = "yourself";
		}
		
		ScoreBoard.shared.showDeadBoard(killerText, DeathScreenController.controller.timeToRespawn, killedText);
	}
	
	public void SetPlayerGotKillWithId(NetworkInstanceId killerId) {
		CmdPlayerGotKillWithId(killerId);
	}
	
	public void SetPlayerGotNetworkWeaponKillWithId(NetworkInstanceId killerId) {
		GameObject player = ClientScene.FindLocalObject(killerId);
		
		if(player != null) {
			if(!player.GetComponent<NetworkIdentity>().isLocalPlayer)
				CmdPlayerGotNetworkWeaponKillWithId(killerId);
		}
	}
	
	[Command]
	void CmdPlayerDiedFromPlayerWithId(NetworkInstanceId killedId, NetworkInstanceId killerId, string killedText) {
		ScoreBoard.shared.playerDiedFromPlayerWithId(netId, killerId, 4f, killedText);
	}
	
	[Command]
	void CmdPlayerGotKillWithId(NetworkInstanceId killerId) {
		ScoreBoard.shared.playerGotKillWithId(killerId);
	}
	
	[Command]
	void CmdPlayerGotNetworkWeaponKillWithId(NetworkInstanceId killerId) {
		ScoreBoard.shared.playerGotNetworkWeaponKillWithId(killerId);
	}
	
	[Command]
	void CmdPlayerGotNetworkWeaponSuicideWithId(NetworkInstanceId killerId) {
		ScoreBoard.shared.playerGotNetworkWeaponSuicideWithId(killerId);
	}
	
	// send player to position
	
	public void SetSendPlayerToPosition(Vector3 pos) {
		CmdSendPlayerToPosition(pos);
	}
	
	[Command] void CmdSendPlayerToPosition(Vector3 pos) {
		RpcSendPlayerToPosition(pos);
	}
	
	[ClientRpc] void RpcSendPlayerToPosition(Vector3 pos) {
		movement.isTeleporting = true;
		armature.position = pos;
		StartCoroutine(waitBeforeEnablingPlayer());
	}
	
	IEnumerator waitBeforeEnablingPlayer() {
		yield return new WaitForSeconds(1f);
		movement.isTeleporting = false;
	}
	
	// cat
	
	public void SetSpawnCat(NetworkInstanceId playerId, Vector3 pos) {
		CmdSpawnCat(playerId, pos);
	}
	
	[Command] void CmdSpawnCat(NetworkInstanceId playerId, Vector3 pos) {
		GameObject player = NetworkServer.FindLocalObject(playerId);
		if(player != null) {
			GameObject cat = Instantiate(TrackaCatButton.shared.TrackaCatPrefab, pos, Quaternion.identity) as GameObject;
			NetworkServer.SpawnWithClientAuthority(cat, connectionToClient);
			RpcSpawnCat(playerId, cat.GetComponent<NetworkIdentity>().netId);
		}
	}
	
	[ClientRpc] void RpcSpawnCat(NetworkInstanceId playerId, NetworkInstanceId catId) {
		GameObject cat = ClientScene.FindLocalObject(catId);
		GameObject player = ClientScene.FindLocalObject(playerId);
		
		if(cat != null && player != null) {
			Transform catArmature = cat.transform.FindChild("CatTech_Armature");
			
			if(catArmature != null) {
				TrackaCat catScript = catArmature.GetComponent<TrackaCat>();
				if(catScript && cat.GetComponent<NetworkIdentity>().hasAuthority) {
					Transform playerArmature = player.transform.FindChild("Armature");
					if(playerArmature != null)
						TrackaCatButton.shared.catSpawned(playerArmature.gameObject);
				}
			}
		}
	}
	
	// changing appearance
	
	public void SetToggleCoat() {
		clothing.toggleCoat();
		
		if(isNetworked)
			CmdToggleCoat();
	}
	
	public void SetAppearance(int matInd, int skinInd, bool animated) {
		clothing.setAppearance(matInd, skinInd, animated);
		
		if(isNetworked)
			CmdAppearance(matInd, skinInd, animated);
	}
	
	
	[Command] void CmdToggleCoat() {
		RpcToggleCoat();
	}
	
	[Command] void CmdAppearance(int matInd, int skinInd, bool animated) {
		RpcAppearance(matInd, skinInd, animated);
	}
	
	[ClientRpc] void RpcToggleCoat() {
		if(!isLocalPlayer)
			clothing.toggleCoat();
	}
	
	[ClientRpc] void RpcAppearance(int matInd, int skinInd, bool animated) {
		if(!isLocalPlayer)
			clothing.setAppearance(matInd, skinInd, animated);
	}
	
	// ragdolling
	
	public void SetBikeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		reactions.bikeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId);
		
		if(isNetworked)
			CmdBikeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId);
	}
	
	[Command] void CmdBikeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		RpcBikeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId);
	}
	
	[ClientRpc] void RpcBikeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if(!isLocalPlayer)
			reactions.bikeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId);
	}
}
