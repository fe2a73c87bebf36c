using System;
using System.Collections;
using System.Net;
using PlatformLayer;
using UnityEngine;

/// <summary>
/// Public methods forward to Platform_ methods, and the Steam implementations of those follow in
/// this class.
/// </summary>
public class PL_OnlineManager : MonoBehaviour
{
    #region Public Globals
    /// <summary>
    /// Compared against Time.unscaledTime, so pausing or changing Time.timeScale does not stretch
    /// the timeout.
    /// </summary>
    private const float k_fDefaultAsyncOpTimeout = 30.0f;  //s
    #endregion

    #region Private Instance Data
    // Public Delegates
    public delegate void OnPotentiallyDestructiveOnlinePlatformChange(PL_OnlineManager cOnlineMan, EConnectionState eNewState, OnlineRequirementDescriptor cOutClientCodeOnlineRequirement);
    /// <summary>
    /// Every listener receives the same descriptor instance, so whichever listener writes last sets
    /// the requirement and callback.
    /// </summary>
    public event OnPotentiallyDestructiveOnlinePlatformChange Event_OnPotentiallyDestructiveOnlinePlatformChange;

    public delegate void delOnConnectionStateChanged(PL_OnlineManager cOnlineMan, EConnectionState eLast, EConnectionState eNew);
    public event delOnConnectionStateChanged Event_OnConnectionChanged;

    public delegate void OnOnlineFeatureCheckCompletedCallback(PL_OnlineManager cOnMan, ECBOnlineCheckResult eOnlineCheckResult);
    public delegate void OnOnlinePlatformErrorWasHandled(PL_OnlineManager cOnlineMan, OnlineRequirementDescriptor cErrorThatWasHandled);

    public enum ECBOnlineCheckResult
    {
        Ok,
        HandledError
    }

    public enum EConnectionState
    {
        Uninitialised,
        Unknown,
        Offline,
        Online
    }

    public enum EEndPointStatus
    {
        NotRequested,
        Creating,
        Valid,
        Error_Request_InvalidDescriptor,
        Error_Create_CheckLogOutput
    }

    public enum EOnlinePlatformUseRequirement
    {
        None,                   // No dependency
        PassiveServices,        // Can start without being online, but should have been be online at some stage (Achievement unlocking, social friendlist). Just because we're offline, shouldn't prevent us from continuing
        ActivelyOnline          // Must have a current, valid online connection
    }

    /// <summary>
    /// Starts as Unknown rather than Uninitialised. The first UpdateConnectionState outside loading
    /// therefore sees a change to Online and raises Event_OnConnectionChanged once.
    /// </summary>
    private EConnectionState m_eConnectionState = EConnectionState.Unknown;
    
    #region Current State Data
    /// <summary>
    /// Invalid means no endpoint request is pending. Platform_RequestNetworkEndPoint sets it and
    /// Platform_NetworkEndPoint_GetCurrent resets it.
    /// </summary>
    private PlatformLayer.SPLO_EndPointDescriptor m_sRequestedEndPointDescription = PlatformLayer.SPLO_EndPointDescriptor.Invalid;
    private System.Net.EndPoint m_cCurrentEndPoint;

    /// <summary>
    /// Mutable result that listeners fill in. Reset restores None with no callback.
    /// </summary>
    public class OnlineRequirementDescriptor
    {
        public EOnlinePlatformUseRequirement eCurrentOnlinePlatformUseRequirement;
        public OnOnlinePlatformErrorWasHandled fnCBOnRequirementErrorHasBeenHandled;

        public OnlineRequirementDescriptor()
        {
            Reset();
        }

        public void Reset()
        {
            eCurrentOnlinePlatformUseRequirement = EOnlinePlatformUseRequirement.None;
            fnCBOnRequirementErrorHasBeenHandled = null;
        }
    }
    #endregion
    #endregion

    #region Public Manager Accessors
    public PLO_PresenceManager PresenceManager
    {
        get
        {
            return Singleton<PLO_PresenceManager>.Instance;
        }
    }

    public PLO_AchievementManager AchievementManager
    {
        get
        {
            return Singleton<PLO_AchievementManager>.Instance;
        }
    }

    public PLO_LeaderboardManager LeaderboardManager
    {
        get
        {
            return Singleton<PLO_LeaderboardManager>.Instance;
        }
    }

    public PLO_MultiPlayerService MultiplayerService
    {
        get
        {
	        return Singleton<PLO_MultiPlayerService>.Instance;
        }
    }

    public PLO_MPChatManager MPChatManager
    {
        get
        {
	        return Singleton<PLO_MPChatManager>.Instance;
        }
    }

    public PLO_OnlineGameFinder OnlineGameFinder
    {
        get
        {
	        return Singleton<PLO_OnlineGameFinder>.Instance;
        }
    }
    #endregion
    
