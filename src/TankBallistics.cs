using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The spider tank's guns, on its SpiderTank_Strut. TankSync calls fireGun and fireCannon on every
/// copy: the machine gun takes pooled bullets with a muzzle burst, the cannon launches a rocket of
/// its weapon. Both carry the tank's sync id for kill credit. clearObjectiveObject is the
/// ClearObjective this tank counts for.
/// </summary>
public class TankBallistics : MonoBehaviour
{
	public Weapon machineGunWeapon;
	public Weapon cannonWeapon;
	public Transform gunNub;
	public Transform cannonNub;
	public Animator mainGunAnimator;

	[HideInInspector]
	public ClearObjective clearObjectiveObject;

	public void fireGun(NetworkInstanceId ownerId)
	{
		ProjectileDetails bullet = ProjectilesInSceneController.controller.bulletForWeaponAtPosition(machineGunWeapon, gunNub.position);
		bullet.bulletBody.AddForce(StaticMethods.getFixedRateModifier() * gunNub.forward * machineGunWeapon.weaponPower);
		bullet.setOwnerNetworkViewId(ownerId);
		bullet.startCountDownToKill();
		bullet.bulletTrigger.impactForceModifier = machineGunWeapon.projectile.impactForce;
		bullet.bulletTrigger.bulletFired(false);

		ProjectilesInSceneController.controller.burstForWeaponAtPosition(machineGunWeapon, gunNub.position, false, Quaternion.LookRotation(gunNub.forward, Vector3.up));
	}

	public void fireCannon(NetworkInstanceId ownerId)
	{
		setMainGunAnimFired();
		GameObject rocket = Instantiate(cannonWeapon.projectile.projectilePrefab, cannonNub.position, Quaternion.LookRotation(cannonNub.forward, Vector3.up)) as GameObject;
		ProjectileDetails details = rocket.GetComponent<ProjectileDetails>();
		details.setOwnerNetworkViewId(ownerId);
		details.weaponType = cannonWeapon.weaponClass;
		details.weaponSubId = cannonWeapon.weaponSubId;
		RocketLifeCycle life = rocket.GetComponent<RocketLifeCycle>();
		if (life != null) {
			life.thisWeapon = cannonWeapon;
		}
		rocket.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier() * cannonNub.forward * cannonWeapon.weaponPower);
	}

	public void setMainGunAnimFired()
	{
		mainGunAnimator.SetTrigger("fire");
	}
}
