using System.Diagnostics;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

using PlatformLayer;

/// <summary>
/// Keeps the set of signed-in users for the PC platform layer and reports changes by comparing this
/// update's user list with the previous one. On PC there is always exactly one user,
/// k_DefaultPCUserID. The first update therefore reports that user as signed in, and later updates
/// report nothing unless a full validation is forced. Awake keeps a single instance across scene
/// loads through the singleton helper.
/// </summary>
public class PLID_UserManager : MonoBehaviour
{
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    private const int k_MaxExpectedSignedInUsers = 8;                                                                   // - IN
    /// <summary>
    /// Inactive is the first member, so a fresh manager reads Inactive before any sign-in request
    /// is made.
    /// </summary>
    public enum ESystemUserSignInUIStatus                                                                               // - IN
    {
        Inactive,                                                                                                       // - IN
	    Busy                                                                                                            // - IN
    }

    /// <summary>
    /// RequestSystemUserSignInUIForController sets this to Busy. Only
    /// SystemUserSignInUI_InformHasFinished sets it back to Inactive, and the sign-in coroutine
    /// calls that after its success callback. If the coroutine never finishes, for example because
    /// this object is disabled or destroyed while it waits, the status stays Busy.
    /// </summary>
    private ESystemUserSignInUIStatus       m_eRequestSignInStatus;                                                     // - IN
    public delegate void delOnUserStateChangedCallback(SPL_UserID sChangedUser);                                        // - IN
    /// <summary>
    /// The sign-in and sign-out events are raised synchronously from FromPLManager_Update, inside
    /// the loops over the user lists, so handlers run while the comparison is still in progress.
    /// Each event is checked for null first, so having no subscribers is fine.
    /// </summary>
    public event delOnUserStateChangedCallback Event_OnUserSignedIn;                                                    // - IN
    public event delOnUserStateChangedCallback Event_OnUserSignedOut;                                                   // - IN
    public event delOnUserStateChangedCallback Event_OnUserDisplayDataChanged;                                          // - IN

    [Tooltip("[EDITOR ONLY] tick this to simulate no user for pad used to continue at title screen")]                    // - IN
    public bool                             m_ForceNoUserForPad;                                                        // - IN
    [Tooltip("[EDITOR ONLY] if 'force no user for pad' is ticked: tick this to simulate no user picked after no user found for pad")]                         // - IN
    public bool                             m_ForcedUserPickerNoSignIn;                                                 // - IN
    [Tooltip("[EDITOR ONLY] tick/un-tick this to simulate active user signing out")]                                    // - IN
    public bool                             m_ToggleThisToSimulateUserSignOut;                                          // - IN
    private bool                            m_bToggleThisToSimulateUserSignOut_TickedLastFrame;                         // - IN
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //

    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    private static readonly     SPL_UserID  k_DefaultPCUserID               = new SPL_UserID(0);                    // - IN
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //

    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    private List<SPL_UserID>    m_lstConnectedUsers         = new List<SPL_UserID>(k_MaxExpectedSignedInUsers);     // - IN
    /// <summary>
    /// The two lists are swapped every update instead of being allocated afresh, so the per-frame
    /// comparison creates no garbage. Both start with room for k_MaxExpectedSignedInUsers entries,
    /// and more users only grow the list.
    /// </summary>
    private List<SPL_UserID>    m_lstConnectedUsers_Last    = new List<SPL_UserID>(k_MaxExpectedSignedInUsers);     // - IN
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //

    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    private void Awake()                                                                                                // - IN
    {                                                                                                                   // - IN
	    // Make this object a singleton that can be moved between scenes
	    PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLID_UserManager>(this);   // - IN
    }                                                                                                                   // - IN


    /// <summary>
    /// Platform_OnStart does nothing on PC.
    /// </summary>
    private void Start()                                                                                                // - IN
    {                                                                                                                   // - IN
	    // - Platform Layer Possible Implementation Details -                                                           // - IN
        // Call OnStart if your connection to the user manager relies on another system starting. //                    // - IN
        // - Platform Layer Possible Implementation Details -                                                           // - IN

        Platform_OnStart();                                                                                             // - IN
    }                                                                                                                   // - IN


