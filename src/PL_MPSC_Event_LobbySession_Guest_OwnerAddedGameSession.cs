/// <summary>
/// Signals to a lobby guest that the lobby owner added a game session.
/// </summary>
public class PL_MPSC_Event_LobbySession_Guest_OwnerAddedGameSession : PL_MPServiceChangedEvent
{
    public PL_MPSC_Event_LobbySession_Guest_OwnerAddedGameSession( PLO_OnlineSessionDescriptor cGameSession ) : base( EType.LobbySession_Guest_OwnerAddedGameSession )
    {
    }
}
