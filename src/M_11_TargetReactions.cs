/*
 * Once the target recovers from ragdoll, tells the active mission object's M_11_MissionActions to
 * begin the crowd reaction.
 */
using UnityEngine;


public class M_11_TargetReactions : TargetReactions {


    public override void gotUpFromRagDoll ()
    {
        MissionManager.activeMissionObject.GetComponent<M_11_MissionActions> ().triggerCrowdReaction ();
    } 

}
