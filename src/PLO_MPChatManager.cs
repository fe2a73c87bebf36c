using PlatformLayer;
using UnityEngine;

/// <summary>
/// Text and voice chat between session members (not used on Steam). PL_OnlineManager reaches the one instance through Singleton.
/// </summary>
public class PLO_MPChatManager : MonoBehaviour
{
    private void Awake()
    {
        UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLO_MPChatManager>(this);
    }
}
