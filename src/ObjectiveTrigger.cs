using UnityEngine;

/// <summary>
/// Trigger volume of a trigger objective: MissionObjective.initObjective links it. The player
/// entering completes the objective; once it has, the trigger switches itself off.
/// </summary>
public class ObjectiveTrigger : MonoBehaviour
{
    [HideInInspector]
    public MissionObjective triggerObjective;

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && triggerObjective != null && triggerObjective.parentMission != null)
        {
            if (triggerObjective.parentMission.tryToCompleteObjective(triggerObjective.objectiveId))
            {
                gameObject.SetActive(false);
            }
        }
    }
}
