/*
 * Networks a mini tank's shots and caches whether this peer controls the tank. Plain shots fire
 * locally, then pass through a command to the server and a ClientRpc to every client, which fires
 * them unless it is local. Networked projectiles are spawned on the server and set up on each
 * client by their netId. This behaviour serializes no state.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MiniTankSync : NetworkBehaviour {
	public bool isLocalBool;
	public Transform armature;
	
	[HideInInspector]
	public Collider[] colsToIgnore;

	private void Awake() {
		armature = transform.FindChild("Armature");
		checkLocalStatus();
	}
	
	private void Start() {
		checkLocalStatus();
		// isLocalBool is re-evaluated one second after Start and every ten seconds after that,
		// picking up changes in server or authority status.
		InvokeRepeating("checkLocalStatus", 1, 10);
	}
	
	private void OnDestroy() {
		CancelInvoke("checkLocalStatus");
	}
	
	public bool isLocal() {
		return isLocalBool;
	}
	
	public void checkLocalStatus() {
		isLocalBool = isLocalPlayer || isServer || base.hasAuthority;
	}
	
	/// <summary>
	/// The shooter fires at once; RpcGunFired skips local peers so the shot isn't fired twice.
	/// </summary>
	public void SetGunFired() {
		armature.GetComponent<MiniTankBallistics>().fireGun(netId);
		CmdGunFired(netId);
	}
	
	public void SetNetworkWeaponFired(string weaponName, Vector3 position, Vector3 direction) {
		CmdNetworkWeaponFired(weaponName, position, direction, netId);
	}
	
	[Command]
	private void CmdGunFired(NetworkInstanceId ownerID) {
		RpcGunFired(ownerID);
	}
	
	[Command]
	private void CmdNetworkWeaponFired(string weaponName, Vector3 position, Vector3 direction, NetworkInstanceId ownerID) {
		// The server looks the weapon up by name; an unknown name, or a weapon without a prefab,
		// spawns nothing.
		Weapon weapon = WeaponRegistry.registry.getWeaponWithName(weaponName);
		if (weapon != null && weapon.projectile.projectilePrefab != null) {
			GameObject network_bullet = Instantiate(weapon.projectile.projectilePrefab, position, Quaternion.identity) as GameObject;
			
			NetworkServer.Spawn(network_bullet);
		
			RpcNetworkWeaponFired(ownerID, network_bullet.GetComponent<NetworkIdentity>().netId, weaponName, direction);
		}
	}
	
	[ClientRpc]
	private void RpcGunFired(NetworkInstanceId ownerID) {
		if (!isLocal()) {
			armature.GetComponent<MiniTankBallistics>().fireGun(ownerID);
		}
	}
	
	[ClientRpc]
	private void RpcNetworkWeaponFired(NetworkInstanceId ownerID, NetworkInstanceId bulletId, string weaponName, Vector3 direction) {
		GameObject bullet = ClientScene.FindLocalObject(bulletId);
		if (bullet != null) {
			bullet.GetComponent<ProjectileDetails>().setOwnerNetworkViewIdForNetwork(ownerID);
			bullet.GetComponent<ProjectileDetails>().isNetworked = true;
			
			Weapon weapon = WeaponRegistry.registry.getWeaponWithName(weaponName);
			
			if (weapon != null) {
				bullet.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier() * direction * weapon.weaponPower);
			
				bullet.GetComponent<ProjectileDetails>().weaponType = weapon.weaponClass;
				bullet.GetComponent<ProjectileDetails>().weaponSubId = weapon.weaponSubId;
				
				Collider col = bullet.GetComponent<Collider>();
				
				// The new bullet ignores every collider in colsToIgnore, but only if its own
				// collider is enabled.
				if (col && col.enabled) {
					foreach (Collider c in colsToIgnore) {
						Physics.IgnoreCollision(col, c);
					}
				}
				
				armature.GetComponent<MiniTankBallistics>().setMainGunAnimFired();
			}
		}
	}
	
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
		return false;
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
		
	}
}
