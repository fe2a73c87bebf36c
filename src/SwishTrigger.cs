/*
 * Whenever a collider with a GrenadeLife component enters this trigger, the Swish achievement is
 * requested through both achievement calls.
 */
using UnityEngine;

public class SwishTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        GrenadeLife life = col.GetComponent<GrenadeLife>();

        if (life)
        {
            VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.Swish);
            SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.Swish);
        }
    }
}
