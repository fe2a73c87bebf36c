/// <summary>
/// One player as the online platform names them.
/// </summary>
public class PLO_OnlinePlayerDescriptor
{
    public string DisplayName { get; private set; }

    public PLO_OnlinePlayerDescriptor( string strDisplayName )
    {
        DisplayName = strDisplayName;
    }
}
