using UnityEngine;

/// <summary>
/// Reactions of a mission target: an agent's reactions, and when it is killed its TargetPathing
/// is told, which reports the kill to its objective or clear group.
/// </summary>
public class TargetReactions : AgentReactions
{
    public override void wasKilled()
    {
        base.wasKilled();
        TargetPathing pathing = GetComponent<TargetPathing>();
        if (pathing)
        {
            pathing.targetWasKilled();
        }
    }
}
