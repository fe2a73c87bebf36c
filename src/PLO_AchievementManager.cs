using PlatformLayer;
using UnityEngine;

/// <summary>
/// The online platform's achievement service; on Steam, SteamAchievements awards them. PL_OnlineManager reaches the one instance through Singleton.
/// </summary>
public class PLO_AchievementManager : MonoBehaviour
{
    private void Awake()
    {
        UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLO_AchievementManager>(this);
    }
}
