/*
 * Completes the trigger's objective by asking its parent mission when an object tagged Player
 * enters the collider.
 */
using UnityEngine;

public class CollectObjectiveTrigger : ObjectiveTrigger
{

    public override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            MissionActions parent = (MissionActions)triggerObjective.parentMission;
            parent.tryToCompleteObjective(triggerObjective.objectiveId);
        }
    }
}
