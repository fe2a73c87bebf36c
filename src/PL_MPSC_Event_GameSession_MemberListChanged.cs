/// <summary>
/// Signals that the game session's member list changed; it carries only its type.
/// </summary>
public class PL_MPSC_Event_GameSession_MemberListChanged : PL_MPServiceChangedEvent
{
    public PL_MPSC_Event_GameSession_MemberListChanged() : base( EType.GameSession_MemberListChanged )
    {
    }
}
