/*
 * Makes any melee, grenade or bullet ragdoll of this target run the base ragdoll and then fail the
 * mission with the scientist-killed message. Bullet hits go straight to bulletRagdollAgent,
 * without base hitByBullet handling.
 */
using UnityEngine;
using UnityEngine.Networking;

public class M_15_TargetReactions : TargetReactions {

	public override void hitByBullet (Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, bool fromExtraTrigger)
	{
		// Hits reported from an extra trigger are dropped: no ragdoll and no mission failure.
		if (fromExtraTrigger) {
			return;
		}

		// Every other bullet hit ragdolls the target at once, which fails the mission.
		bulletRagdollAgent (collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
	}


    public override void meleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId)
    {
        base.meleeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
        MissionUpdate.shared.failMission("The scientist was killed!");
    }

    public override void grenadeRagdollAgent(Vector3 forceVec, NetworkInstanceId grenadeOwnerId)
    {
        base.grenadeRagdollAgent(forceVec, grenadeOwnerId);
        MissionUpdate.shared.failMission("The scientist was killed!");
    }

    public override void bulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId)
    {
        base.bulletRagdollAgent(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
        MissionUpdate.shared.failMission("The scientist was killed!");
    }


}
