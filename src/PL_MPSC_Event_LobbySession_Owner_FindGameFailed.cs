/// <summary>
/// Reports that the lobby owner's search for a game failed, and keeps the matchmaking failure
/// reason for listeners to read.
/// </summary>
public class PL_MPSC_Event_LobbySession_Owner_FindGameFailed : PL_MPServiceChangedEvent
{
    public EMatchmakingFailureReason FailureReason { get; private set; }

    public PL_MPSC_Event_LobbySession_Owner_FindGameFailed( EMatchmakingFailureReason eFailureReason ) : base( EType.LobbySession_Owner_FindGameFailed )
    {
        FailureReason = eFailureReason;
    }
}
