/*
 * Target pathing that ignores danger reactions entirely. When killed, it only marks its parent
 * object as cleared on the linked clear objective, if one is set.
 */
using UnityEngine;

public class M_13_TargetPathing : TargetPathing {

    public override void protectFromDanger (GameObject threat, bool overrideReaction)
    {
    }

    public override void targetWasKilled ()
    {
        if (clearObjectiveObject) {
            clearObjectiveObject.setAgentAsCleared (transform.parent.gameObject);
        }
    }
}