    #region Utility functions
    /// Checks whether the timeout before we should risk throwing an error regarding a async platform call should be used.
    public static bool OperationHasExceededDefaultTimeout(float fOperationStartTime_Unscaled)
    {
        // Strictly greater: starting at 10.0 and reading 40.0 gives 30.0, which is false, while
        // 40.5 gives 30.5, which is true.
        return (Time.unscaledTime - fOperationStartTime_Unscaled) > k_fDefaultAsyncOpTimeout;
    }
    #endregion

    #region UI Accessors - Local Player

    /// Returns a human-readable name for the PLManager's current local user, most likely their platform username used to log in (ex. SteamName)
    public PLO_OnlinePlayerDescriptor GetActiveUserOnlinePlayerDescriptor()
    {
        return Platform_GetActiveUserOnlinePlayerDescriptor();
    }

    /// Pass in an online player, and determine whether or not that online player represents the PLManager's current local user.
    public bool OnlinePlayerIsActiveUser(PLO_OnlinePlayerDescriptor cOnlinePlayer)
    {
        return Platform_OnlinePlayerIsActiveUser(cOnlinePlayer);
    }

    #endregion

    #region UI Accessors - Other Player
    public void OnlinePlayerShowPlayerInfoSystemUI(PLO_OnlinePlayerDescriptor cOnlinePlayer)
    {
        Platform_OnlinePlayerShowPlayerInfoSystemUI(cOnlinePlayer);
    }
    #endregion

    #region Online Platform Error Handling
    /// Returns true if the current connection state is such that we are handling
    ///  online platform errors right now. This includes making sure the user is OK to use online features.
    ///  You can use this to prevent starting pauses, logging in or visiting the menus
    ///  when those operations would otherwise be unsafe.
    /// You will still get notification of connection state changes via the PL_OnlineManager.Event_OnConnectionChanged delegate
    public bool IsHandlingOnlinePlatformError()
    {
        return Platform_IsHandlingOnlinePlatformError();
    }

    /// Should only be called in IdentityManager context; internally resets the platform handing so that any pending error calls are internally completed
    ///  regardless of whether the online error still exists.
    /// This allows us to force complete any pending errors on the game's code from being handled later, so the game can continue,
    ///  which prevents errors from accumulating up stack, causing stack overflows while still waiting on the error UI to resolve as 
    ///  being not showstopper errors for that use case. (such as 'Connection Unstable', error which is nice for making clear
    ///  to the player why, for example, they aren't able to see a new notification for something, but game logic relies on the server
    ///  for important things such as security and other online players).
    public void CALL_ONLY_FROM_IDENTITYMANAGER_IgnoreCurrentOnlineErrorsAndResetErrorHandlingState()
    {
        Platform_IgnoreCurrentOnlineErrorsAndResetErrorHandlingState();
    }

    /// Called when we've sent the call to the platform to determine the OnlineRequirementDescriptor. It is possible that this request triggers UI within the game client,
    ///  in which case the value will not be available until that UI is resolved.
    OnlineRequirementDescriptor Internal_GetCurrentOnlineUseRequirementAndCorrespondingErrorCallback(EConnectionState eNewState)
    {
        // A fresh descriptor for each call keeps different state changes from sharing one. With no
        // listeners the caller gets None and a null callback.
        OnlineRequirementDescriptor cOnlineManErrorParam = new OnlineRequirementDescriptor();

        if (Event_OnPotentiallyDestructiveOnlinePlatformChange != null)
        {
            Event_OnPotentiallyDestructiveOnlinePlatformChange(this, eNewState, cOnlineManErrorParam);
        }

        return cOnlineManErrorParam;
    }

    /// Platform layer internal callback when we know an online error has been handled through all platform-related UI and we can continue.
    void Internal_ErrorWasHandled(OnlineRequirementDescriptor cErrorParamWithPossibleCallback)
    {
        // The callback is optional; when it is null there is no one to notify.
        if (cErrorParamWithPossibleCallback.fnCBOnRequirementErrorHasBeenHandled != null)
        {
            cErrorParamWithPossibleCallback.fnCBOnRequirementErrorHasBeenHandled(this, cErrorParamWithPossibleCallback);
        }
    }
    #endregion

    #region Connection State Public Accessors
    /// GameBootInstanceGuid
    public System.Guid GameBootInstanceGuid { get; private set; }

    /// GetConnectionState
    public EConnectionState GetConnectionState()
    {
        return m_eConnectionState;
    }

    /// ConnectionStateIs
    public bool ConnectionStateIs(EConnectionState eToTest)
    {
        // Asks the platform directly instead of using m_eConnectionState, so it can disagree with
        // GetConnectionState until the next UpdateConnectionState.
        return (eToTest == Platform_GetConnectionState());
    }

