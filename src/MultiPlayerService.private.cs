/*
 * Supplies the platform half of the multiplayer service: the Platform_ members that the public
 * half calls to start, join and leave lobby and game sessions, run matchmaking, write session data
 * and read session members. Most coroutine members do their work at once: they invoke the
 * completion callback with a fixed status and message and then end without yielding, so the public
 * code that queued them gets the result on the command's first step. The owner and host flags set
 * here are the only state these members change, and they back IsLobbySessionOwner,
 * IsGameSessionHost and the linked-session rules in HandleChangeToNewState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlatformLayer;


public partial class PLO_MultiPlayerService : MonoBehaviour
{
    /// <summary>
    /// Completion callback shared by the platform coroutines; the shown coroutines pass a message
    /// with every status, including success, so strErrorMessage is not empty just because something
    /// failed.
    /// </summary>
    public delegate void CBOnPlatformCoroutineCompleted( EAsyncCBStatus eStatus, string strErrorMessage );
    /// <summary>
    /// NotSet is 0, so a default value cannot be mistaken for a reported result; the public
    /// callbacks test only for Successful and treat every other value as a failure.
    /// </summary>
    public enum EAsyncCBStatus
    {
        NotSet = 0,
        Successful,
        TimeOut,
        Error_SessionNotOnServer,
        Error_SessionFull,
        Error_SessionClosed,
        Error_Fatal
    }

    public enum EJoinability
    {
        Joinable,
        Unjoinable,
        UnjoinableBecauseFull,
    }

    /// <summary>
    /// Result of the network-resource poll made from Update; AtLeastOneIsUnavailable makes
    /// CheckForAndHandleLossOfRequiredNetworkResources request a shutdown and return to the main
    /// menu.
    /// </summary>
    enum ENetworkResourceState
    {
        OK,
        AtLeastOneIsUnavailable,
    }

    /// <summary>
    /// States of the service, changed through HandleChangeToNewState (Awake sets the first one). An
    /// in-progress state such as LobbySession_Starting is entered before its command is queued and
    /// is left when that command's callback fires; the Error_ members are the ones
    /// CurrentStateIsError reports.
    /// </summary>
    public enum EState
    {
        Uninitialised,
        Initialising,
        Initialised_Offline,
        LobbySession_Starting,
        LobbySession_Owner,
        LobbySession_Joining,
        LobbySession_Guest,
        LobbySession_Owner_FindingAGame,
        LobbySession_Owner_FindingAGame_Cancelling,
        LobbySession_Owner_FoundAGame,
        GameSession_Starting,
        GameSession_Host,
        GameSession_Joining,
        GameSession_Client,
        GameSession_Host_FindingPlayers,
        GameSession_Host_FindingPlayers_Cancelling,
        GameSession_Leaving,
        LobbySession_Leaving,
        ShuttingDown,
        Error_Initialising,
        Error_StartingSession_Lobby,
        Error_JoiningSession_Lobby,
        Error_LobbySession_Owner_FindingGame,
        Error_StartingSession_Game,
        Error_JoiningSession_Game,
        Error_GameSession_Host_FindingPlayers,
        Error_Starting_Gameplay,
        Error_Joining_Gameplay,
        Error_LobbySession_Owner_WritingSessionData,
        Error_GameSession_Host_WritingSessionData,
        Error_LobbySession_FetchingLatestSession,
        Error_GameSession_FetchingLatestSession,
        Error_LeavingSession_Game,
        Error_LeavingSession_Lobby,
        Error_ShuttingDown,
    }



    #region fields

    /// <summary>
    /// Holds the platform coroutines queued by the public methods; Update pumps it every frame and
    /// ForceFullShutdown resets it.
    /// </summary>
    PL_CommandQueue m_cCommandQueue;

    /// <summary>
    /// Default gameplay port, replaced by InitialiseAsync and used to build the spoofed host
    /// endpoint.
    /// </summary>
    int m_iGameplayPort;
    /// <summary>
    /// Set by starting a lobby and cleared by leaving it, initialising or shutting down;
    /// Platform_IsLobbySessionOwner reads it.
    /// </summary>
    bool m_IsLobbySessionOwner;
    bool m_IsGameSessionHost;
    /// <summary>
    /// The public IsInALobbySession and IsInAGameSession are derived from these lists: an empty
    /// list means no session of that kind.
    /// </summary>
    List<PLO_OnlinePlayerDescriptor> m_lstSessionMembers_Lobby = new List<PLO_OnlinePlayerDescriptor>();
    List<PLO_OnlinePlayerDescriptor> m_lstSessionMembers_Game = new List<PLO_OnlinePlayerDescriptor>();
    #endregion


    #region constructor

    /// <summary>
    /// Runs when the component is constructed, before Awake, so the queue already exists when the
    /// public methods first use it.
    /// </summary>
    public PLO_MultiPlayerService()
    {
        m_cCommandQueue = new PL_CommandQueue( 3 );

        m_iGameplayPort = 7777;
    }
    #endregion
    #region helpers platform

    public bool Platform_IsHandlingAnInvite()
    {
        return false;
    }
    
    void Platform_OnAwake()
    {

    }

    void Platform_OnUpdate()
    {

    }

    /// <summary>
    /// Always reports OK, so the periodic check in Update never triggers a shutdown.
    /// </summary>
    ENetworkResourceState Platform_Online_GetStateOfRequiredNetworkResources()
    {
        return ENetworkResourceState.OK;
    }

    public bool Platform_LobbySession_IsJoinable() { return true; }
    public bool Platform_GameSession_IsJoinable() { return true; }
    public EJoinability Platform_LobbySession_GetJoinability() { return EJoinability.Unjoinable; }
    public EJoinability Platform_GameSession_GetJoinability() { return EJoinability.Unjoinable; }

    /// <summary>
    /// The callback is invoked without a null check, so callers must pass a non-null delegate; it
    /// reports Successful with the method name taken through reflection.
    /// </summary>
    IEnumerator Platform_CO_LobbyOwner_SetSessionJoinability(
        EJoinability eNewJoinability,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted(
            EAsyncCBStatus.Successful,
            "dummy implementation of " + System.Reflection.MethodBase.GetCurrentMethod().Name + " always succeeds"
        );
        yield break;
    }

    IEnumerator Platform_CO_GameHost_SetSessionJoinability(
        EJoinability eNewJoinability,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted(
            EAsyncCBStatus.Successful,
            "dummy implementation of " + System.Reflection.MethodBase.GetCurrentMethod().Name + " always succeeds"
        );
        yield break;
    }

    IEnumerator Platform_CO_LobbySession_SetAsCurrentActivity( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted(
            EAsyncCBStatus.Successful,
            "dummy implementation of " + System.Reflection.MethodBase.GetCurrentMethod().Name + " always succeeds"
        );
        yield break;
    }

    IEnumerator Platform_CO_GameSession_SetAsCurrentActivity( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted(
            EAsyncCBStatus.Successful,
            "dummy implementation of " + System.Reflection.MethodBase.GetCurrentMethod().Name + " always succeeds"
        );
        yield break;
    }

    bool Platform_IsLobbySessionOwner()
    {
        return m_IsLobbySessionOwner;
    }

    bool Platform_IsGameSessionHost()
    {
        return m_IsGameSessionHost;
    }

    PLO_OnlinePlayerDescriptor Platform_GetLobbySessionOwner() { return null; }
    PLO_OnlinePlayerDescriptor Platform_GetGameSessionHost() { return null; }
    /// <summary>
    /// -1 means the platform imposes no limit; MaximumPossiblePlayers then asks the game-specific
    /// code instead.
    /// </summary>
    int Platform_GetMaximumPossiblePlayers() { return -1; }

    /// <summary>
    /// The callback runs before the flags are cleared, so any state change it triggers still sees
    /// the previous owner and host values.
    /// </summary>
    IEnumerator Platform_CO_OnInitialise( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretended to init MP service" );
        m_IsLobbySessionOwner = m_IsGameSessionHost = false;
        yield break;
    }

    IEnumerator Platform_CO_OnShutdown( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretended to shutdown MP service" );
        m_IsLobbySessionOwner = m_IsGameSessionHost = false;
        yield break;
    }

    /// <summary>
    /// Ends at once, so the full shutdown goes straight on to its shutdown step.
    /// </summary>
    IEnumerator Platform_CO_GetReadyToShutdown() { yield break; }

    IEnumerator Platform_InviteFriendsToGameAsync( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        yield break;
    }

    /// <summary>
    /// m_IsLobbySessionOwner is set only after the callback returns, so the transition to
    /// LobbySession_Owner made inside the callback sees the old value.
    /// </summary>
    IEnumerator Platform_CO_StartSession_Lobby(
        bool bPreventUninvitedJoining,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretended to start lobby" );
        m_IsLobbySessionOwner = true;
        yield break;
    }

    IEnumerator Platform_CO_JoinSession_Lobby(
        PLO_OnlineSessionDescriptor cLobbySessionToJoin,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to join lobby" );
        yield break;
    }

    IEnumerator Platform_CO_Lobby_SetCustomJSONData(
        string strCustomJSON,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to set LOBBY session custom JSON" );
        yield break;
    }

    IEnumerator Platform_CO_LobbyOwner_FindGame_Start(
        PLO_MatchmakingOptions cMatchmakingOptions,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to do matchmaking" );
        yield break;
    }

    IEnumerator Platform_CO_LobbyOwner_FindGame_Cancel( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to do matchmaking" );
        yield break;
    }

    IEnumerator Platform_CO_LobbyOwner_SetLinkedGameSession(
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to set linked game session" );
        yield break;
    }

    IEnumerator Platform_CO_LobbyOwner_ClearLinkedGameSession(
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to clear linked game session " );
        yield break;
    }

    /// <summary>
    /// The owner flag is cleared after the callback, so a state change made inside the callback
    /// still sees this client as owner.
    /// </summary>
    IEnumerator Platform_CO_LeaveSession_Lobby( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to leave lobby session" );
        m_IsLobbySessionOwner = false;
        yield break;
    }

    /// <summary>
    /// Sets the host flag after the callback, the same order as the lobby version.
    /// </summary>
    IEnumerator Platform_CO_StartSession_Game(
        bool bPreventUninvitedJoining,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretended to start game" );
        m_IsGameSessionHost = true;
        yield break;
    }

    /// <summary>
    /// Does not set the host flag, so JoinGameSessionAsync's callback chooses GameSession_Client
    /// unless this client was already flagged as host.
    /// </summary>
    IEnumerator Platform_CO_JoinSession_Game(
        PLO_OnlineSessionDescriptor cGameSessionToJoin,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to join game" );
        yield break;
    }

    IEnumerator Platform_CO_LeaveSession_Game( CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to leave game session" );
        m_IsGameSessionHost = false;
        yield break;
    }

    /// <summary>
    /// Reports Error_Fatal, so GameLobbyHost_FindPlayers_Start raises FindPlayersFailed with
    /// InitialisingMatchmaking, and the state filter moves GameSession_Host_FindingPlayers to
    /// Error_GameSession_Host_FindingPlayers.
    /// </summary>
    IEnumerator Platform_CO_GameHost_FindPlayers_Start(
        PLO_MatchmakingOptions cMatchmakingOptions,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted(
            EAsyncCBStatus.Error_Fatal, "placeholder - pretending to fail to start finding players" );
        yield break;
    }

    /// <summary>
    /// Reports Error_Fatal, but the public cancel callback ignores the status and raises a
    /// Cancelled failure, which returns the state to GameSession_Host.
    /// </summary>
    IEnumerator Platform_CO_GameHost_FindPlayers_Cancel(
    CBOnPlatformCoroutineCompleted fnCBOnCompleted )
    {
        fnCBOnCompleted(
            EAsyncCBStatus.Error_Fatal, "placeholder - pretending to fail to start finding players" );
        yield break;
    }

    IEnumerator Platform_CO_GameHost_SetCustomJSONData(
        string strCustomJSON_Value,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to set GAME session custom JSON" );
        yield break;
    }

    IEnumerator Platform_CO_GameHost_SetGameplayIsActive(
        bool bGameplayIsActive,
        CBOnPlatformCoroutineCompleted fnCBOnCompleted
    )
    {
        fnCBOnCompleted( EAsyncCBStatus.Successful, "placeholder - pretending to set gameplay as active" );
        yield break;
    }

    /// <summary>
    /// Called at the end of every transition, including those made during a full shutdown when the
    /// other side effects are skipped.
    /// </summary>
    void Platform_OnStateChanged( EState eLastState, EState eCurrentState )
    {

    }

    PLO_OnlineSessionDescriptor Platform_GetSessionInvitedTo()
    {
        return null;
    }
    void Platform_JustJoinedSession_RaisePendingEvents_Lobby()
    {
    }
    void Platform_JustJoinedSession_RaisePendingEvents_Game()
    {
    }

    /// <summary>
    /// Returns the field itself, not a copy, so callers share this list with the session checks.
    /// </summary>
    List<PLO_OnlinePlayerDescriptor> Platform_GetSessionMembers_Lobby()
    {
        return m_lstSessionMembers_Lobby;
    }
    List<PLO_OnlinePlayerDescriptor> Platform_GetSessionMembers_Game()
    {
        return m_lstSessionMembers_Game;
    }

#endregion

    #region debug functions
    PLO_OnlineSessionDescriptor DEBUG_Spoof_Platform_LobbySession_GetLinkedGameSessionDescriptor()
    {
        return new PLO_OnlineSessionDescriptor( "dummy" );
    }
    /// <summary>
    /// Builds a loopback endpoint on the given port, so the spoofed "host started gameplay" event
    /// points the client at its own machine.
    /// </summary>
    SPLO_EndPointDescriptor DEBUG_Spoof_Platform_GetHostEndpointDescriptor( int iGameplayPort )
    {    
        return SPLO_EndPointDescriptor.CreateLoopbackDescriptor( iGameplayPort );
    }
    #endregion
}
