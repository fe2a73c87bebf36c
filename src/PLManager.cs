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

    public delegate void delOnLoadingStatusChanged(PLManager cPlatMan, EGameLoadStatus eCurrentStatus, EGameLoadStatus eLastStatus);
    public event delOnLoadingStatusChanged Event_OnLoadingStatusChanged;

    [Tooltip("Scale of the UI inside the system's safe area: 1 uses the whole screen")]
    public float m_SystemUISafeAreaRatio = 1.0f;

    EGameLoadStatus m_eGameLoadStatus = EGameLoadStatus.NotLoading;
    EAutoSaveStatus m_eAutoSaveStatus = EAutoSaveStatus.Idle;
    SPL_Identity m_sActiveIdentity = SPL_Identity.Invalid;

    public static PLManager Get()
    {
        return Singleton<PLManager>.Instance;
    }

    #region Managers and UIs


    #endregion

    #region Active identity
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
        EGameLoadStatus eLastStatus = m_eGameLoadStatus;
        m_eGameLoadStatus = eNewStatus;
        if (eLastStatus != eNewStatus && null != Event_OnLoadingStatusChanged)
        {
            Event_OnLoadingStatusChanged(this, eNewStatus, eLastStatus);
        }
    }
    #endregion

    #region Autosave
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
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnDestroy()
    {
        if (this == Singleton<PLManager>.Instance)
        {
            Singleton<PLManager>.DestroyBySettingToNull();
        }
    }
}