    /// <summary>
    /// Meant to be called once per frame by its owner. Sign-ins and sign-outs are looked for only
    /// when the user count changes or bForceFullValidation is true. If one user leaves and another
    /// joins within the same update, the count is unchanged and nothing is raised unless validation
    /// is forced. Forcing still raises nothing for users present in both lists, because each event
    /// fires only for a user missing from the other list.
    /// </summary>
    public void FromPLManager_Update(bool bForceFullValidation)                                                                            // - IN
    {                                                                                                                   // - IN
	    // - Platform Layer Possible Implementation Details -                                                           // - IN
        // Ignore this function if the platform doesn't need to know when a user signs in/out or changes display data. // - IN
        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
        // Otherwise make sure that this function is called every frame                                                 // - IN
        //  - if an implementation of this function needs to not execute if it is not hooked                            // - IN
        //      up to console platforms or needs to execute but hostedplatformsetup's user manager is null we can       // - IN
        //      subclass this specific function to do it (e.g. XB1)                                                     // - IN
        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //

        if(bForceFullValidation)                                                                                        // - IN
        {                                                                                                               // - IN
        }                                                                                                               // - IN

        // Check current connected users against last frame's                                                           // - IN
        List<SPL_UserID> lstSwap = m_lstConnectedUsers_Last;                                                            // - IN
        // The swap must come before Clear. After it, the list being cleared is the one from two
        // updates ago, while last update's users survive in m_lstConnectedUsers_Last. Clearing
        // first would lose last update's users and report everyone as newly signed in.
        m_lstConnectedUsers_Last = m_lstConnectedUsers;                                                                 // - IN
        m_lstConnectedUsers = lstSwap;                                                                                  // - IN
        m_lstConnectedUsers.Clear();                                                                                    // - IN
        // The populate call only appends, so the list must be empty here or users would be counted
        // twice.
        Platform_PopulateCurrentConnectedUsers(m_lstConnectedUsers);                                                    // - IN

        // User Signed In?                                                                                              // - IN
        int iUserCountChange = (m_lstConnectedUsers.Count - m_lstConnectedUsers_Last.Count);                            // - IN
        // A positive count change means at least one user is new. With forced validation every
        // current user is checked regardless of the count.
        if(iUserCountChange > 0 || bForceFullValidation)                                                                // - IN
        {                                                                                                               // - IN
            for(int i = 0; i < m_lstConnectedUsers.Count; ++i)                                                          // - IN
            {                                                                                                           // - IN
                // A user that HasInIt finds in last update's list has already been reported, so
                // only newcomers raise the sign-in event.
                if(m_lstConnectedUsers_Last.HasInIt(m_lstConnectedUsers[i]) == true)                                    // - IN
                    continue;                                                                                           // - IN

                if(Event_OnUserSignedIn != null)                                                                        // - IN
                    Event_OnUserSignedIn(m_lstConnectedUsers[i]);                                                       // - IN
            }                                                                                                           // - IN
        }                                                                                                               // - IN

        // User(s) Signed Out?                                                                                          // - IN
        if(iUserCountChange < 0  || bForceFullValidation)                                                               // - IN
        {                                                                                                               // - IN
            // Mirrors the sign-in loop: it walks last update's list and reports the users no
            // longer present now.
            for(int i = 0; i < m_lstConnectedUsers_Last.Count; ++i)                                                     // - IN
            {                                                                                                           // - IN
                if(m_lstConnectedUsers.HasInIt(m_lstConnectedUsers_Last[i]) == true)                                    // - IN
                    continue;                                                                                           // - IN

                if(Event_OnUserSignedOut != null)                                                                       // - IN
                    Event_OnUserSignedOut(m_lstConnectedUsers_Last[i]);                                                 // - IN
            }                                                                                                           // - IN
        }                                                                                                               // - IN
    }                                                                                                                   // - IN


