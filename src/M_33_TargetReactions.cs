/*
 * Attached to the target, this works out who caused its death. For a melee, grenade or bullet
 * kill, it looks up the killer's network id in the client scene. A kill by the local player fails
 * mission 33. A kill by the sniper's parent object completes objective 1 on the linked mission.
 * Any other killer, or an id that isn't found, changes nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class M_33_TargetReactions : TargetReactions {

	public M_33_MissionActions mission;

	public override void meleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		Debug.Log("killer hello");
		// The base ragdoll runs first, whatever the outcome.
		base.meleeRagdollAgent(collisionPoint,forceVec,meleeOwnerId);
		GameObject killerObj = ClientScene.FindLocalObject(meleeOwnerId);
		if(killerObj != null){
			if(killerObj.GetComponent<NetworkIdentity>().isLocalPlayer){
				MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_33_0"));
			}else{
				Debug.Log("killer:"+killerObj);
				// The comparison uses the sniper's parent object, since that is the object the
				// network id resolves to, not the armature child.
				if(killerObj == mission.bartArm.transform.parent.gameObject){
					mission.tryToCompleteObjective(1);
				}
			}
		}else{
			Debug.Log("killer null");
		}
	}


	/// <summary>
	/// Grenade kills follow the same rules as melee kills, but without logging.
	/// </summary>
	public override void grenadeRagdollAgent(Vector3 forceVec, NetworkInstanceId grenadeOwnerId){
		base.grenadeRagdollAgent(forceVec,grenadeOwnerId);
		GameObject killerObj = ClientScene.FindLocalObject(grenadeOwnerId);
		if(killerObj != null){
			if(killerObj.GetComponent<NetworkIdentity>().isLocalPlayer){
				MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_33_0"));
			}else if(killerObj == mission.bartArm.transform.parent.gameObject){
				mission.tryToCompleteObjective(1);
			}
		}
	}


	/// <summary>
	/// Bullet kills follow the same rules as melee and grenade kills.
	/// </summary>
	public override void bulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId){
		base.bulletRagdollAgent(collisionPoint,bulletVelocity,bulletForce,bulletOwnerId);
		GameObject killerObj = ClientScene.FindLocalObject(bulletOwnerId);
		if(killerObj != null){
			if(killerObj.GetComponent<NetworkIdentity>().isLocalPlayer){
				MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_33_0"));
			}else if(killerObj == mission.bartArm.transform.parent.gameObject){
				mission.tryToCompleteObjective(1);
			}
		}
	}
}
