/// <summary>
/// One online session (a lobby or a game) as the platform identifies it.
/// </summary>
public class PLO_OnlineSessionDescriptor
{
    public PLO_OnlineSessionDescriptor( string strSessionID )
    {
    }
}
