/// <summary>
/// Signals that the lobby session's member list changed; it carries only its type.
/// </summary>
public class PL_MPSC_Event_LobbySession_MemberListChanged : PL_MPServiceChangedEvent
{
    public PL_MPSC_Event_LobbySession_MemberListChanged() : base( EType.LobbySession_MemberListChanged )
    {
    }
}
