using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Checks every checkInterval seconds whether the player is within the distance; the first time
/// they are, runs the action once and removes itself.
/// </summary>
public class ProximityToPlayerTrigger : MonoBehaviour
{
    private float triggerDistance;
    private UnityAction proximityAction;

    public void startProximityCheck(float checkInterval, float distance, UnityAction actionWhenClose)
    {
        triggerDistance = distance;
        proximityAction = actionWhenClose;
        InvokeRepeating("checkProximity", checkInterval, checkInterval);
    }

    void checkProximity()
    {
        if (PlayerMovement.current != null && Vector3.Distance(transform.position, PlayerMovement.current.transform.position) <= triggerDistance)
        {
            CancelInvoke("checkProximity");
            if (proximityAction != null)
            {
                proximityAction();
            }
            Destroy(this);
        }
    }
}
