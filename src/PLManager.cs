/*
 * Gives the rest of the game one access point through Get. Most manager properties look up their
 * Singleton on every read, while the three UI properties hold whichever view last registered
 * itself. The loading status raises Event_OnLoadingStatusChanged only on a real change. The
 * autosave status moves from Saving to SaveFinished or Error through callbacks from the user data
 * manager, and callers poll it with CheckAutoSaveProgress. Awake keeps the object across scene
 * loads when CreateSingletonOrDestroyIfDuplicate returns true, and OnDestroy clears the singleton
 * only for that registered instance.
 */
using UnityEngine;
using PlatformLayer;

/// <summary>
/// The platform layer's hub, kept in the platform layer scene. It hands out the managers (each a
/// singleton of the platform scenes) and the UIs that register with it, holds the active identity,
/// the game's loading status and the autosave, and each frame updates the controller and user lists.
/// </summary>
public class PLManager : MonoBehaviour
{
    public enum EGameLoadStatus
    {
        NotLoading,
        Loading
    }

    public enum EAutoSaveStatus
    {
        Idle,
        Saving,
        SaveFinished,
        Error
    }

    /// <summary>
    /// Subscribers receive the new status first and the previous one second.
    /// </summary>
    public delegate void delOnLoadingStatusChanged(PLManager cPlatMan, EGameLoadStatus eCurrentStatus, EGameLoadStatus eLastStatus);
    public event delOnLoadingStatusChanged Event_OnLoadingStatusChanged;

    /// <summary>
    /// GetSystemUISafeAreaRatio returns this value unchanged.
    /// </summary>
    [Tooltip("Scale of the UI inside the system's safe area: 1 uses the whole screen")]
    public float m_SystemUISafeAreaRatio = 1.0f;

    EGameLoadStatus m_eGameLoadStatus = EGameLoadStatus.NotLoading;
    EAutoSaveStatus m_eAutoSaveStatus = EAutoSaveStatus.Idle;
    /// <summary>
    /// Until the identity manager sets an identity, ActiveUser and ActiveController are derived
    /// from this Invalid value.
    /// </summary>
    SPL_Identity m_sActiveIdentity = SPL_Identity.Invalid;
    /// <summary>
    /// This is the one manager that PLManager creates and owns itself rather than finding as a
    /// singleton.
    /// </summary>
    PL_GameFocusManager m_cGameFocusManager = new PL_GameFocusManager();

    public static PLManager Get()
    {
        return Singleton<PLManager>.Instance;
    }

    #region Managers and UIs
    /// <summary>
    /// Each read fetches the current singleton, so the result can be null while that manager is
    /// absent, which is why Update checks IdentityManager before using it.
    /// </summary>
    public PL_LocalisationManager LocalisationManager { get { return Singleton<PL_LocalisationManager>.Instance; } }
    public PL_InputManager InputManager { get { return Singleton<PL_InputManager>.Instance; } }
    public PL_OnlineManager OnlineManager { get { return Singleton<PL_OnlineManager>.Instance; } }
    public PL_IdentityManager IdentityManager { get { return Singleton<PL_IdentityManager>.Instance; } }
    public PL_DialogManager DialogManager { get { return Singleton<PL_DialogManager>.Instance; } }
    public VELVELOR_GameSpecific GameSpecific { get { return Singleton<VELVELOR_GameSpecific>.Instance; } }
    public PL_GameFocusManager GameFocusManager { get { return m_cGameFocusManager; } }
    public PLUI_ButtonHelpBar UIButtonHelpBar { get { return Singleton<PLUI_ButtonHelpBar>.Instance; } }
    public LoadingScreen LoadingScreen { get { return LoadingScreen.shared; } }

    /// <summary>
    /// These stay null until a view registers, and a later registration replaces the earlier one.
    /// </summary>
    public PLUI_LoadAndSave LoadAndSaveUI { get; private set; }
    public PLUI_LoadingScreen LoadingScreenUI { get; private set; }
    public PLUI_MessageDialog_View MessageDialogUI { get; private set; }

