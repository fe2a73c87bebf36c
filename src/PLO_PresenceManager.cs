using PlatformLayer;
using UnityEngine;

/// <summary>
/// Rich presence of the active user on the online platform (nothing to set on Steam). PL_OnlineManager reaches the one instance through Singleton.
/// </summary>
public class PLO_PresenceManager : MonoBehaviour
{
    private void Awake()
    {
        UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLO_PresenceManager>(this);
    }
}
