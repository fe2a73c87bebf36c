/// <summary>
/// Signals that the lobby owner's search found a game session.
/// </summary>
public class PL_MPSC_Event_LobbySession_Owner_FoundAGame : PL_MPServiceChangedEvent
{
    public PL_MPSC_Event_LobbySession_Owner_FoundAGame( PLO_OnlineSessionDescriptor cGameSession ) : base( EType.LobbySession_Owner_FoundAGame )
    {
    }
}