    public void RegisterUI_LoadAndSave(PLUI_LoadAndSave cUI) { LoadAndSaveUI = cUI; }
    public void RegisterUI_LoadingScreen(PLUI_LoadingScreen cUI) { LoadingScreenUI = cUI; }
    public void RegisterUI_MessageDialog(PLUI_MessageDialog_View cUI) { MessageDialogUI = cUI; }
    #endregion

    #region Active identity
    /// <summary>
    /// Both are read from m_sActiveIdentity on each call, so they follow every
    /// FromIdentityManager_SetActiveIdentity.
    /// </summary>
    public SPL_UserID ActiveUser { get { return m_sActiveIdentity.GetUserID(); } }
    public SPL_ControllerID ActiveController { get { return m_sActiveIdentity.GetControllerID(); } }

    /// <summary>
    /// Only the identity manager engages or drops the active identity.
    /// </summary>
    public void FromIdentityManager_SetActiveIdentity(SPL_Identity sIdentity)
    {
        m_sActiveIdentity = sIdentity;
    }
    #endregion

    #region Loading status
    public bool IsLoading()
    {
        return EGameLoadStatus.Loading == m_eGameLoadStatus;
    }

    public void FromGame_InformLoadingStarted()
    {
        SetLoadStatus(EGameLoadStatus.Loading);
    }

    public void FromGame_InformLoadingStopped()
    {
        SetLoadStatus(EGameLoadStatus.NotLoading);
    }

    void SetLoadStatus(EGameLoadStatus eNewStatus)
    {
        // For example, calling FromGame_InformLoadingStarted twice raises the event once, with
        // Loading as the new status and NotLoading as the last, and the second call changes
        // nothing.
        EGameLoadStatus eLastStatus = m_eGameLoadStatus;
        m_eGameLoadStatus = eNewStatus;
        // The null test skips raising the event when nothing has subscribed.
        if (eLastStatus != eNewStatus && null != Event_OnLoadingStatusChanged)
        {
            Event_OnLoadingStatusChanged(this, eNewStatus, eLastStatus);
        }
    }
    #endregion

    #region Autosave
    /// <summary>
    /// Saves the current data of the active user. The status reads Saving until the user data
    /// manager answers, then SaveFinished or Error until the next request.
    /// </summary>
    public void RequestAutoSave()
    {
        // IdentityManager is used without a null check here, so the identity manager must exist
        // before an autosave is requested.
        PLID_UserDataManager cUserData = IdentityManager.UserDataManager;
        // A refused save sets Error straight away and never calls RequestSave, so a caller polling
        // right after sees Error.
        if (false == cUserData.CanAttemptToSave())
        {
            m_eAutoSaveStatus = EAutoSaveStatus.Error;
            return;
        }

        // Saving is set before RequestSave so that a callback which runs at once can still
        // overwrite it with SaveFinished or Error.
        m_eAutoSaveStatus = EAutoSaveStatus.Saving;
        cUserData.RequestSave(cUDM => { m_eAutoSaveStatus = EAutoSaveStatus.SaveFinished; },
                              cUDM => { m_eAutoSaveStatus = EAutoSaveStatus.Error; });
    }

    public EAutoSaveStatus CheckAutoSaveProgress()
    {
        return m_eAutoSaveStatus;
    }
    #endregion

    public float GetSystemUISafeAreaRatio()
    {
        return m_SystemUISafeAreaRatio;
    }

    void Awake()
    {
        if (this.CreateSingletonOrDestroyIfDuplicate())
        {
            // Only the instance that won the singleton is kept across scene loads.
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        PL_IdentityManager cIdentityManager = IdentityManager;
        if (null != cIdentityManager)
        {
            // The controller list is refreshed before the user list on every frame.
            cIdentityManager.ControllerManager.FromPLManager_Update(false);
            cIdentityManager.UserManager.FromPLManager_Update(false);
        }
    }

    void OnDestroy()
    {
        // Without this check, a destroyed duplicate would clear the singleton that belongs to the
        // surviving instance.
        if (this == Singleton<PLManager>.Instance)
        {
            Singleton<PLManager>.DestroyBySettingToNull();
        }
    }
}
