using UnityEngine;

/// <summary>
/// Put on the root joint of each agent in a clear group: it shows the agent's target marker until
/// the group reports the agent cleared (triggerRemove).
/// </summary>
public class ClearGroupTargetMarker : MonoBehaviour
{
    [HideInInspector]
    public GameObject arm;
    [HideInInspector]
    public ClearObjective parentObj;

    private GuiMarker marker;

    void Start()
    {
        if (OnScreenMarkerManager.manager != null)
        {
            marker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.miniTarget, transform);
        }
    }

    public void triggerRemove()
    {
        if (OnScreenMarkerManager.manager != null)
        {
            OnScreenMarkerManager.manager.removeMarker(transform);
        }
        if (marker != null)
        {
            Destroy(marker.gameObject);
        }
        Destroy(this);
    }
}
