/*
 * Exposes the multiplayer service to game code as a state machine over lobby and game sessions.
 * Most public methods first move CurrentState to an in-progress state and then queue a platform
 * coroutine on m_cCommandQueue. Update pumps that queue, and the coroutine's callback moves to the
 * success or Error_ state and passes the result on to the caller's callback.
 * HandleChangeToNewState adds the side effects of particular transitions: linking game sessions,
 * re-applying the player limit and raising events. Internal_RaiseServiceChangedEvent filters
 * matchmaking events by the current state before Event_OnServiceChanged receives them. While
 * IsPerformingAFullShutdown is true these side effects and events are withheld.
 */
#define MPSERVICE_DEBUG
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlatformLayer;
using System.Diagnostics;


public partial class PLO_MultiPlayerService : MonoBehaviour
{
    public delegate void delServiceChangeEvent( PLO_MultiPlayerService cService, PL_MPServiceChangedEvent eEvent );
    /// <summary>
    /// Raised only through Internal_RaiseServiceChangedEvent, after its state filtering, and never
    /// while a full shutdown is in progress.
    /// </summary>
    public event delServiceChangeEvent Event_OnServiceChanged;

    public bool IsHandlingAnInvite()
    {
        return Platform_IsHandlingAnInvite();
    }

    /// <summary>
    /// Written by HandleChangeToNewState, apart from the initial Uninitialised set in Awake.
    /// </summary>
    public EState CurrentState { get; private set; }
    public bool CurrentStateIs( EState eCheck )
    {
        return eCheck == CurrentState;
    }

    /// <summary>
    /// Matches the Error_ members of EState one for one; a new error state must be added here too
    /// or it will read as not an error.
    /// </summary>
    public bool CurrentStateIsError()
    {
        switch ( CurrentState )
        {
            case EState.Error_Initialising:
            case EState.Error_StartingSession_Lobby:
            case EState.Error_JoiningSession_Lobby:
            case EState.Error_LobbySession_Owner_FindingGame:
            case EState.Error_StartingSession_Game:
            case EState.Error_JoiningSession_Game:
            case EState.Error_GameSession_Host_FindingPlayers:
            case EState.Error_Starting_Gameplay:
            case EState.Error_Joining_Gameplay:
            case EState.Error_LobbySession_Owner_WritingSessionData:
            case EState.Error_GameSession_Host_WritingSessionData:
            case EState.Error_LobbySession_FetchingLatestSession:
            case EState.Error_GameSession_FetchingLatestSession:
            case EState.Error_LeavingSession_Game:
            case EState.Error_LeavingSession_Lobby:
            case EState.Error_ShuttingDown:
                return true;
            default:
                return false;
        }
    }


    /// <summary>
    /// Static and readonly, so there is one instance for every caller; readonly fixes only the
    /// reference, and the list's contents can still be changed.
    /// </summary>
    public static readonly List<PLO_OnlinePlayerDescriptor> k_lstEmptyPlayerList =
        new List<PLO_OnlinePlayerDescriptor>();

    /// <summary>
    /// Set from MaximumPossiblePlayers in Start and capped through SetPlayerLimit, so it can be -1
    /// when no maximum is known.
    /// </summary>
    public int PlayerLimit { get; private set; }
    
    /// <summary>
    /// The platform value wins unless it is -1; the shown platform code returns -1, so the
    /// game-specific count is used. The result is -1 when PLManager or its GameSpecific object is
    /// missing.
    /// </summary>
    public int MaximumPossiblePlayers()
    {
        int iMaxPossible = Platform_GetMaximumPossiblePlayers();
        if ( iMaxPossible != -1 )
            return iMaxPossible;

        if ( null == PLManager.Get() || null == PLManager.Get().GameSpecific )
            return -1;
        return PLManager.Get().GameSpecific.VMultiplayer_GetMaximumPlayerCount();
    }
    /// <summary>
    /// Takes the smaller of the maximum and the request: a maximum of 4 and a request of 8 gives 4.
    /// When the maximum is -1, the result is -1 whatever is requested.
    /// </summary>
    public void SetPlayerLimit( int iRequestedPlayerLimit )
    {
        PlayerLimit = Mathf.Min( MaximumPossiblePlayers(), iRequestedPlayerLimit );
    }


