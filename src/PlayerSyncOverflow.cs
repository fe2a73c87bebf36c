/*
 * Mirrors a player's state changes across the network using Unity's legacy networking API. Most
 * public Set methods first apply the change to components on the player's armature. When the game
 * is networked, they then send a Command to the server, which relays it as a ClientRpc to all
 * clients. Each Rpc skips the local player, so the copy that already made the change does not make
 * it twice. Awake must run before any other call, because it caches the armature and the
 * components every method uses. Death scoring and cat spawning go only to the server, and position
 * moves are applied by the Rpc on all clients, the caller included.
 */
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
	PlayerWeaponInventory inventory;
	Animator anim;

	/// <summary>
	/// Looks up the child named "Armature" once and caches its components; if that child is
	/// missing, FindChild returns null and the first GetComponent call throws.
	/// </summary>
	void Awake() {
		// Any game type other than single player counts as networked, so the Commands below are
		// skipped only in single player.
		isNetworked = !(ApplicationModel.gameType == GameType.singlePlayer);
		
		armature = transform.FindChild ("Armature");
		
		clothing = armature.GetComponent<PlayerClothing>();
		movement = armature.GetComponent<PlayerMovement>();
		reactions = armature.GetComponent<PlayerReactions>();
		inventory = armature.GetComponent<PlayerWeaponInventory>();
		anim = armature.GetComponent<Animator>();
	}

	// Each member below acts here and, when networked, on the other copies of this player.

	public bool isLocal() {
		// True for every copy in single player, where there is no network ownership to check;
		// otherwise true only on the owning client's copy.
		return !isNetworked || isLocalPlayer;
	}

	// animation

	/// <summary>The value comes as the string "true" or "false".</summary>
	public void SetAnimBool(string value, string parameter) {
		// Any string other than exactly "true", including "True" or null, sets the parameter to
		// false.
		anim.SetBool(parameter, value == "true");
		if(isNetworked)
			CmdAnimBool(value, parameter);
	}

	public void SetAnimFloat(float value, string parameter) {
		anim.SetFloat(parameter, value);
		if(isNetworked)
			CmdAnimFloat(value, parameter);
	}

	public void SetAnimTrigger(string parameter) {
		anim.SetTrigger(parameter);
		if(isNetworked)
			CmdAnimTrigger(parameter);
	}

	/// <summary>
	/// The server only relays these calls; UNET sends Commands only from the client's own player
	/// object, so the Set methods act on the local player.
	/// </summary>
	[Command] void CmdAnimBool(string value, string parameter) { RpcAnimBool(value, parameter); }
	[Command] void CmdAnimFloat(float value, string parameter) { RpcAnimFloat(value, parameter); }
	[Command] void CmdAnimTrigger(string parameter) { RpcAnimTrigger(parameter); }

	[ClientRpc] void RpcAnimBool(string value, string parameter) {
		// The owning client set this value before sending the Command, so only the other copies
		// apply it here.
		if(!isLocalPlayer)
			anim.SetBool(parameter, value == "true");
	}

	[ClientRpc] void RpcAnimFloat(float value, string parameter) {
		if(!isLocalPlayer)
			anim.SetFloat(parameter, value);
	}

	[ClientRpc] void RpcAnimTrigger(string parameter) {
		if(!isLocalPlayer)
			anim.SetTrigger(parameter);
	}

	// body state

	public void setCrouchValues(float height, float speedMultiplier, Vector3 center, bool crouched) {
		applyCrouchValues(height, speedMultiplier, center);
		if(isNetworked)
			CmdCrouchValues(height, speedMultiplier, center, crouched);
	}

	/// <summary>
	/// Sets the capsule size and the speed multiplier together, so each copy's collider and
	/// movement speed match.
	/// </summary>
	void applyCrouchValues(float height, float speedMultiplier, Vector3 center) {
		movement.playerCapsule.height = height;
		movement.playerCapsule.center = center;
		movement.crouchSpeedMultiplier = speedMultiplier;
	}

	[Command] void CmdCrouchValues(float height, float speedMultiplier, Vector3 center, bool crouched) {
		RpcCrouchValues(height, speedMultiplier, center, crouched);
	}

	[ClientRpc] void RpcCrouchValues(float height, float speedMultiplier, Vector3 center, bool crouched) {
		if(!isLocalPlayer)
			applyCrouchValues(height, speedMultiplier, center);
	}

	public void setRagdolling(bool ragdolling) {
		movement.isRagdolling = ragdolling;
		if(isNetworked)
			CmdRagdolling(ragdolling);
	}

	[Command] void CmdRagdolling(bool ragdolling) { RpcRagdolling(ragdolling); }

	[ClientRpc] void RpcRagdolling(bool ragdolling) {
		if(!isLocalPlayer)
			movement.isRagdolling = ragdolling;
	}

	/// <summary>
	/// The local inventory is not changed here; only remote copies receive the weapon type and sub
	/// id, through the Rpc.
	/// </summary>
	public void SetSelectedWeapon(WeaponType weaponClass, float weaponSubId) {
		if(isNetworked)
			CmdSelectedWeapon(weaponClass, weaponSubId);
	}

	[Command] void CmdSelectedWeapon(WeaponType weaponClass, float weaponSubId) { RpcSelectedWeapon(weaponClass, weaponSubId); }

	[ClientRpc] void RpcSelectedWeapon(WeaponType weaponClass, float weaponSubId) {
		if(!isLocalPlayer)
			inventory.setSelectedWeaponTypeAndSubId(weaponClass, weaponSubId);
	}

	public void SetTeleport(NetworkInstanceId teleporterId, NetworkInstanceId destinationId) {
		// Both ids are resolved on this client; if either object is not spawned here, nothing
		// happens.
		GameObject teleporter = ClientScene.FindLocalObject(teleporterId);
		GameObject destination = ClientScene.FindLocalObject(destinationId);
		if(teleporter != null && destination != null) {
			// A temple teleporter picks its destination while performing.
			TeleporterDetails details = teleporter.GetComponent<TeleporterDetails>();
			details.SetPerformTeleport();
			// Reads the destination after SetPerformTeleport runs, then moves the player through
			// the server so that all clients place the armature.
			SetSendPlayerToPosition(details.destinationGameObject.transform.position);
		}
	}

	public void SetSpawnVisibleAirSpawnAnimation(Vector3 pos) {
		reactions.spawnVisibleAirSpawnAnimation(pos);
		if(isNetworked)
			CmdSpawnVisibleAirSpawnAnimation(pos);
	}

	[Command] void CmdSpawnVisibleAirSpawnAnimation(Vector3 pos) { RpcSpawnVisibleAirSpawnAnimation(pos); }

	[ClientRpc] void RpcSpawnVisibleAirSpawnAnimation(Vector3 pos) {
		if(!isLocalPlayer)
			reactions.spawnVisibleAirSpawnAnimation(pos);
	}

	/// <summary>
	/// When networked, playerDied runs only on the server's copy, through the Command; no Rpc
	/// follows, so clients do not run it from here.
	/// </summary>
	public void SetPlayerDied() {
		if(isNetworked)
			CmdPlayerDied();
		else
			reactions.playerDied();
	}

	[Command] void CmdPlayerDied() {
		reactions.playerDied();
	}
	
	// attack stuff
	
	public void SetPlayerDiedFromPlayerWithId(NetworkInstanceId killerId, string killedText) {
		// Reports the death to the server first, then builds the dead-board text locally from the
		// killer's CharacterDetails.
		CmdPlayerDiedFromPlayerWithId(GetComponent<NetworkIdentity>().netId, killerId, killedText);
		
		string killerText = string.Empty;
		GameObject player = ClientScene.FindLocalObject(killerId);
		
		if(player != null) {
			CharacterDetails killer = player.GetComponent<CharacterDetails>();
			
			if(killer) {
				// Example: a Player killer shows its name, an unnamed non-player shows its type,
				// and a non-player named "Rex" of type "Guard" shows "Rex (Guard)".
				if(killer.agentType == AgentType.Player)
					killerText = killer.charName;
				else if(killer.charName == string.Empty)
					killerText = killer.type;
				else killerText = killer.charName + " (" + killer.type + ")";
				
				reactions.playerKilledByCharacter(killer);
			}
			
			// Checked after the name is built, so a killer that is the local player reads
			// "yourself" whatever its name; an unknown killer leaves the text empty.
			if(player.GetComponent<NetworkIdentity>().isLocalPlayer)
				killerText = "yourself";
		}
		
		// The dead board is shown in every case, even when the killer lookup fails.
		ScoreBoard.shared.showDeadBoard(killerText, DeathScreenController.controller.timeToRespawn, killedText);
	}
	
	public void SetPlayerGotKillWithId(NetworkInstanceId killerId) {
		CmdPlayerGotKillWithId(killerId);
	}
	
	public void SetPlayerGotNetworkWeaponKillWithId(NetworkInstanceId killerId) {
		GameObject player = ClientScene.FindLocalObject(killerId);
		
		if(player != null) {
			// Kills by the local player are skipped, as are unknown killer ids; only a kill by
			// another player's copy is sent.
			if(!player.GetComponent<NetworkIdentity>().isLocalPlayer)
				CmdPlayerGotNetworkWeaponKillWithId(killerId);
		}
	}
	
	[Command]
	void CmdPlayerDiedFromPlayerWithId(NetworkInstanceId killedId, NetworkInstanceId killerId, string killedText) {
		// Runs on the server's copy of this player, so netId is the dead player's id; 4f is passed
		// to the scoreboard as given.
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
		// Sent even when the game is not networked, unlike most Set methods; this client moves
		// only when the Rpc arrives.
		CmdSendPlayerToPosition(pos);
	}
	
	[Command] void CmdSendPlayerToPosition(Vector3 pos) {
		RpcSendPlayerToPosition(pos);
	}
	
	[ClientRpc] void RpcSendPlayerToPosition(Vector3 pos) {
		// isTeleporting is set before the move and cleared by the coroutine one second later. If a
		// second teleport comes within that second, it starts another coroutine, and the first to
		// finish clears the flag.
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
	
	/// <summary>
	/// Runs on the server. If the player is found, the cat is spawned with authority given to the
	/// connection that sent the Command, and clients are then told both ids.
	/// </summary>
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
				// hasAuthority is true only on the client that asked for the cat, so only that
				// client calls catSpawned with the player's armature.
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
	
	/// <summary>
	/// matInd and skinInd go straight to PlayerClothing, and remote copies receive the same values
	/// through the Rpc.
	/// </summary>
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

	public void SetBulletRagdollPlayer(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, int weaponId, float weaponSubId) {
		// The hit reaction runs here first, then the Command carries the same arguments so that
		// remote copies replay it unchanged.
		reactions.bulletRagdollPlayer(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, weaponId, weaponSubId);
		if(isNetworked)
			CmdBulletRagdollPlayer(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, weaponId, weaponSubId);
	}

	[Command] void CmdBulletRagdollPlayer(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, int weaponId, float weaponSubId) {
		RpcBulletRagdollPlayer(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, weaponId, weaponSubId);
	}

	[ClientRpc] void RpcBulletRagdollPlayer(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, int weaponId, float weaponSubId) {
		if(!isLocalPlayer)
			reactions.bulletRagdollPlayer(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, weaponId, weaponSubId);
	}

	public void SetGrenadeRagdollPlayer(Vector3 forceVec, NetworkInstanceId grenadeOwnerId, int grenadeId) {
		reactions.grenadeRagdollPlayer(forceVec, grenadeOwnerId, grenadeId);
		if(isNetworked)
			CmdGrenadeRagdollPlayer(forceVec, grenadeOwnerId, grenadeId);
	}

	[Command] void CmdGrenadeRagdollPlayer(Vector3 forceVec, NetworkInstanceId grenadeOwnerId, int grenadeId) {
		RpcGrenadeRagdollPlayer(forceVec, grenadeOwnerId, grenadeId);
	}

	[ClientRpc] void RpcGrenadeRagdollPlayer(Vector3 forceVec, NetworkInstanceId grenadeOwnerId, int grenadeId) {
		if(!isLocalPlayer)
			reactions.grenadeRagdollPlayer(forceVec, grenadeOwnerId, grenadeId);
	}

	public void SetMeleeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId, float meleeWeaponSubId) {
		reactions.meleeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId, meleeWeaponSubId);
		if(isNetworked)
			CmdMeleeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId, meleeWeaponSubId);
	}

	[Command] void CmdMeleeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId, float meleeWeaponSubId) {
		RpcMeleeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId, meleeWeaponSubId);
	}

	[ClientRpc] void RpcMeleeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId, float meleeWeaponSubId) {
		if(!isLocalPlayer)
			reactions.meleeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId, meleeWeaponSubId);
	}

	/// <summary>
	/// The ragdoll's get-up: the body's PlayerRagdollReactions, added by a ragdoll, stands the player.
	/// </summary>
	public void SetGetUp() {
		getUp();
		if(isNetworked)
			CmdGetUp();
	}

	void getUp() {
		// Find returning null for a missing "RootJoint" makes GetComponent throw; if no ragdoll
		// has added PlayerRagdollReactions, nothing happens.
		PlayerRagdollReactions ragdoll = armature.Find("RootJoint").GetComponent<PlayerRagdollReactions>();
		if(ragdoll != null)
			ragdoll.getUp();
	}

	[Command] void CmdGetUp() { RpcGetUp(); }

	[ClientRpc] void RpcGetUp() {
		if(!isLocalPlayer)
			getUp();
	}
	
	public void SetBikeRagdollPlayer(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		// Follows the same order as the other ragdoll calls: the reaction runs locally, then is
		// relayed to the other copies.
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
