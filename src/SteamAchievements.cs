using Steamworks;

/// <summary>
/// Awards the game's achievements on Steam, under the achievement's enum name. Without Steam
/// nothing is awarded.
/// </summary>
public static class SteamAchievements
{
	public static void rewardAchievement(VELVELOR_GameSpecific.EAchievements achievement)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
		SteamUserStats.SetAchievement(achievement.ToString());
		SteamUserStats.StoreStats();
	}
}
