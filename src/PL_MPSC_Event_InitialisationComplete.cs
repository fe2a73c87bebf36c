/// <summary>
/// Signals that the multiplayer service finished initialising; it carries only its type.
/// </summary>
public class PL_MPSC_Event_InitialisationComplete : PL_MPServiceChangedEvent
{
    public PL_MPSC_Event_InitialisationComplete() : base( EType.InitialisationComplete )
    {
    }
}
