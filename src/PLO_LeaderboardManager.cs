using PlatformLayer;
using UnityEngine;

/// <summary>
/// The online platform's leaderboards (the game posts none). PL_OnlineManager reaches the one instance through Singleton.
/// </summary>
public class PLO_LeaderboardManager : MonoBehaviour
{
    private void Awake()
    {
        UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLO_LeaderboardManager>(this);
    }
}
