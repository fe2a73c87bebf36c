using UnityEngine;

/// <summary>
/// Marks a world object that has an on-screen marker; guiMarker is the marker that
/// OnScreenMarkerManager made for it, destroyed when the marker is removed.
/// </summary>
public class GenericMarker : MonoBehaviour
{
    [HideInInspector]
    public GuiMarker guiMarker;
}
