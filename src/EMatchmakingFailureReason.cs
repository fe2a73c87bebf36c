/// <summary>
/// Why a matchmaking search (lobby owner finding a game, or game host finding players) ended.
/// </summary>
public enum EMatchmakingFailureReason
{
    Cancelled,
    InitialisingMatchmaking
}
