using UnityEngine;

/// <summary>
/// The tracka cat's mood, shown by its on-screen cat marker from OnScreenMarkerManager. The marker
/// is made at Start unless shouldHideEmotionMarker is set; startGuiMarker makes it later (a
/// mission's cat shows its marker once it has been found).
/// </summary>
public class TrackaCatEmotions : MonoBehaviour
{
    public bool shouldHideEmotionMarker;
    [HideInInspector]
    public TrackaCatEmotionState state;
    [HideInInspector]
    public GuiMarker guiMarker;

    void Start()
    {
        if (!shouldHideEmotionMarker)
        {
            startGuiMarker();
        }
    }

    void OnDestroy()
    {
        if (OnScreenMarkerManager.manager != null)
        {
            OnScreenMarkerManager.manager.removeMarker(transform);
        }
    }

    /// <summary>
    /// Makes the marker once and shows the current mood on it.
    /// </summary>
    public void startGuiMarker()
    {
        if (guiMarker == null && OnScreenMarkerManager.manager != null)
        {
            guiMarker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.cat, transform);
            guiMarker.markerActive = !shouldHideEmotionMarker;
            guiMarker.anim.SetTrigger(triggerForState(state));
        }
    }

    public void setState(TrackaCatEmotionState nextState)
    {
        if (nextState != state)
        {
            state = nextState;
            if (guiMarker != null)
            {
                guiMarker.anim.SetTrigger(triggerForState(state));
            }
        }
    }

    private static string triggerForState(TrackaCatEmotionState emotionState)
    {
        switch (emotionState)
        {
            case TrackaCatEmotionState.spotting:
                return "Spotting";
            case TrackaCatEmotionState.scanning:
                return "Scanning";
            case TrackaCatEmotionState.scared:
                return "Scared";
            default:
                return "Chill";
        }
    }
}