    /// <summary>
    /// In a session means the platform member list is not empty; GetLobbySessionOwner and
    /// GetGameSessionHost return null otherwise.
    /// </summary>
    public bool IsInALobbySession { get { return Platform_GetSessionMembers_Lobby().Count > 0; } }
    public bool IsLobbySessionOwner { get { return Platform_IsLobbySessionOwner(); } }
    public bool IsInAGameSession { get { return Platform_GetSessionMembers_Game().Count > 0; } }
    public bool IsGameSessionHost { get { return Platform_IsGameSessionHost(); } }
    
    public PLO_OnlinePlayerDescriptor GetLobbySessionOwner()
    {
        if ( IsInALobbySession )
            return Platform_GetLobbySessionOwner();
        return null;
    }
    public PLO_OnlinePlayerDescriptor GetGameSessionHost()
    {
        if ( IsInAGameSession )
            return Platform_GetGameSessionHost();
        return null;
    }


    public bool LobbySession_IsJoinable() { return Platform_LobbySession_IsJoinable(); }
    public bool GameSession_IsJoinable() { return Platform_GameSession_IsJoinable(); }
    public EJoinability LobbySession_GetJoinability() { return Platform_LobbySession_GetJoinability(); }
    public EJoinability GameSession_GetJoinability() { return Platform_GameSession_GetJoinability(); }

    /// <summary>
    /// Changes no state; the caller's callback is handed straight to the platform coroutine,
    /// unlogged and unwrapped, and the shown platform code invokes it without a null check.
    /// </summary>
    public void LobbySession_SetJoinabilityAsync(
        EJoinability eNewJoinability,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        m_cCommandQueue.AddCommand( Platform_CO_LobbyOwner_SetSessionJoinability( eNewJoinability, fnCBOnAsyncCompleted ) );
    }
    public void GameSession_SetJoinabilityAsync(
        EJoinability eNewJoinability,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        m_cCommandQueue.AddCommand( Platform_CO_GameHost_SetSessionJoinability( eNewJoinability, fnCBOnAsyncCompleted ) );
    }


    /// <summary>
    /// Like the joinability setters, this queues the command with the caller's callback passed
    /// through unchanged.
    /// </summary>
    public void LobbySession_SetAsCurrentActivity( CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted )
    {
        m_cCommandQueue.AddCommand( Platform_CO_LobbySession_SetAsCurrentActivity( fnCBOnAsyncCompleted ) );
    }
    public void GameSession_SetAsCurrentActivity( CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted )
    {
        m_cCommandQueue.AddCommand( Platform_CO_GameSession_SetAsCurrentActivity( fnCBOnAsyncCompleted ) );
    }


