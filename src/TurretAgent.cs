using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A gun turret. Once given a target (a SwarmTrigger wakes it) its WeaponAimLerp tracks it and
/// it fires its weapon whenever lined up, once per fireInterval. Bullets only shake it; each
/// explosion costs a life, and with none left it goes quiet and tells its ClearObjective.
/// </summary>
public class TurretAgent : MonoBehaviour
{
	public int lives = 3;
	public Weapon turretWeapon;
	public WeaponAimLerp gunAim;
	public Transform gunNub;
	public Animator anim;
	public float fireInterval = 0.5f;

	[HideInInspector]
	public ClearObjective clearObjectiveObject;

	Transform target;
	float lastFireTime;
	bool dead;

	public void setTarget(Transform newTarget)
	{
		if (dead) {
			return;
		}
		target = newTarget;
		if (gunAim != null) {
			gunAim.setTargetTransform(newTarget);
			gunAim.shouldTrack = true;
		}
	}

	void Update()
	{
		if (dead || target == null || GamePauseController.paused || gunAim == null || !gunAim.linedUp) {
			return;
		}
		if (Time.time - lastFireTime >= fireInterval) {
			lastFireTime = Time.time;
			fire();
		}
	}

	void fire()
	{
		if (ProjectilesInSceneController.controller == null || turretWeapon == null) {
			return;
		}
		ProjectileDetails bullet = ProjectilesInSceneController.controller.bulletForWeaponAtPosition(turretWeapon, gunNub.position);
		bullet.bulletBody.AddForce(StaticMethods.getFixedRateModifier() * gunNub.forward * turretWeapon.weaponPower);
		bullet.setOwnerNetworkViewId(NetworkInstanceId.Invalid);
		bullet.startCountDownToKill();
		bullet.bulletTrigger.impactForceModifier = turretWeapon.projectile.impactForce;
		bullet.bulletTrigger.bulletFired(false);
	}

	public void hitByBullet()
	{
		if (anim != null) {
			anim.SetTrigger("hit");
		}
	}

	public void loseLife()
	{
		if (dead) {
			return;
		}
		lives--;
		if (lives <= 0) {
			dead = true;
			target = null;
			if (gunAim != null) {
				gunAim.shouldTrack = false;
			}
			if (anim != null) {
				anim.SetBool("dead", true);
			}
			if (clearObjectiveObject != null) {
				clearObjectiveObject.setTurretAsCleared(gameObject);
			}
		} else if (anim != null) {
			anim.SetTrigger("hit");
		}
	}
}