    //=====================================================================================================            // - IN
    //
    //  public utility/helper functions
    //
    //-----------------------------------------------------------------------------------------------------
    public SPL_UserID GetUserOwningController(SPL_ControllerID cControllerID)                                           // - IN
    {                                                                                                                   // - IN
        // Every controller, including SPL_ControllerID.Invalid and MouseAndKeys, maps to the
        // single PC user.
        return Platform_GetUserOwningController(cControllerID);                                                                     // - IN
    }                                                                                                                   // - IN


    /// <summary>
    /// Reads Busy from the moment a sign-in request is made until the coroutine has invoked the
    /// success callback, which is at least one frame later.
    /// </summary>
    public ESystemUserSignInUIStatus UserSignInWithControllerCheckStatus()                                             // - IN
    {                                                                                                                   // - IN
	    // Getter function for System Level User Sign In                                                                // - IN
        return m_eRequestSignInStatus;                                                                                  // - IN
    }                                                                                                                   // - IN

    // perhaps this is 'show platform system level sign in ui' - e.g. bnet client/steam sign in window that lets you enter account info / pick user //             // - IN
    public void RequestSystemUserSignInUIForController(SPL_ControllerID cControllerID,                                  // - IN
                                                       Action<SPL_ControllerID, SPL_UserID> fnOnAValidUserWasSelected, // - IN
                                                       Action<SPL_ControllerID> fnCBOnUserCancelledSignInUI)            // - IN
    {                                                                                                                   // - IN
        // record that we are waiting for a user to sign in at the system level, we will need to resolve this request   // - IN
        m_eRequestSignInStatus = ESystemUserSignInUIStatus.Busy;                                                        // - IN
                   
        // - Platform Layer Possible Implementation Details -                                                           // - IN
        // call this function to get the system level log in ui to select a user                                        // - IN
        // - Platform Layer Possible Implementation Details -                                                           // - IN

        Platform_RequestUserSignInUIForController(cControllerID, fnOnAValidUserWasSelected, fnCBOnUserCancelledSignInUI);                                                       // - IN
    }                                                                                                                   // - IN


    public string GetUserDisplayName(SPL_UserID sSignedInUserID)                                                        // - IN
    {                                                                                                                   // - IN
	    // On PC the user ID is ignored; see Platform_GetSignedInUserDisplayName.
	    return Platform_GetSignedInUserDisplayName(sSignedInUserID);                                                    // - IN
    }                                                                                                                   // - IN


    public string DEBUG_ONLY_GetUserOnlineInfoString(SPL_UserID sSignedInUserID)                                        // - IN
    {                                                                                                                   // - IN
	    // Always returns this fixed text, whatever user is passed. The user-specific string comes
	    // from Platform_DEBUG_ONLY_GetUserOnlineInfoString.
	    return string.Format("DO NOT CALL DEBUG_ONLY_GetUserOnlineInfoString IN MASTER BUILDS! YES, I AM SHOUTING!");    // - IN
    }                                                                                                                   // - IN


    /// <summary>
    /// Only the sign-in coroutine calls this, and only after the success callback has returned, so
    /// the status still reads Busy while that callback runs.
    /// </summary>
    private void SystemUserSignInUI_InformHasFinished()                                                                 // - IN
    {                                                                                                                   // - IN
        // the system level sign in request has been resolved                                                           // - IN
        m_eRequestSignInStatus = ESystemUserSignInUIStatus.Inactive;                                                    // - IN
    }                                                                                                                   // - IN
    //=====================================================================================================            // - IN
    //=====================================================================================================            // - IN



