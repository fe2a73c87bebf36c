/// <summary>
/// One player as the online platform names them.
/// </summary>
public class PLO_OnlinePlayerDescriptor
{
    public PLO_OnlinePlayerDescriptor( string strDisplayName )
    {
    }
}
