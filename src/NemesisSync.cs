/*
 * Keeps one character's combat, ragdoll and weapon-switch events in step across UNET clients. Each
 * public Set method applies the effect on this instance at once and, unless the game is
 * single-player, sends a Command to the server, which relays it through a ClientRpc to every
 * client. The Rpc handlers apply the effect only when isLocal() is false, so an instance that
 * counts as local does not play it a second time. Grenades and name-based weapon fire follow a
 * different path: the server instantiates and spawns the projectile, and an Rpc then finds each
 * client's copy by netId and sets its owner, flags and motion. Awake caches components from the
 * "Armature" child, so that child must exist before any Set call.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every relayed Rpc checks isLocal(), so the cached flag below decides which instances skip the
/// relayed effect.
/// </summary>
public class NemesisSync : NetworkBehaviour {
	
	/// <summary>
	/// Cached result of checkLocalStatus: true when any of isLocalPlayer, isServer or hasAuthority
	/// holds; a host instance therefore counts as local as well.
	/// </summary>
	public bool isLocalBool;

	[HideInInspector]
	public Transform armature;
	/// <summary>
	/// Resolved once in Awake from the Armature child and used by the Set methods and Rpc handlers
	/// without a null check.
	/// </summary>
	NemesisBallistics ballistics;
	NemesisReactions reactions;
	NemesisWeaponSwitch weaponSwitch;

	/// <summary>
	/// Fixed in Awake; false only for GameType.singlePlayer, and in that case no Set method except
	/// the two fire-weapon entry points sends a Command.
	/// </summary>
	public bool isNetworked;

	void Awake() {
		isNetworked = (ApplicationModel.gameType != GameType.singlePlayer);

		// If no child is named "Armature", the GetComponent calls that follow throw.
		armature = transform.FindChild("Armature");
		ballistics = armature.GetComponent<NemesisBallistics>();
		reactions = armature.GetComponent<NemesisReactions>();
		weaponSwitch = armature.GetComponent<NemesisWeaponSwitch>();

		// Network flags may not be set yet during Awake, so Start and the repeating invoke compute
		// the value again.
		checkLocalStatus();
	}

	void Start() {	
		checkLocalStatus();
		// The first repeat comes 1 second after Start and then every 10 seconds, so a change in
		// authority can take up to 10 seconds to reach isLocalBool.
		InvokeRepeating("checkLocalStatus", 1.0f, 10.0f);
	}

	void OnDestroy() {
		// Stops the repeating invoke scheduled in Start.
		CancelInvoke("checkLocalStatus");
	}

	public void checkLocalStatus() {
		isLocalBool = ( isLocalPlayer || isServer || hasAuthority );
	}

	public bool isLocal() { return isLocalBool; }

	#region Grenade Radius Sync
	
	/// <summary>
	/// Plays no local effect and ignores isNetworked; the Command is always sent, and the grenade
	/// only appears once the server spawns it.
	/// </summary>
	public void SetGrenadeThrown(Vector3 position, Vector3 direction, Quaternion facingDirection, NetworkInstanceId ownerID, int grenadeTypeId) {
		CmdGrenadeThrown( position, direction, facingDirection, ownerID, grenadeTypeId );
	}
	
	[Command]
	private void CmdGrenadeThrown(Vector3 position, Vector3 direction, Quaternion facingDirection, NetworkInstanceId ownerID, int grenadeTypeId) {
		GameObject grenadePrefab = ballistics.GrenadePrefab;
		// With no prefab assigned, the server spawns nothing and sends no Rpc.
		if ( grenadePrefab != null ) {
			var grenade = (GameObject)Instantiate( grenadePrefab, position, facingDirection );
			NetworkServer.Spawn(grenade);
			
			// The 3-second countdown starts on the server's copy only.
			grenade.GetComponent<GrenadeLife>().startCountDown(3.0f);
			
			// The spawned object's netId goes in the Rpc so each client can find its own copy;
			// setup happens only where that lookup succeeds.
			RpcGrenadeThrown(ownerID, grenade.GetComponent<NetworkIdentity>().netId, direction, grenadeTypeId);
		}
	}
	
	[ClientRpc]
	private void RpcGrenadeThrown(NetworkInstanceId ownerID, NetworkInstanceId grenadeId, Vector3 direction, int grenadeTypeId) {
		GameObject grenade = ClientScene.FindLocalObject(grenadeId);
		if ( grenade != null ) {
			ProjectileDetails projectileDetails = grenade.GetComponent<ProjectileDetails>();
			projectileDetails.setOwnerNetworkViewIdForNetwork(ownerID);
			projectileDetails.grenadeId = grenadeTypeId;
			projectileDetails.isNetworked = true;

			Rigidbody projectileRigidbody = grenade.GetComponent<Rigidbody>();		
			// Velocity is set straight to direction, so the vector's length is the speed; for
			// example, (0, 6, 8) throws at 10 units per second.
			projectileRigidbody.velocity = direction;
		}
	}
	#endregion

	#region Water Bubble
	
	/// <summary>
	/// Applies the bubble here first; the Rpc check then keeps instances that count as local from
	/// creating it again.
	/// </summary>
	public void SetCreatePanicFireBubble(float radius) {
		ballistics.createPanicFireBubble(radius);
		
		if ( isNetworked )
			CmdCreatePanicFireBubble(radius);
	}
	
	[Command]
	private void CmdCreatePanicFireBubble(float radius) {
		RpcCreatePanicFireBubble(radius);
	}
	
	[ClientRpc]
	private void RpcCreatePanicFireBubble(float radius) {
		// The same guard closes every relay in this class.
		if ( ! isLocal() )
			ballistics.createPanicFireBubble(radius);
	}
	#endregion
	
	#region Weapon fire effect sync
	/// <summary>
	/// SetNetworkWeaponFired calls this as well, so a networked shot relays its muzzle flash
	/// through this path.
	/// </summary>
	public void SetShowMuzzleFlash(Vector3 position, Vector3 direction) {
		ballistics.showMuzzleFlash(position, direction);
		
		if ( isNetworked )
			CmdShowMuzzleFlash(position, direction);
	}
	
	[Command]
	private void CmdShowMuzzleFlash(Vector3 position, Vector3 direction) {
		RpcShowMuzzleFlash(position, direction);
	}
	
	[ClientRpc]
	private void RpcShowMuzzleFlash(Vector3 position, Vector3 direction) {
		if ( ! isLocal() )
			ballistics.showMuzzleFlash(position, direction);
	}
	
	/// <summary>
	/// Forwards ownerID unchanged so every client passes ballistics the same owner.
	/// </summary>
	public void SetWeaponFired(Vector3 position, Vector3 direction, NetworkInstanceId ownerID) {
		ballistics.weaponFired(position, direction, ownerID);
		
		if ( isNetworked )
			CmdWeaponFired(position, direction, ownerID);
	}
	
	[Command]
	private void CmdWeaponFired(Vector3 position, Vector3 direction, NetworkInstanceId ownerID) {
		RpcWeaponFired(position, direction, ownerID);
	}
	
	[ClientRpc]
	private void RpcWeaponFired(Vector3 position, Vector3 direction, NetworkInstanceId ownerID) {
		if ( ! isLocal() )
			ballistics.weaponFired(position, direction, ownerID);
	}
	#endregion
	
	#region Striking
	/// <summary>
	/// SetStriking and SetNotStriking are separate relays, so a client that misses one Rpc keeps
	/// its last striking state.
	/// </summary>
	public void SetStriking() {
		ballistics.setStriking();
		
		if ( isNetworked )
			CmdStriking();
	}
	
	[Command]
	private void CmdStriking() {
		RpcStriking();
	}
	
	[ClientRpc]
	private void RpcStriking() {
		if ( ! isLocal() )
			ballistics.setStriking();
	}
	
	public void SetNotStriking() {
		ballistics.setNotStriking();
		
		if ( isNetworked )
			CmdNotStriking();
	}
	
	[Command]
	private void CmdNotStriking() {
		RpcNotStriking();
	}
	
	[ClientRpc]
	private void RpcNotStriking() {
		if ( ! isLocal() )
			ballistics.setNotStriking();
	}
	
	/// <summary>
	/// strikerId is passed through unchanged to every client's swipeSword.
	/// </summary>
	public void SetSwipeSword(Vector3 origin, NetworkInstanceId strikerId) {
		ballistics.swipeSword(origin, strikerId);
		
		if ( isNetworked )
			CmdSwipeSword(origin, strikerId);	
	}
	
	[Command]
	private void CmdSwipeSword(Vector3 origin, NetworkInstanceId strikerId) {
		RpcSwipeSword(origin, strikerId);
	}
	
	[ClientRpc]
	private void RpcSwipeSword(Vector3 origin, NetworkInstanceId strikerId) {
		if ( ! isLocal() )
			ballistics.swipeSword(origin, strikerId);
	}
	#endregion
	
	#region fire weapon networking

	/// <summary>
	/// The Command goes out before the local muzzle flash, and it is sent whether or not
	/// isNetworked is set.
	/// </summary>
	public void SetNetworkWeaponFired(string weaponName, Vector3 position, Vector3 direction, NetworkInstanceId ownerID) {
		CmdNetworkWeaponFired(weaponName, position, direction, ownerID);
		SetShowMuzzleFlash(position, direction);
	}
	
	[Command]
	private void CmdNetworkWeaponFired(string weaponName, Vector3 position, Vector3 direction, NetworkInstanceId ownerID) {
		// The weapon is looked up by name here and again in the Rpc on each client, so the name
		// must resolve in the registry on both sides; an unknown name or a null prefab spawns
		// nothing.
		Weapon weapon = WeaponRegistry.registry.getWeaponWithName(weaponName);
		if(weapon != null){
			if ( weapon.projectile.projectilePrefab != null ) {
				var bullet = (GameObject)Instantiate(weapon.projectile.projectilePrefab, position, Quaternion.identity);
				NetworkServer.Spawn(bullet);
			
				RpcNetworkWeaponFired(ownerID, bullet.GetComponent<NetworkIdentity>().netId, weaponName, direction);
			}
		}
	}

	[ClientRpc]
	private void RpcNetworkWeaponFired(NetworkInstanceId ownerID, NetworkInstanceId bulletId, string weaponName, Vector3 direction) {
		GameObject bullet = ClientScene.FindLocalObject(bulletId);
		
		if ( bullet != null ) {
			ProjectileDetails projectileDetails = bullet.GetComponent<ProjectileDetails>();
			projectileDetails.setOwnerNetworkViewIdForNetwork(ownerID);
			projectileDetails.isNetworked = true;
			
			Weapon weapon = WeaponRegistry.registry.getWeaponWithName(weaponName);
			if(weapon != null){
				// Force is the fixed-rate modifier times direction times weaponPower; with
				// modifier 1, direction (0, 0, 1) and power 100, the bullet gets (0, 0, 100), and
				// a weaponBackForce of 20 then pushes the armature with (0, 0, -20).
				bullet.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier()*direction*weapon.weaponPower);
				projectileDetails.weaponType = weapon.weaponClass;
				projectileDetails.weaponSubId = weapon.weaponSubId;
				
				// Reactionary force
				armature.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier()*direction*(-1.0f*weapon.weaponBackForce));
				
				// Fire animation
				armature.GetComponent<AgentEnforcerAnimationController>().setFireTrigger();
			}
		}
	}
	#endregion
	
	#region Ragdoll reactions network sync
	
	public void SetCreatePanicBubble(float radius) {
		// RootJoint is looked up on each call instead of being cached; if the component is
		// missing, the effect is skipped but the Command is still sent.
		NemesisRagdollReactions rootJointReactions = armature.FindChild("RootJoint").GetComponent<NemesisRagdollReactions>();
		if ( rootJointReactions )
			rootJointReactions.createPanicBubble(radius);
		
		if ( isNetworked )
			CmdCreatePanicBubble(radius);
	}
	
	[Command]
	private void CmdCreatePanicBubble(float radius) {
		RpcCreatePanicBubble(radius);
	}
	
	[ClientRpc]
	private void RpcCreatePanicBubble(float radius) {
		if ( ! isLocal()) {
			// Same lookup as the local path, so a client with no RootJoint reactions silently
			// ignores the relay.
			NemesisRagdollReactions rootJointReactions = armature.FindChild("RootJoint").GetComponent<NemesisRagdollReactions>();
			if ( rootJointReactions )
				rootJointReactions.createPanicBubble(radius);
		}
	}
	
	/// <summary>
	/// Uses the same RootJoint lookup and relay pattern as the panic bubble.
	/// </summary>
	public void SetGetUp() {
		NemesisRagdollReactions rootJointReactions = armature.FindChild("RootJoint").GetComponent<NemesisRagdollReactions>();
		if ( rootJointReactions )
			rootJointReactions.getUp();
		
		if ( isNetworked )
			CmdGetUp();
	}
	
	[Command]
	private void CmdGetUp() {
		RpcGetUp();
	}
	
	[ClientRpc]
	private void RpcGetUp() {
		if ( ! isLocal()) {
			NemesisRagdollReactions rootJointReactions = armature.FindChild("RootJoint").GetComponent<NemesisRagdollReactions>();
			if ( rootJointReactions )
				rootJointReactions.getUp();
		}
	}
	
	/// <summary>
	/// The collision point, force and owner id travel unchanged, so every client calls
	/// meleeRagdollAgent with the same arguments.
	/// </summary>
	public void SetMeleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		reactions.meleeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
		
		if ( isNetworked )
			CmdMeleeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
	}
	
	[Command]
	private void CmdMeleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		RpcMeleeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
	}
	
	[ClientRpc]
	private void RpcMeleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if ( ! isLocal() )
			reactions.meleeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
	}
	
	/// <summary>
	/// Forwards the same three values as the melee relay but ends in bikeRagdollAgent.
	/// </summary>
	public void SetBikeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		reactions.bikeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
		
		if ( isNetworked )
			CmdBikeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
	}
	
	[Command]
	private void CmdBikeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		RpcBikeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
	}
	
	[ClientRpc]
	private void RpcBikeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if ( ! isLocal() )
			reactions.bikeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
	}
	
	/// <summary>
	/// Carries no collision point; only the force vector and the grenade owner id are relayed.
	/// </summary>
	public void SetGrenadeRagdollAgent(Vector3 forceVec, NetworkInstanceId grenadeOwnerId) {
		reactions.grenadeRagdollAgent(forceVec, grenadeOwnerId);
		
		if ( isNetworked )
			CmdGrenadeRagdollAgent(forceVec, grenadeOwnerId);
	}
	
	[Command]
	private void CmdGrenadeRagdollAgent(Vector3 forceVec, NetworkInstanceId grenadeOwnerId) {
		RpcGrenadeRagdollAgent(forceVec, grenadeOwnerId);
	}
	
	[ClientRpc]
	private void RpcGrenadeRagdollAgent(Vector3 forceVec, NetworkInstanceId grenadeOwnerId) {
		if ( ! isLocal() )
			reactions.grenadeRagdollAgent(forceVec, grenadeOwnerId);
	}
	
	/// <summary>
	/// Relays velocity and force as separate values, so each client calls bulletRagdollAgent with
	/// both unchanged.
	/// </summary>
	public void SetBulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId) {
		reactions.bulletRagdollAgent(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
		
		if ( isNetworked )
			CmdBulletRagdollAgent(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
	}
	
	[Command]
	private void CmdBulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId) {
		RpcBulletRagdollAgent(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
	}
	
	[ClientRpc]
	private void RpcBulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId) {
		if ( ! isLocal() )
			reactions.bulletRagdollAgent(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
	}
	#endregion
	
	#region Weapon switch sync
	
	/// <summary>
	/// newWeapon is an index that weaponSwitch must read the same way on every client, since only
	/// the int is relayed.
	/// </summary>
	public void SetChangeToWeapon(int newWeapon) {
		weaponSwitch.changeToWeapon(newWeapon);
		
		if ( isNetworked )
			CmdChangeToWeapon(newWeapon);
	}

	[Command]
	private void CmdChangeToWeapon(int newWeapon) {
		RpcChangeToWeapon(newWeapon);
	}

	[ClientRpc]
	private void RpcChangeToWeapon(int newWeapon) {
		if ( ! isLocal() )
			weaponSwitch.changeToWeapon(newWeapon);
	}
	#endregion
}
