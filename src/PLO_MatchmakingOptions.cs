/// <summary>
/// Options handed to the platform when a lobby owner looks for a game or a host looks for players.
/// </summary>
public class PLO_MatchmakingOptions
{
}
