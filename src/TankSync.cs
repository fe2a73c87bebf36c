/*
 * Syncs a tank's weapon fire over Unity networking. A gun or cannon shot fires locally first. A
 * Command then asks the server to send a ClientRpc, and only clients where isLocal() is false
 * replay the shot, so the firing side does not fire twice. Named weapons instead go to the server,
 * which spawns the projectile and tells every client to find it by netId. Each client then tags
 * the projectile's owner and weapon data, pushes it along the direction and makes it ignore the
 * tank's colsToIgnore. isLocalBool is refreshed in Awake, Start and then periodically.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TankSync : NetworkBehaviour
{
	/// <summary>
	/// Cached result of checkLocalStatus, read by isLocal().
	/// </summary>
	public bool isLocalBool;

	public Transform armature;

	[HideInInspector]
	public Collider[] colsToIgnore;
	
	// Use this for initialization
	void Awake()
	{
		armature = transform.FindChild ("SpiderTank_Strut");

		checkLocalStatus();
	}

	void Start()
	{
		checkLocalStatus();
		// Rechecks after one second and then every ten, so a later change in authority or server
		// status is picked up.
		InvokeRepeating("checkLocalStatus", 1, 10);
	}

	void OnDestroy()
	{
		CancelInvoke("checkLocalStatus");
	}
	
	//These are essentially our Input calls.
	#region Networking
	
	public bool isLocal()
	{
		return isLocalBool;
	}

	public void checkLocalStatus()
	{
		// On a host, isServer is true for every tank, so the RPC replays there skip all tanks.
		isLocalBool = isLocalPlayer || isServer || hasAuthority;
	}
	
	public void SetGunFired()
	{
		//do for local player
		armature.GetComponent<TankBallistics>().fireGun(netId);
		
		//then command to send to server
		CmdGunFired(this.netId);
	}
	
	public void SetCannonFired()
	{
		//do for local player
		armature.GetComponent<TankBallistics>().fireCannon(netId);
		
		//then command to send to server
		CmdCannonFired(netId);
	}
	
	/// <summary>
	/// Has no local effect; the projectile appears only after the server spawns it and the RPC
	/// arrives.
	/// </summary>
	public void SetNetworkWeaponFired(string weaponName, Vector3 position, Vector3 direction, bool isMainGun)
	{
		CmdNetworkWeaponFired(weaponName, position, direction, netId, isMainGun);
	}
	
	#region Commands and RPCs - networking
	
	[Command]
	private void CmdGunFired(NetworkInstanceId ownerID)
	{
		RpcGunFired(netId);
	}

	[Command]
	private void CmdCannonFired(NetworkInstanceId ownerID)
	{
		RpcCannonFired(netId);
	}

	[Command]
	private void CmdNetworkWeaponFired(string weaponName, Vector3 position, Vector3 direction, NetworkInstanceId ownerID, bool isMainGun)
	{
		// Runs on the server. An unknown name or a weapon with no prefab spawns nothing and sends
		// no RPC.
		Weapon theWeapon = WeaponRegistry.registry.getWeaponWithName(weaponName);
		
		if (theWeapon != null && theWeapon.projectile.projectilePrefab != null)
		{
			GameObject bullet = Instantiate(theWeapon.projectile.projectilePrefab, position, Quaternion.identity) as GameObject;
			
			// Spawning before the RPC gives the bullet the netId that clients look up.
			NetworkServer.Spawn(bullet);
			
			RpcNetworkWeaponFired(netId, bullet.GetComponent<NetworkIdentity>().netId, weaponName, direction, isMainGun); 
		}
	}
	
	[ClientRpc]
	private void RpcGunFired(NetworkInstanceId ownerID)
	{
		if (!isLocal())
		{
			armature.GetComponent<TankBallistics>().fireGun(ownerID);
		}
	}	

	[ClientRpc]
	private void RpcCannonFired(NetworkInstanceId ownerID)
	{
		if (!isLocal())
		{
			armature.GetComponent<TankBallistics>().fireCannon(ownerID);
		}
	}

	[ClientRpc]
	private void RpcNetworkWeaponFired(NetworkInstanceId ownerID, NetworkInstanceId bulletId, string weaponName, Vector3 direction, bool isMainGun) 
	{
		// Null when the spawn has not reached this client, and then the whole setup is skipped.
		GameObject bullet = ClientScene.FindLocalObject(bulletId);
		
		if (bullet != null)
		{
			bullet.GetComponent<ProjectileDetails>().setOwnerNetworkViewIdForNetwork(ownerID);
			bullet.GetComponent<ProjectileDetails>().isNetworked = true;
			
			Weapon theWeapon = WeaponRegistry.registry.getWeaponWithName(weaponName);
			
			if (theWeapon != null)
			{
				// Force is the modifier times direction times weaponPower; for example, a unit
				// direction with weaponPower 100 and modifier 1 gives a force of 100 along it.
				bullet.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier() * direction*theWeapon.weaponPower);
				bullet.GetComponent<ProjectileDetails>().weaponType = theWeapon.weaponClass;
				bullet.GetComponent<ProjectileDetails>().weaponSubId = theWeapon.weaponSubId;
				
				Collider bulletCol = bullet.GetComponent<Collider>();
				
				//ignore all colliders on the owner tank.
				if (bulletCol && bulletCol.enabled)
				{
					// colsToIgnore is set from outside this class.
					foreach (Collider col in colsToIgnore)
					{
						Physics.IgnoreCollision(bulletCol, col);
					}
				}
				// Only main-gun shots play the armature's firing animation.
				if (isMainGun)
				{
					armature.GetComponent<TankBallistics>().setMainGunAnimFired();
				}
			}
			
		}

	}


	#endregion
	
	#endregion
}