    private void UpdateConnectionState()
    {
        // Listeners hear only about actual changes and receive both the old and the new state.
        EConnectionState eStateBefore = m_eConnectionState;
        m_eConnectionState = Platform_GetConnectionState();

        // If the state has changed...
        if (eStateBefore != m_eConnectionState)
        {
            // ...and if we have listener(s)...
            if (Event_OnConnectionChanged != null)
            {
                // ...tell them about it.
                Event_OnConnectionChanged(this, eStateBefore, m_eConnectionState);
            }
        }
    }
    #endregion

    #region Online Platform Validation
    public bool ActiveUserIsSignedInToOnlinePlatform()
    {
        return Platform_UserIsSignedInToOnlinePlatform(PLManager.Get().ActiveUser);
    }

    public void ValidateAndHandleErrors_UserIsAbleToUseOnlineFeatures(PlatformLayer.SPL_UserID sidUserToCheck, OnOnlineFeatureCheckCompletedCallback fnCBOnValidationCompleted)
    {
        StartCoroutine(CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineFeatures(sidUserToCheck, fnCBOnValidationCompleted));
    }

    IEnumerator CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineFeatures(PlatformLayer.SPL_UserID sidUserToCheck, OnOnlineFeatureCheckCompletedCallback fnCBOnValidationCompleted)
    {
        // Starts as HandledError. Only the success action sets Ok, so a platform check that
        // finishes without calling it reports HandledError.
        ECBOnlineCheckResult eCheckResult = ECBOnlineCheckResult.HandledError;

        var cPlatformSpecificEnumerator = Platform_CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineFeatures(sidUserToCheck, () => { eCheckResult = ECBOnlineCheckResult.Ok; });
        // Stepping the inner enumerator by hand passes each yielded value to Unity, and the result
        // callback runs only after it ends. On Steam the inner enumerator finishes on its first
        // MoveNext, so the callback fires in the same frame as StartCoroutine.
        while (cPlatformSpecificEnumerator.MoveNext())
        {
            yield return cPlatformSpecificEnumerator.Current;
        }

        // fnCBOnValidationCompleted must not be null.
        fnCBOnValidationCompleted(this, eCheckResult);
        yield break;
    }

    public void ValidateAndHandleErrors_UserIsAbleToUseOnlineMultiplayer(PlatformLayer.SPL_UserID sidUserToCheck, OnOnlineFeatureCheckCompletedCallback fnCBOnValidationCompleted)
    {
        StartCoroutine(CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineMultiplayer(sidUserToCheck, fnCBOnValidationCompleted));
    }

    IEnumerator CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineMultiplayer(PlatformLayer.SPL_UserID sidUserToCheck, OnOnlineFeatureCheckCompletedCallback fnCBOnValidationCompleted)
    {
        // Same pattern as the online-features check: the result is Ok only if the success action
        // ran.
        ECBOnlineCheckResult eCheckResult = ECBOnlineCheckResult.HandledError;

        var cPlatformSpecificEnumerator = Platform_CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineMultiplayer(sidUserToCheck, () => { eCheckResult = ECBOnlineCheckResult.Ok; });
        while (cPlatformSpecificEnumerator.MoveNext())
        {
            yield return cPlatformSpecificEnumerator.Current;
        }

        fnCBOnValidationCompleted(this, eCheckResult);
        yield break;
    }

    #endregion

    #region Network EndPoint Creation
    /// Create a network endpoint asynchronously based on the provided IP address data
    public EEndPointStatus NetworkEndPoint_CreateAsync(PlatformLayer.SPLO_EndPointDescriptor sEndPointDescription)
    {
        // An invalid descriptor is rejected before any stored request state is touched, so a
        // pending request is kept.
        if (sEndPointDescription.IsValid())
        {
            return Platform_RequestNetworkEndPoint(sEndPointDescription);
        }

        return EEndPointStatus.Error_Request_InvalidDescriptor;
    }

    public EEndPointStatus NetworkEndPoint_CheckStatus()
    {
        return Platform_NetworkEndPoint_CheckStatus();
    }

    public System.Net.EndPoint NetworkEndPoint_GetCurrent()
    {
        return Platform_NetworkEndPoint_GetCurrent();
    }
    #endregion

    #region Unity Monobehaviour Functions
    private void Awake()
    {
        if(UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PL_OnlineManager>(this))
        {
	        // Created only on the surviving singleton, once per game boot. Destroyed duplicates
	        // keep Guid.Empty.
	        GameBootInstanceGuid = System.Guid.NewGuid();
	        
	        Platform_OnAwake();
        }
    }

    // Use this for initialization
    void Start()
    {
        Platform_OnStart();
    }

