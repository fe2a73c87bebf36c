/*
 * Given an object with a TargetPathing component, shows its child named TargetSkull if one exists,
 * then asks the linked objective's parent mission to try completing that objective by id.
 */
using UnityEngine;

public class PlayerTarget : MonoBehaviour {

	public void setTarget(GameObject newTarget) {
		if (newTarget.GetComponent<TargetPathing>()) {
			Transform targetSkull = newTarget.transform.Find ("TargetSkull");
			GameObject fakeTargetSkull = null;
			if (targetSkull) {
				fakeTargetSkull = targetSkull.gameObject;
			}
			if(fakeTargetSkull != null) {
				fakeTargetSkull.SetActive(true);
			}

			MissionObjective objective = newTarget.GetComponent<TargetPathing>().locateObjective;
			if(objective != null && objective.parentMission != null) {
				MissionActions mission = objective.parentMission;
				mission.tryToCompleteObjective(objective.objectiveId);
			}
		}
	}
}
