/*
 * Bodyguard reactions that start a one-time gang fight. tryTriggerSequence makes each gang's
 * leader protect its own gang from the other, and marks every guard in the same target group as
 * triggered so none repeats it. It then asks the mission to complete its spook objective. Player
 * aggro, and bullet, grenade and melee hits all try the sequence.
 */
using UnityEngine;
using UnityEngine.Networking;

public class M_16_GuardReactions : BodyGuardReactions {

	public bool hasTriggeredSequence;

	public GameObject myGang;
	public GameObject enemyGang;

	public M_16_MissionActions mission;

    public override bool aggroFromPlayer (GameObject playerObj)
    {

        // Because of the short-circuit, the first aggro starts the sequence and returns true
        // without base aggro handling. The base runs only once the sequence has been triggered.
        return tryTriggerSequence() || base.aggroFromPlayer(playerObj);

    }

    public override void hitByBullet (UnityEngine.Vector3 collisionPoint, UnityEngine.Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, bool fromExtraTrigger)
	{
		base.hitByBullet (collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, fromExtraTrigger);

        tryTriggerSequence();

        // Death is reported after every bullet hit, whether or not the sequence started.
        bodyPathing.bodyGuardDidDie();
    }

	public override void hitByGrenade (UnityEngine.Vector3 forceVec, NetworkInstanceId grenadeOwnerId)
	{
		base.hitByGrenade (forceVec, grenadeOwnerId);

        tryTriggerSequence();

        bodyPathing.bodyGuardDidDie();
    }

	public override void hitByMelee (UnityEngine.Vector3 collisionPoint, UnityEngine.Vector3 forceVec, NetworkInstanceId meleeOwnerId)
	{
		base.hitByMelee (collisionPoint, forceVec, meleeOwnerId);

        tryTriggerSequence();

        bodyPathing.bodyGuardDidDie();
    }

	public bool tryTriggerSequence ()
	{
		if (!hasTriggeredSequence) {

			GangGroup gg1 = myGang.GetComponent<GangGroup> ();
			GangGroup gg2 = enemyGang.GetComponent<GangGroup> ();

			gg1.gangLeader.GetComponent<TargetPathing> ().protectGangFromGang (myGang, enemyGang);
			gg2.gangLeader.GetComponent<TargetPathing> ().protectGangFromGang (enemyGang, myGang);

			// foreach agent in targetsPathing.guardScripts, set hasTriggeredSequence to true
			for (int i = 0; i < bodyPathing.targetsPathing.guardScripts.Count; i++) {
				M_16_GuardReactions mg = bodyPathing.targetsPathing.guardScripts [i].GetComponent<M_16_GuardReactions> ();
				if (mg) {
					mg.hasTriggeredSequence = true;
				}
			}

			hasTriggeredSequence = true;

			// completeSpookObjective has its own guard, so a repeat call there is ignored too.
			mission.completeSpookObjective ();

			return true;
		}
		return false;
	}

}
