using UnityEngine;

/// <summary>
/// Marks an object of a freshly loaded scene that starts inactive and is switched on by
/// ScenePostLoadInitManager, a few per frame, so a heavy scene does not activate all at once.
/// </summary>
public class DelayedEnabler : MonoBehaviour
{
}