    void Update()
    {
        // Don't interrupt a loading situation
        if (PLManager.Get().IsLoading() == false)
        {
            // Tidy up
            UpdateConnectionState();
        }

        // Do platform-specific stuff
        Platform_OnUpdate();
    }

    private void OnDestroy()
    {
        // Stops pending validation coroutines, and their completion callbacks are then never
        // called.
        StopAllCoroutines();
    }
    #endregion

    #region Platform-Specific Implementation: All Platforms
    #region Platform-Specific: Platform Accessors
    public PLO_OnlinePlayerDescriptor Platform_GetActiveUserOnlinePlayerDescriptor()
    {
        return new PLO_OnlinePlayerDescriptor(PLManager.Get().IdentityManager.UserManager.GetUserDisplayName(PLManager.Get().ActiveUser));
    }

    public bool Platform_OnlinePlayerIsActiveUser(PLO_OnlinePlayerDescriptor cOnlinePlayer)
    {
        return false;
    }

    public void Platform_OnlinePlayerShowPlayerInfoSystemUI(PLO_OnlinePlayerDescriptor cOnlinePlayer)
    {
        // NO-OP Default
    }
    #endregion

    #region Platform-Specific: Online Platform Error Handling
    public bool Platform_IsHandlingOnlinePlatformError()
    {
        return false;
    }

    void Platform_IgnoreCurrentOnlineErrorsAndResetErrorHandlingState()
    {
        // NO-OP Default
    }
    #endregion
    #endregion

    #region Platform-Specific Implementation: Steam
    #region Platform-Specific: Connection State Public Accessor
    EConnectionState Platform_GetConnectionState()
    {
        // On Steam this is always Online, so only the first Unknown-to-Online change is ever
        // raised.
        return EConnectionState.Online;
    }
    #endregion

    #region Platform-Specific: Online Platform Validation
    bool Platform_UserIsSignedInToOnlinePlatform(SPL_UserID sUserToCheck)
    {
        bool bUserIsSignedIn = (Platform_GetConnectionState() == EConnectionState.Online);
        // Constant true, so the result depends only on the connection state, and sUserToCheck is
        // not read.
        bool bUserIsSignedInToSteam = true;

        return (bUserIsSignedIn && bUserIsSignedInToSteam);
    }

    IEnumerator Platform_CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineFeatures(SPL_UserID sidUserToCheck, Action cActionOnSuccess)
    {
        // No features to block on within the PlatformLayer client for validating connection state and ability to use online code on Steam
        cActionOnSuccess();
        // The success action has already run synchronously before this, so the wrapper reports Ok.
        yield break;
    }

    IEnumerator Platform_CO_ValidateAndHandleErrors_UserIsAbleToUseOnlineMultiplayer(SPL_UserID sidUserToCheck, Action cActionOnSuccess)
    {
        // No multiplayer-specific checks for validating connection state and ability to use online code on Steam
        cActionOnSuccess();
        yield break;
    }
    #endregion

    #region Platform-Specific: Monobehaviour bindings
    void Platform_OnAwake()
    {
        // N/A For Steam
    }

    void Platform_OnStart()
    {
        // N/A For Steam
    }

    void Platform_OnUpdate()
    {
        // N/A For Steam
    }
    #endregion

    #region Platform-Specific: Networking
    // Create a network endpoint
    EEndPointStatus Platform_RequestNetworkEndPoint(PlatformLayer.SPLO_EndPointDescriptor sEndPointDescription)
    {
        // Setup the description and remove anything from any currently loaded
        m_sRequestedEndPointDescription = sEndPointDescription;
        // Clears the previous endpoint, so GetCurrent returns null until CheckStatus builds a new
        // one.
        m_cCurrentEndPoint = null;

        // Return a shortcut value for reporting creation start
        return EEndPointStatus.Creating;
    }

    EEndPointStatus Platform_NetworkEndPoint_CheckStatus()
    {
        // Create an endpoint from the address and port information in the endpoint description
        IPAddress cAddressAsIPAddress = new IPAddress(m_sRequestedEndPointDescription.GetIPAddress());
        // Rebuilt from the stored descriptor on every call, so CreateAsync must come first.
        // IPEndPoint throws if the port is outside 0–65535.
        m_cCurrentEndPoint = new IPEndPoint(cAddressAsIPAddress, m_sRequestedEndPointDescription.GetPort());

        // Always valid
        return EEndPointStatus.Valid;
    }

    EndPoint Platform_NetworkEndPoint_GetCurrent()
    {
        // Clear the description so that the next creation call can be made via request again
        m_sRequestedEndPointDescription = PlatformLayer.SPLO_EndPointDescriptor.Invalid;

        // Return our current endpoint (May or may not be valid, just in case)
        return m_cCurrentEndPoint;
    }
    #endregion
    #endregion
}
