using System;
using System.IO;
using UnityEngine;
using PlatformLayer;

/// <summary>
/// The game-specific part of the platform layer, kept in its own platform scene: where and how the
/// game saves (its save data is GameSaveManager's), its presence strings, achievements and
/// multiplayer events.
/// </summary>
public class VELVELOR_GameSpecific : MonoBehaviour
{
    public enum EGamePresence
    {
        VELVELOR_PRES_MENU,
        VELVELOR_PRES_MENU_MP,
        VELVELOR_PRES_SP_EXPLORING,
        VELVELOR_PRES_SP_CITY,
        VELVELOR_PRES_MP_CITY,
        VELVELOR_PRES_MP_MARKET,
        VELVELOR_PRES_MP_TEARS,
        VELVELOR_PRES_MP_AUTOSHOW,
        VELVELOR_PRES_MP_QUADRO
    }

    public enum EAchievements
    {
        Escape,
        BuddingAssassin,
        Redline,
        PublicEnemyNo1,
        Swish,
        Tourist,
        CatPerson,
        MountSillyad,
        WeaponCollector
    }

    public enum EMPRoundEndReason
    {
        GameFinished,
        Disconnected
    }

    const string k_strSaveFolderName = "VELVELOR";
    const string k_strSaveFileName = "VELVELOR_Save.json";

    [Tooltip("Folder the saves go to; empty means VELVELOR under the user's local application data")]
    public string m_SaveFolder = string.Empty;

    bool m_bIsSafelyExitingAGameMode;

    #region Presence, achievements, multiplayer
    /// <summary>
    /// On PC the Steam achievement is awarded by SteamAchievements; the platform layer only logs
    /// the request.
    /// </summary>
    public static void RequestAwardAchievementForActiveUser(EAchievements eAchievement)
    {
        Debug.Log("Achievement requested for the active user: " + eAchievement);
    }

    /// <summary>
    /// On PC the platform layer has no presence to set; it only logs the request.
    /// </summary>
    public static void RequestSetPresenceForActiveUser(EGamePresence ePresence)
    {
        Debug.Log("Presence requested for the active user: " + ePresence);
    }

    /// <summary>
    /// The round is over and the game mode is being left: until the next load finishes, code that
    /// would start something new (a conversation's follow-up) holds back.
    /// </summary>
    public static void MPEvent_OnlineGame_RoundEnd(EMPRoundEndReason eReason)
    {
        Debug.Log("Multiplayer round ended: " + eReason);
        VELVELOR_GameSpecific cThis = Singleton<VELVELOR_GameSpecific>.Instance;
        if (null != cThis)
        {
            cThis.m_bIsSafelyExitingAGameMode = true;
        }
    }

    public bool IsSafelyExitingAGameMode()
    {
        return m_bIsSafelyExitingAGameMode;
    }

    public int VMultiplayer_GetMaximumPlayerCount()
    {
        return ApplicationModel.multiplayerPlayerMax;
    }
    #endregion

    #region Saving
    public string VPlatformPC_GetSavePath()
    {
        if (string.IsNullOrEmpty(m_SaveFolder))
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), k_strSaveFolderName);
        }
        return m_SaveFolder;
    }

    public string VPlatformPC_GetSaveFileName()
    {
        return k_strSaveFileName;
    }

    public byte[] GetDefaultSaveData()
    {
        return GameSaveManager.Instance.GetDefaultSaveDataAsBytes();
    }

    public byte[] GetCurrentSaveData()
    {
        return GameSaveManager.Instance.GetCurrentSaveDataAsBytes();
    }

    public void SaveDataWasLoaded(byte[] au8LoadedData)
    {
        GameSaveManager.Instance.DeserialiseSaveDataFromBytes(au8LoadedData);
    }
    #endregion

    void Awake()
    {
        if (this.CreateSingletonOrDestroyIfDuplicate())
        {
            DontDestroyOnLoad(gameObject);
            GameSaveManager.CreateInstance();
        }
    }

    void Start()
    {
        PLManager.Get().Event_OnLoadingStatusChanged += CB_OnLoadingStatusChanged;
    }

    void OnDestroy()
    {
        if (this == Singleton<VELVELOR_GameSpecific>.Instance)
        {
            GameSaveManager.DestroyInstance();
            Singleton<VELVELOR_GameSpecific>.DestroyBySettingToNull();
        }
    }

    void CB_OnLoadingStatusChanged(PLManager cPlatMan, PLManager.EGameLoadStatus eCurrentStatus, PLManager.EGameLoadStatus eLastStatus)
    {
        if (PLManager.EGameLoadStatus.NotLoading == eCurrentStatus)
        {
            m_bIsSafelyExitingAGameMode = false;
        }
    }
}
