/// <summary>
/// Reports that the host's search for players failed, and keeps the matchmaking failure reason for
/// listeners to read.
/// </summary>
public class PL_MPSC_Event_GameSession_Host_FindPlayersFailed : PL_MPServiceChangedEvent
{
    public EMatchmakingFailureReason FailureReason { get; private set; }

    public PL_MPSC_Event_GameSession_Host_FindPlayersFailed( EMatchmakingFailureReason eFailureReason ) : base( EType.GameSession_Host_FindPlayersFailed )
    {
        FailureReason = eFailureReason;
    }
}