    /// <summary>
    /// Initialising is entered before the command is queued so that the callback's move to
    /// Initialised_Offline raises InitialisationComplete. The iterator body does not run until the
    /// queue first advances it, so the callback fires during a later Pump, not inside this call.
    /// </summary>
    public void InitialiseAsync( int iPortNumberUsedByGameForOnlineGameplay )
    {
        HandleChangeToNewState( EState.Initialising );
        m_iGameplayPort = iPortNumberUsedByGameForOnlineGameplay;

        m_cCommandQueue.AddCommand(
            Platform_CO_OnInitialise(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( EState.Initialised_Offline );
                    else
                        HandleChangeToNewState( EState.Error_Initialising );
                }
            )
        );
    }
    
    /// <summary>
    /// Passes through ShuttingDown, during which the network-resource check is skipped, and ends in
    /// Uninitialised or Error_ShuttingDown; unlike ForceFullShutdown it queues behind any pending
    /// commands.
    /// </summary>
    public void ShutdownAsync()
    {
        HandleChangeToNewState( EState.ShuttingDown );
        m_cCommandQueue.AddCommand(
            Platform_CO_OnShutdown(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( EState.Uninitialised );
                    else
                        HandleChangeToNewState( EState.Error_ShuttingDown );
                }
            )
        );
    }

    /// <summary>
    /// While true, HandleChangeToNewState skips its side effects, events are not forwarded and the
    /// network-resource check returns early.
    /// </summary>
    public bool IsPerformingAFullShutdown { get; private set; }

    /// <summary>
    /// The flag is set before the queue is reset, so no state change made from here on raises
    /// events. Resetting the queue drops the active and pending commands, and the shutdown
    /// coroutine becomes the only queued command.
    /// </summary>
    public void ForceFullShutdown()
    {
        IsPerformingAFullShutdown = true;

        // Whatever the normal processing is right now is irrelevant now!
        IEnumerator enuAbortedCommand = m_cCommandQueue.GetActiveCommandAndResetQueue();

        // We are going to do it now.
        m_cCommandQueue.AddCommand( CO_PerformAFullShutdown() );
    }

    /// <summary>
    /// Drives the platform coroutines by hand with MoveNext, yielding each Current, so both steps
    /// run inside this single queued command and in order.
    /// </summary>
    private IEnumerator CO_PerformAFullShutdown()
    {
        // Step #1: Wait for platform to return to a state where it can shutdown
        {
            IEnumerator enuReadyToShutdown = Platform_CO_GetReadyToShutdown();
            while ( enuReadyToShutdown.MoveNext() )
                yield return enuReadyToShutdown.Current;
        }

        // Passes through Initialised_Offline between the two steps; because the flag is set, this
        // raises no events.
        HandleChangeToNewState( EState.Initialised_Offline );

        // Step #2: Call shutdown function
        {
            // The shutdown result is only logged; the state becomes Uninitialised whether it
            // succeeded or not.
            IEnumerator enuShutDown = 
                Platform_CO_OnShutdown(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                }
            );

            while ( enuShutDown.MoveNext() )
                yield return enuShutDown.Current;
        }

        // Done, now in a fully shut down state
        HandleChangeToNewState( EState.Uninitialised );
        // Cleared only after the final transition, so reaching Uninitialised raises no events
        // either.
        IsPerformingAFullShutdown = false;
    }

    public void ForceFullShutdownAndReturnToMainMenu( string strLOCsIDOfMessageToDisplay )
    {
    }

    /// <summary>
    /// Skipped during a full shutdown and in states where the service is down or going down, so a
    /// lost resource cannot start a second shutdown.
    /// </summary>
    void CheckForAndHandleLossOfRequiredNetworkResources()
    {
        if ( IsPerformingAFullShutdown )
            return;
        switch ( CurrentState )
        {
            case EState.Uninitialised:
            case EState.ShuttingDown:
            case EState.Error_ShuttingDown:
                return;
            default:
                if ( 
                    ENetworkResourceState.AtLeastOneIsUnavailable == 
                    Platform_Online_GetStateOfRequiredNetworkResources() 
                )
                    ForceFullShutdownAndReturnToMainMenu( "XBONE_IDMSG_LIVE_LOST_LIVE_REQUIRED" );
                break;
        }
    }

    /// <summary>
    /// On success the move from LobbySession_Starting to LobbySession_Owner makes
    /// HandleChangeToNewState re-apply the player limit and raise MemberListChanged, and all of
    /// this happens before the caller's callback runs.
    /// </summary>
    public void StartLobbySessionAsync(
        bool bPreventUninvitedJoining,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        HandleChangeToNewState( EState.LobbySession_Starting );
        m_cCommandQueue.AddCommand(
            Platform_CO_StartSession_Lobby(
                bPreventUninvitedJoining,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( EState.LobbySession_Owner );
                    else
                        HandleChangeToNewState( EState.Error_StartingSession_Lobby );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }

    /// <summary>
    /// Success returns to Initialised_Offline whether this client owned the lobby or was a guest.
    /// </summary>
    public void LeaveLobbySessionAsync( CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted )
    {
        HandleChangeToNewState( EState.LobbySession_Leaving );
        m_cCommandQueue.AddCommand(
            Platform_CO_LeaveSession_Lobby(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( EState.Initialised_Offline );
                    else
                        HandleChangeToNewState( EState.Error_LeavingSession_Lobby );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }
    /// <summary>
    /// Success ends in LobbySession_Guest; this transition raises no member-list event, and
    /// HaveJustJoinedLobbySession_TriggerPendingLobbySessionChangedEvents asks the platform for the
    /// pending ones.
    /// </summary>
    public void JoinLobbySessionAsync(
        PLO_OnlineSessionDescriptor cGameToJoinLobby,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        HandleChangeToNewState( EState.LobbySession_Joining );
        m_cCommandQueue.AddCommand(
            Platform_CO_JoinSession_Lobby(
                cGameToJoinLobby,
                delegate( EAsyncCBStatus eStatus, string strErrorMessageLOCsID )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessageLOCsID );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( EState.LobbySession_Guest );
                    else
                        HandleChangeToNewState( EState.Error_JoiningSession_Lobby );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessageLOCsID );
                }
            )
        );
    }

    public void HaveJustJoinedLobbySession_TriggerPendingLobbySessionChangedEvents()
    {
        Platform_JustJoinedSession_RaisePendingEvents_Lobby();
    }

    /// <summary>
    /// The result is only logged; no state changes and no callback reaches the caller.
    /// </summary>
    public void InviteFriendsToLobby()
    {
        m_cCommandQueue.AddCommand(
            Platform_InviteFriendsToGameAsync(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                }
            )
        );
    }
    /// <summary>
    /// No in-progress state is entered; a failure moves to
    /// Error_LobbySession_Owner_WritingSessionData, and success leaves the state as it was.
    /// </summary>
    public void LobbyOwner_SetLobbyCustomJSONDataAsync(
        string strCustomJSON,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        m_cCommandQueue.AddCommand(
            Platform_CO_Lobby_SetCustomJSONData(
                strCustomJSON,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( EAsyncCBStatus.Successful != eStatus )
                        HandleChangeToNewState( EState.Error_LobbySession_Owner_WritingSessionData );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }


    /// <summary>
    /// A successful start leaves the state in LobbySession_Owner_FindingAGame, and the outcome
    /// arrives later as a FoundAGame or FindGameFailed event. A failure to start is raised as
    /// FindGameFailed, so the state filter, not this callback, moves to
    /// Error_LobbySession_Owner_FindingGame.
    /// </summary>
    public void LobbyOwner_FindGame_Start( PLO_MatchmakingOptions cMatchmakingOptions )
    {
        HandleChangeToNewState( EState.LobbySession_Owner_FindingAGame );
        m_cCommandQueue.AddCommand(
            Platform_CO_LobbyOwner_FindGame_Start(
                cMatchmakingOptions,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus != EAsyncCBStatus.Successful )
                        Internal_RaiseServiceChangedEvent(
                            new PL_MPSC_Event_LobbySession_Owner_FindGameFailed(
                                EMatchmakingFailureReason.InitialisingMatchmaking
                            )
                        );
                }
            )
        );
    }

    /// <summary>
    /// The callback raises a Cancelled failure whatever status the platform returns; with the state
    /// in the Cancelling state, the filter moves back to LobbySession_Owner and forwards the event.
    /// </summary>
    public void LobbyOwner_FindGame_Cancel()
    {
        HandleChangeToNewState( EState.LobbySession_Owner_FindingAGame_Cancelling );
        m_cCommandQueue.AddCommand(
            Platform_CO_LobbyOwner_FindGame_Cancel(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    Internal_RaiseServiceChangedEvent(
                        new PL_MPSC_Event_LobbySession_Owner_FindGameFailed(
                            EMatchmakingFailureReason.Cancelled
                        )
                    );
                }
            )
        );
    }



    /// <summary>
    /// Moving from GameSession_Starting to GameSession_Host makes HandleChangeToNewState queue the
    /// linked-session update and raise the game MemberListChanged event.
    /// </summary>
    public void StartGameSessionAsync(
        bool bPreventUninvitedJoining,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        HandleChangeToNewState( EState.GameSession_Starting );
        m_cCommandQueue.AddCommand(
            Platform_CO_StartSession_Game(
                bPreventUninvitedJoining,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( EState.GameSession_Host );
                    else
                        HandleChangeToNewState( EState.Error_StartingSession_Game );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }

    /// <summary>
    /// The host flag decides the success state. Joining to Host links the session for anyone, while
    /// Joining to Client links it only when this client owns the lobby.
    /// </summary>
    public void JoinGameSessionAsync(
        PLO_OnlineSessionDescriptor cHostGameSessionDescriptor,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        HandleChangeToNewState( EState.GameSession_Joining );
        m_cCommandQueue.AddCommand(
            Platform_CO_JoinSession_Game(
                cHostGameSessionDescriptor,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                    {
                        if ( IsGameSessionHost )
                            HandleChangeToNewState( EState.GameSession_Host );
                        else
                            HandleChangeToNewState( EState.GameSession_Client );
                    }
                    else
                        HandleChangeToNewState( EState.Error_JoiningSession_Game );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }

    public void HaveJustJoinedGameSession_TriggerPendingGameSessionChangedEvents()
    {
        Platform_JustJoinedSession_RaisePendingEvents_Game();
    }

    /// <summary>
    /// The success state is chosen now from the owner flag, before the leave command runs and the
    /// platform changes any session data. Leaving to LobbySession_Owner then makes
    /// HandleChangeToNewState clear the lobby's linked game session.
    /// </summary>
    public void LeaveGameSessionAsync( CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted )
    {
        // We will (if success) go back to being at the lobby, either as its owner or as a guest
        EState eNextState_Success =
            ( Platform_IsLobbySessionOwner() ? EState.LobbySession_Owner : EState.LobbySession_Guest );

        HandleChangeToNewState( EState.GameSession_Leaving );
        m_cCommandQueue.AddCommand(
            Platform_CO_LeaveSession_Game(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus == EAsyncCBStatus.Successful )
                        HandleChangeToNewState( eNextState_Success );
                    else
                        HandleChangeToNewState( EState.Error_LeavingSession_Game );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }



    /// <summary>
    /// Mirrors LobbyOwner_FindGame_Start: a failure to start is raised as FindPlayersFailed with
    /// InitialisingMatchmaking, and the state filter moves to
    /// Error_GameSession_Host_FindingPlayers.
    /// </summary>
    public void GameLobbyHost_FindPlayers_Start( PLO_MatchmakingOptions cMatchmakingOptions )
    {
        HandleChangeToNewState( EState.GameSession_Host_FindingPlayers );
        m_cCommandQueue.AddCommand(
            Platform_CO_GameHost_FindPlayers_Start(
                cMatchmakingOptions,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( eStatus != EAsyncCBStatus.Successful )
                        Internal_RaiseServiceChangedEvent(
                            new PL_MPSC_Event_GameSession_Host_FindPlayersFailed(
                                EMatchmakingFailureReason.InitialisingMatchmaking
                            )
                        );
                }
            )
        );
    }

    /// <summary>
    /// Raises a Cancelled failure whatever the platform status, which returns the state from the
    /// Cancelling state to GameSession_Host.
    /// </summary>
    public void GameLobbyHost_FindPlayers_Cancel()
    {
        HandleChangeToNewState( EState.GameSession_Host_FindingPlayers_Cancelling );
        m_cCommandQueue.AddCommand(
            Platform_CO_GameHost_FindPlayers_Cancel(
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    Internal_RaiseServiceChangedEvent(
                        new PL_MPSC_Event_GameSession_Host_FindPlayersFailed(
                            EMatchmakingFailureReason.Cancelled
                        )
                    );
                }
            )
        );
    }

    public void GameLobbyHost_SetGameLobbyCustomJSONDataAsync(
        string strCustomJSON,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        m_cCommandQueue.AddCommand(
            Platform_CO_GameHost_SetCustomJSONData(
                strCustomJSON,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( EAsyncCBStatus.Successful != eStatus )
                        HandleChangeToNewState( EState.Error_GameSession_Host_WritingSessionData );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }

    /// <summary>
    /// Shares Error_GameSession_Host_WritingSessionData with the JSON writer, so an error state
    /// alone does not tell which write failed.
    /// </summary>
    public void GameLobbyHost_SetGameplayIsActiveAsync(
        bool bGameplayIsActive,
        CBOnPlatformCoroutineCompleted fnCBOnAsyncCompleted
    )
    {
        m_cCommandQueue.AddCommand(
            Platform_CO_GameHost_SetGameplayIsActive(
                bGameplayIsActive,
                delegate( EAsyncCBStatus eStatus, string strErrorMessage )
                {
                    DEBUG_LogPlatformCoroutineReturn( eStatus, strErrorMessage );
                    if ( EAsyncCBStatus.Successful != eStatus )
                        HandleChangeToNewState( EState.Error_GameSession_Host_WritingSessionData );

                    if ( null != fnCBOnAsyncCompleted )
                        fnCBOnAsyncCompleted( eStatus, strErrorMessage );
                }
            )
        );
    }

    /// <summary>
    /// Returns the platform's list itself, so changes made by the caller affect IsInALobbySession.
    /// </summary>
    public List<PLO_OnlinePlayerDescriptor> GetSessionMembers_LobbySession()
    {
        return Platform_GetSessionMembers_Lobby();
    }
    public List<PLO_OnlinePlayerDescriptor> GetSessionMembers_GameSession()
    {
        return Platform_GetSessionMembers_Game();
    }
    public PLO_OnlineSessionDescriptor GetSessionInvitedTo()
    {
        return Platform_GetSessionInvitedTo();
    }




    #region unity message handlers

    /// <summary>
    /// Only the instance for which the singleton helper returns true sets its state and runs
    /// platform setup; for any other instance both steps are skipped.
    /// </summary>
    private void Awake()
    {
        if ( UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate( this ) )
        {
            this.CurrentState = EState.Uninitialised;
            Platform_OnAwake();
        }
    }

    /// <summary>
    /// Runs after Awake, so the maximum is read once the scene's objects exist; a lobby start
    /// re-applies it later.
    /// </summary>
    void Start()
    {
        PlayerLimit = MaximumPossiblePlayers();
    }

    /// <summary>
    /// The network-resource check runs before the queue is pumped, so a loss is handled before any
    /// more commands advance in that frame.
    /// </summary>
    void Update()
    {
        CheckForAndHandleLossOfRequiredNetworkResources();
        Platform_OnUpdate();
        m_cCommandQueue.Pump();
    }

    #endregion


    #region helpers private

    /// <summary>
    /// The new state is stored before any side effect runs, so events raised from here and nested
    /// calls see CurrentState already updated. Platform_OnStateChanged runs last, even during a
    /// full shutdown.
    /// </summary>
    private void HandleChangeToNewState( EState eNewState )
    {
        EState eLastState = CurrentState;
        CurrentState = eNewState;

        // Side effects!
        if ( IsPerformingAFullShutdown == false )
        {
            if ( eLastState == EState.Initialising && CurrentState == EState.Initialised_Offline )
                Internal_RaiseServiceChangedEvent( new PL_MPSC_Event_InitialisationComplete() );


            // Covers both ways into a game session; only a finished start or join, not any other
            // move into Host, links the session or raises the member-list event below.
            bool bPreviouslyStartingGameSession =
                ( eLastState == EState.GameSession_Starting || eLastState == EState.GameSession_Joining );
            bool bNowIsHostingAGameSession = ( EState.GameSession_Host == CurrentState );
            bool bNowIsAGuestInAGameSession = ( EState.GameSession_Client == CurrentState );

            // The && parts bind before ||: linking happens after Starting or Joining becomes Host,
            // or after Joining becomes Client when this client owns the lobby. For example, a
            // lobby guest that joins as Client links nothing.
            if ( bPreviouslyStartingGameSession && bNowIsHostingAGameSession ||
                 ( Platform_IsLobbySessionOwner() && eLastState == EState.GameSession_Joining && bNowIsAGuestInAGameSession )
            )
            {
                // We just started or joined a game session
                m_cCommandQueue.AddCommand(
                    Platform_CO_LobbyOwner_SetLinkedGameSession(
                        delegate( EAsyncCBStatus eCommandStatus, string strErrorMessage )
                        {
                        }
                    )
                );
            }

            // Only the lobby owner coming back from GameSession_Leaving to LobbySession_Owner
            // clears the link; a guest returning to LobbySession_Guest does not.
            if ( 
                Platform_IsLobbySessionOwner() && 
                eLastState == EState.GameSession_Leaving && 
                CurrentState == EState.LobbySession_Owner
            )
            {
                // We just left a game session and we were the owner of the lobby.
                m_cCommandQueue.AddCommand(
                    Platform_CO_LobbyOwner_ClearLinkedGameSession(
                        delegate( EAsyncCBStatus eCommandStatus, string strErrorMessage )
                        {
                        }
                    )
                );
            }

            // True only for Starting to Owner, which LobbySession_Guest never takes, so the
            // re-applied limit and the member-list event follow creating a lobby, not joining one.
            bool bJustJoinedLobbySession =
                ( eLastState == EState.LobbySession_Starting &&
                    CurrentState == EState.LobbySession_Owner );
            if ( bJustJoinedLobbySession )
            {
                // We just set ourselves as the owner of a session (we just created one)
                SetPlayerLimit( PlayerLimit ); // Only valid now as a lobby session is active now so need to set it again
                Internal_RaiseServiceChangedEvent( new PL_MPSC_Event_LobbySession_MemberListChanged() );
            }
            else if ( bPreviouslyStartingGameSession && bNowIsHostingAGameSession )
            {
                // We just joined a game session as its host or created one
                Internal_RaiseServiceChangedEvent( new PL_MPSC_Event_GameSession_MemberListChanged() );
            }
        }   // end if ( IsPerformingAFullShutdown == false )

        Platform_OnStateChanged( eLastState, CurrentState );
    }

    /// <summary>
    /// Can re-enter HandleChangeToNewState, which can in turn call back here, so the state may
    /// change before the event is forwarded. Event types not listed in the switch are forwarded
    /// unchanged, and setting cEventToRaise to null drops an event.
    /// </summary>
    void Internal_RaiseServiceChangedEvent( PL_MPServiceChangedEvent cEventToRaise )
    {
        switch ( cEventToRaise.Type )
        {
            // A result that arrives after the search has been left, for example after a cancel has
            // finished, is dropped and leaves the state alone.
            case PL_MPServiceChangedEvent.EType.LobbySession_Owner_FoundAGame:
                if ( CurrentStateIs( EState.LobbySession_Owner_FindingAGame ) )
                    HandleChangeToNewState( EState.LobbySession_Owner );
                else // Ignore as no longer looking for game
                    cEventToRaise = null;
                break;

            // While FindingAGame, any failure is forwarded: Cancelled returns to Owner and other
            // reasons move to the error state. While Cancelling, only Cancelled is forwarded; an
            // InitialisingMatchmaking failure there is dropped and the state stays in Cancelling.
            case PL_MPServiceChangedEvent.EType.LobbySession_Owner_FindGameFailed:
                // Only relevant while looking for a game or cancelling the search
                bool bIgnoreMatchmakingFailure = true;
                if ( CurrentStateIs( EState.LobbySession_Owner_FindingAGame ) )
                {
                    bIgnoreMatchmakingFailure = false;
                    if ( ( cEventToRaise as PL_MPSC_Event_LobbySession_Owner_FindGameFailed ).FailureReason ==
                         EMatchmakingFailureReason.Cancelled )
                        HandleChangeToNewState( EState.LobbySession_Owner ); // we are now the owner of a session
                    else
                        HandleChangeToNewState( EState.Error_LobbySession_Owner_FindingGame );
                }
                else if ( CurrentStateIs( EState.LobbySession_Owner_FindingAGame_Cancelling ) )
                {
                    if ( ( cEventToRaise as PL_MPSC_Event_LobbySession_Owner_FindGameFailed ).FailureReason ==
                         EMatchmakingFailureReason.Cancelled )
                    {
                        bIgnoreMatchmakingFailure = false;
                        HandleChangeToNewState( EState.LobbySession_Owner ); // we are now the owner of a session
                    }
                }

                if ( bIgnoreMatchmakingFailure )
                    cEventToRaise = null; // Ignore as no longer looking for game
                break;

            // Same rule as the lobby search: only a FindingPlayers state turns a result into
            // GameSession_Host, and other states drop it.
            case PL_MPServiceChangedEvent.EType.GameSession_Host_FoundPlayers:
                if ( CurrentStateIs( EState.GameSession_Host_FindingPlayers ) )
                    HandleChangeToNewState( EState.GameSession_Host );
                else // Ignore as no longer looking for players
                    cEventToRaise = null;
                break;
            case PL_MPServiceChangedEvent.EType.GameSession_Host_FindPlayersFailed:
                // Only relevant while looking for players or cancelling the search
                bool bIgnoreFindPlayersFailure = true;
                if ( CurrentStateIs( EState.GameSession_Host_FindingPlayers ) )
                {
                    bIgnoreFindPlayersFailure = false;
                    if ( ( cEventToRaise as PL_MPSC_Event_GameSession_Host_FindPlayersFailed ).FailureReason ==
                         EMatchmakingFailureReason.Cancelled )
                        HandleChangeToNewState( EState.GameSession_Host ); // we are hosting a game session
                    else
                        HandleChangeToNewState( EState.Error_GameSession_Host_FindingPlayers );
                }
                else if ( CurrentStateIs( EState.GameSession_Host_FindingPlayers_Cancelling ) )
                {
                    if ( ( cEventToRaise as PL_MPSC_Event_GameSession_Host_FindPlayersFailed ).FailureReason ==
                         EMatchmakingFailureReason.Cancelled )
                    {
                        bIgnoreFindPlayersFailure = false;
                        HandleChangeToNewState( EState.GameSession_Host ); // we are hosting a game session
                    }
                }

                if ( bIgnoreFindPlayersFailure )
                    cEventToRaise = null; // Ignore as no longer looking for players
                break;

            // These fetch errors both change state and are still forwarded, since the switch does
            // not null them.
            case PL_MPServiceChangedEvent.EType.Error_LobbySession_FetchLatest:
                HandleChangeToNewState( EState.Error_LobbySession_FetchingLatestSession );
                break;
            case PL_MPServiceChangedEvent.EType.Error_GameSession_FetchLatest:
                HandleChangeToNewState( EState.Error_GameSession_FetchingLatestSession );
                break;
        }


        // Forwarded only when there are subscribers, the filter kept the event, and no full
        // shutdown is running.
        if ( null != Event_OnServiceChanged && null != cEventToRaise && IsPerformingAFullShutdown == false )
            Event_OnServiceChanged( this, cEventToRaise );
    }

    /// <summary>
    /// Conditional methods must return void; their calls compile only where MPSERVICE_DEBUG is
    /// defined, and the #define at the top of this file keeps them here.
    /// </summary>
    [Conditional( "MPSERVICE_DEBUG" )]
    void DEBUG_LogPlatformCoroutineReturn( EAsyncCBStatus eStatus, string strError )
    {
    }

    #endregion


    #region debug functions
    /// <summary>
    /// Passes a null callback, which the JSON writer checks before calling.
    /// </summary>
    [Conditional( "MPSERVICE_DEBUG" )]
    public void DEBUG_PassThroughFunction( string strCustomJSON )
    {
        LobbyOwner_SetLobbyCustomJSONDataAsync( strCustomJSON, null );
    }
    [Conditional( "MPSERVICE_DEBUG" )]
    public void DEBUG_SpoofOnMPServiceChangedEvent_Guest_OwnerAddedLinkedGameSession()
    {
        PL_MPSC_Event_LobbySession_Guest_OwnerAddedGameSession cEvent =
            new PL_MPSC_Event_LobbySession_Guest_OwnerAddedGameSession(
                DEBUG_Spoof_Platform_LobbySession_GetLinkedGameSessionDescriptor()
            );

        Internal_RaiseServiceChangedEvent( cEvent );
    }
    /// <summary>
    /// The event reaches subscribers unchanged, since the filter has no case for its type, and
    /// carries a loopback endpoint on the port set at initialisation.
    /// </summary>
    [Conditional( "MPSERVICE_DEBUG" )]
    public void DEBUG_SpoofOnMPServiceChangedEvent_Client_HostStartedGameplay()
    {
        PL_MPSC_Event_GameSession_HostStartedGameplay cEvent =
            new PL_MPSC_Event_GameSession_HostStartedGameplay(
                DEBUG_Spoof_Platform_GetHostEndpointDescriptor( m_iGameplayPort )
            );

        Internal_RaiseServiceChangedEvent( cEvent );
    }

    /// <summary>
    /// Started with StartCoroutine rather than the command queue, so it runs beside queued commands
    /// and ForceFullShutdown does not cancel it.
    /// </summary>
    [Conditional( "MPSERVICE_DEBUG" )]
    public void DEBUG_SpoofOnMPServiceChangedEvent_LobbySession_Owner_MatchmakingResults()
    {
        StartCoroutine( DEBUG_CO_FakeMatchmakingByChoosing0thFriendGame() );
    }

    /// <summary>
    /// Asks the game finder for friend games, waits for the fetch, and then reports the first game
    /// found as a matchmaking result. It does nothing if the finder is missing or cannot fetch now.
    /// </summary>
    IEnumerator DEBUG_CO_FakeMatchmakingByChoosing0thFriendGame()
    {
        // Search for friend games
        if ( 
            null != PLManager.Get().OnlineManager.OnlineGameFinder && 
            PLManager.Get().OnlineManager.OnlineGameFinder.CanCurrentlyGetGames() 
        )
        {
            PLManager.Get().OnlineManager.OnlineGameFinder.GetGamesAsync(
                PLO_OnlineGameFinder.EFilter.Friends,
                delegate( PLO_OnlineGameFinder cGameList, PLO_OnlineGameFinder.EUpdateReturn eUpdateReturned, string strErrorMessage )
                {
                }
            );

            // Polls once per frame until the finder leaves Fetching; the GetGamesAsync callback is
            // empty, so this status is the only result it reads.
            while ( PLO_OnlineGameFinder.EStatus.Fetching == PLManager.Get().OnlineManager.OnlineGameFinder.CurrentStatus )
                yield return null;

            // Stops without raising anything on a failed fetch or when no friend games were found.
            if ( 
                PLO_OnlineGameFinder.EStatus.Success != PLManager.Get().OnlineManager.OnlineGameFinder.CurrentStatus ||
                0 == PLManager.Get().OnlineManager.OnlineGameFinder.GetNumberOfGames()
            )
            {
                // No friend games available to choose from / err
                yield break;
            }

            // Trigger the "success" event now
            PL_MPSC_Event_LobbySession_Owner_FoundAGame cSpoofedEvent =
                new PL_MPSC_Event_LobbySession_Owner_FoundAGame( PLManager.Get().OnlineManager.OnlineGameFinder.GetGame( 0 ) );
            // Goes through the state filter, so the spoofed result changes state and reaches
            // subscribers only while LobbySession_Owner_FindingAGame.
            Internal_RaiseServiceChangedEvent( cSpoofedEvent );
        }
    }
    #endregion
}
