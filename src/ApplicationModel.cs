/*
 * Static settings shared across the game: version, multiplayer session values, civilian counts,
 * loadout profile and audio levels. Any code can read or overwrite them without an instance, and
 * they keep their values when scenes change.
 */
using UnityEngine;

public class ApplicationModel
{
	public static string gameVersion = "1.0 RC 09";
	public static int multiplayerPort = 25025;
	public static string multiplayerGameName = "Unnamed Game";
	public static string multiplayerPlayerName = string.Empty;
	/// <summary>
	/// playerCustomData and currentLoadoutProfile stay null until some code assigns them.
	/// </summary>
	public static string playerCustomData;
	public static bool isServer;
	public static string masterServerGameTypeName = "T42GameTestAlpha";
	public static GameType gameType;
	public static int multiplayerPlayerMax = 8;
	public static int multiplayerGameLength = 20;
	public static int multiplayerKillLimit = 10;
	public static int multiplayerCivilianCount = 80;
	public static int maximumOnScreenCivilians = 80;
	public static int singlePlayerCivilianTotal = 800;
	public static MultiplayerMapDetails currentLoadoutProfile;

	// Audio
	public static float masterVolume;
	public static float musicVolume = -15f;
	public static float sfxVolume;
	public static float crowdVolume;
	public static bool isMuted = false;
}
