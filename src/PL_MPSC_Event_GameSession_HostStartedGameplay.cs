/// <summary>
/// Tells listeners of the service-changed event that the host began gameplay.
/// </summary>
public class PL_MPSC_Event_GameSession_HostStartedGameplay : PL_MPServiceChangedEvent
{
    public PL_MPSC_Event_GameSession_HostStartedGameplay( PlatformLayer.SPLO_EndPointDescriptor sHostEndPoint ) : base( EType.GameSession_HostStartedGameplay )
    {
    }
}
