/// <summary>
/// Base of the events that PLO_MultiPlayerService raises through Event_OnServiceChanged. Listeners
/// switch on Type and cast to the matching PL_MPSC_Event_* class.
/// </summary>
public abstract class PL_MPServiceChangedEvent
{
    public enum EType
    {
        InitialisationComplete,
        LobbySession_MemberListChanged,
        LobbySession_Guest_OwnerAddedGameSession,
        LobbySession_Owner_FoundAGame,
        LobbySession_Owner_FindGameFailed,
        GameSession_MemberListChanged,
        GameSession_HostStartedGameplay,
        GameSession_Host_FoundPlayers,
        GameSession_Host_FindPlayersFailed,
        Error_LobbySession_FetchLatest,
        Error_GameSession_FetchLatest
    }

    public EType Type { get; private set; }

    protected PL_MPServiceChangedEvent( EType eType )
    {
        Type = eType;
    }
}