    //=====================================================================================================            // - IN
    //
    //  PLATFORM-SPECIFIC FUNCTIONS
    //
    //  Specific implementations that must be written for each platform.                                                //
    //=====================================================================================================            // - IN
    private void Platform_OnStart()                                                                                     // - IN
    {                                                                                                                   // - IN
	    // - Platform Layer Possible Implementation Details -                                                           // - IN
	    // On start should ensure any manual interfaces are correctly found                                             // - IN
        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
        // However it is even better if there is some external code that knows the interface assignments and sets       // - IN
        //  them without requiring an expensive find call                                                               // - IN
	    // - Platform Layer Possible Implementation Details -                                                           // - IN
    }                                                                                                                   // - IN

    // perhaps this is 'show platform system level sign in ui' - e.g. bnet client/steam sign in window that lets you enter account info / pick user //             // - IN
    private void Platform_RequestUserSignInUIForController(SPL_ControllerID cControllerID,                              // - IN
                                                           Action<SPL_ControllerID, SPL_UserID> fnOnAValidUserWasSelected, // - IN
                                                           Action<SPL_ControllerID> fnCBOnUserCancelledSignInUI)        // - IN
	{                                                                                                                   // - IN
	    // - Platform Layer Possible Implementation Details -                                                           // - IN
        //  If platform supports showing OS level 'sign in to platform as a user' ui, this is the way to call it        // - IN
        // Only one SIGN IN UI may be active at any time.
        // Lock to the first returned UserID after calling the function.
        StartCoroutine(CoPlatform_RequestUserSignIn(cControllerID, fnOnAValidUserWasSelected, fnCBOnUserCancelledSignInUI));
        // - Platform Layer Possible Implementation Details -                                                           // - IN
    }                                                                                                                   // - IN


    private SPL_UserID Platform_GetUserOwningController(SPL_ControllerID cControllerID)                                 // - IN
    {                                                                                                                   // - IN
        // The controller ID is ignored, because PC has one user shared by every pad and by the
        // keyboard.
        return k_DefaultPCUserID;                                                                                       // - IN
    }                                                                                                                   // - IN


    /// <summary>
    /// Returns the same name for any user ID, since PC tracks only one user.
    /// </summary>
    private string Platform_GetSignedInUserDisplayName(SPL_UserID sSignedInUserID)                                      // - IN
    {                                                                                                                   // - IN
        // - Platform Layer Possible Implementation Details -                                                           // - IN
        // This should be the user name not the user display name. Platforms don't force one to have a                 // - IN
        //  display name to get these calls working. Display = name is always true on pc but not always on modern       // - IN
        //  console platforms. So this should be account specific.                                                      // - IN
        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
        // Note that signed in users don't always return a valid online status! :)                                      // - IN
        // - Platform Layer Possible Implementation Details -                                                           // - IN

	    string name;
	    // Steamworks calls are valid only once the Steam API has been initialised, so the Steam
	    // persona name is used only when SteamManager reports Initialized. Otherwise the operating
	    // system login name from Environment.UserName is returned instead.
	    if(SteamManager.Initialized)
		    name = Steamworks.SteamFriends.GetPersonaName();
	    else
		    name = System.Environment.UserName;
	
	    return name;
    }                                                                                                                   // - IN


    public string Platform_DEBUG_ONLY_GetUserOnlineInfoString(SPL_UserID sSignedInUserID)                               // - IN
    {                                                                                                                   // - IN
        // Unlike DEBUG_ONLY_GetUserOnlineInfoString, this returns the real display name.
        return Platform_GetSignedInUserDisplayName(sSignedInUserID);                                                            // - IN
    }                                                                                                                   // - IN


    //=====================================================================================================            // - IN
    //
    // notifiers for if User Monitor for this platform should be turned on/configured                                   // - IN
    //=====================================================================================================            // - IN
    // Check current connected users against last frame's                                                               // - IN
    private void Platform_PopulateCurrentConnectedUsers(List<SPL_UserID> lstCurrentUserListToPopulate)                  // - IN
    {                                                                                                                   // - IN
        // Always exactly one user. The caller clears the list beforehand, and this only appends.
        lstCurrentUserListToPopulate.Add(k_DefaultPCUserID);                                                            // - IN
    }                                                                                                                   // - IN

