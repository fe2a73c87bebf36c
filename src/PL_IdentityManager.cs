using UnityEngine;
using PlatformLayer;

/// <summary>
/// Ties users to controllers. On PC the one user is engaged with mouse and keys as soon as it
/// signs in, and its save data is then mounted, found (or created with defaults) and loaded; a
/// sign-out drops the active identity.
/// </summary>
public class PL_IdentityManager : MonoBehaviour
{
    public PLID_ControllerManager ControllerManager { get { return Singleton<PLID_ControllerManager>.Instance; } }
    public PLID_UserManager UserManager { get { return Singleton<PLID_UserManager>.Instance; } }
    public PLID_UserDataManager UserDataManager { get { return Singleton<PLID_UserDataManager>.Instance; } }

    /// <summary>
    /// Keeps the active user and gives it another controller.
    /// </summary>
    public void PC_SwapControllerForActiveIdentity(SPL_ControllerID sNewController)
    {
        PLManager cPLM = PLManager.Get();
        cPLM.FromIdentityManager_SetActiveIdentity(new SPL_Identity(sNewController, cPLM.ActiveUser));
    }

    /// <summary>
    /// True when a connected controller belongs to the active user, so it could engage as the
    /// active pad.
    /// </summary>
    public bool AtLeastOneControllerCanEngageAsActivePad()
    {
        SPL_UserID sActiveUser = PLManager.Get().ActiveUser;
        for (uint i = 0; i < ControllerManager.GetConnectedControllerCount(); i++)
        {
            if (UserManager.GetUserOwningController(ControllerManager.GetConnectedControllerIDAtIndexInList(i)) == sActiveUser)
            {
                return true;
            }
        }
        return false;
    }

    void Awake()
    {
        this.CreateSingletonOrDestroyIfDuplicate();
    }

    void Start()
    {
        UserManager.Event_OnUserSignedIn += CB_OnUserSignedIn;
        UserManager.Event_OnUserSignedOut += CB_OnUserSignedOut;
    }

    void OnDestroy()
    {
        if (this == Singleton<PL_IdentityManager>.Instance)
        {
            Singleton<PL_IdentityManager>.DestroyBySettingToNull();
        }
    }

    void CB_OnUserSignedIn(SPL_UserID sUser)
    {
        if (PLManager.Get().ActiveUser.IsValid())
        {
            return;
        }

        PLManager.Get().FromIdentityManager_SetActiveIdentity(new SPL_Identity(SPL_ControllerID.MouseAndKeys, sUser));
        if (null != UserDataManager)
        {
            UserDataManager.MountActiveUserData(CB_OnMounted, CB_OnUserDataError);
        }
    }

    void CB_OnUserSignedOut(SPL_UserID sUser)
    {
        if (PLManager.Get().ActiveUser == sUser)
        {
            PLManager.Get().FromIdentityManager_SetActiveIdentity(SPL_Identity.Invalid);
        }
    }

    void CB_OnMounted(PLID_UserDataManager cUserData)
    {
        cUserData.FindExistingSave(CB_OnSaveReady, cUDM => cUDM.CreateDefaultSave(CB_OnSaveReady, CB_OnUserDataError));
    }

    void CB_OnSaveReady(PLID_UserDataManager cUserData)
    {
        cUserData.RequestLoad((cUDM, au8Data) => { }, CB_OnUserDataError);
    }

    void CB_OnUserDataError(PLID_UserDataManager cUserData)
    {
        Debug.LogWarning("PL_IdentityManager: the active user's save data could not be acquired: " + cUserData.GetState());
    }
}