    //=====================================================================================================            // - IN
    //
    // perhaps this is 'show platform system level sign in ui' - e.g. bnet client/steam sign in window that lets you enter account info / pick user //             // - IN
    private IEnumerator CoPlatform_RequestUserSignIn(SPL_ControllerID cControllerID,                                    // - IN
                                                 Action<SPL_ControllerID, SPL_UserID> fnCBOnSignInSuccess,              // - IN
                                                 Action<SPL_ControllerID> fnCBOnSignInFailure)                          // - IN
    {                                                                                                                   // - IN

        // Waiting one frame lets the request call return first, so callers see Busy before the
        // callback arrives, as on platforms where the sign-in UI answers later.
        yield return null;                                                                                              // - IN

        // No UI is shown on PC: the default user is always picked, and this coroutine never calls
        // the failure callback. A null success callback throws here, which skips InformHasFinished
        // and leaves the status Busy.
        fnCBOnSignInSuccess.Invoke(cControllerID, k_DefaultPCUserID);                                                   // - IN

        this.SystemUserSignInUI_InformHasFinished();                                                                    // - IN
    }                                                                                                                   // - IN
    //=====================================================================================================            // - IN
    //=====================================================================================================            // - IN



    //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - //
    //=====================================================================================================            // - IN
    //
    // Add snippets of behaviour that mock this platform layer's necessary behaviour based on mocks that pretend a  //
    //  console is 'out of the box'.                                                                                //
    //  For instance when XB1 boots the player has no SIGN IN so the user manager automatically populates it with    //
    //  'no user' as a sign-in user. Android/iOS doesn't have this logic so we add it via here.                     //
    //=====================================================================================================            //- - - - - - - - - - - -
    // Sometimes the system level sign in happens without UI being shown. Other times the ui still acts as though   // - IN
    //  a user has been selected.                                                                                   // - IN
    [Conditional("PL_DEBUG_USERMANAGER_MOCK_CONSOLE_BEHAVIOUR")]                                                        // - IN
    private void PL_DEBUG_HandleSimulatedUserSignOut(List<SPL_UserID> lstUsersToModify)                                 // - IN
    {                                                                                                                   // - IN
        if(m_bToggleThisToSimulateUserSignOut_TickedLastFrame)                                                          // - IN
        {                                                                                                               // - IN
            m_bToggleThisToSimulateUserSignOut_TickedLastFrame = false;                                                 // - IN
        }                                                                                                               // - IN
    }                                                                                                                   // - IN


    /// <summary>
    /// Methods marked Conditional, and every call to them including the argument expressions, are
    /// dropped unless PL_DEBUG_USERMANAGER_MOCK_CONSOLE_BEHAVIOUR is defined, so these mocks cost
    /// nothing in ordinary builds.
    /// </summary>
    [Conditional("PL_DEBUG_USERMANAGER_MOCK_CONSOLE_BEHAVIOUR")]                                                        // - IN
    private void PL_DEBUG_HandleUserRequestSignIn(SPL_ControllerID cControllerID,                                       // - IN
                                                  Action<SPL_ControllerID, SPL_UserID> fnCBOnSignInSuccess,         // - IN
                                                  Action<SPL_ControllerID> fnCBOnSignInFailure,                      // - IN
                                                  SPL_UserID sDefaultUser)                                        // - IN
    {                                                                                                                   // - IN
        fnCBOnSignInSuccess.Invoke(cControllerID, sDefaultUser);                                                        // - IN
    }                                                                                                                   // - IN


    [Conditional("PL_DEBUG_USERMANAGER_MOCK_CONSOLE_BEHAVIOUR")]                                                        // - IN
    private void PL_DEBUG_HandleGetUserOwningController(ref SPL_UserID idUser)                                          // - IN
    {                                                                                                                   // - IN
    }                                                                                                                   // - IN
    //=====================================================================================================            // - IN
    //=====================================================================================================            // - IN

} // -- class --
