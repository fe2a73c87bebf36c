/*
 * Holds the Inspector-set list of splash screens, each with a sprite, audio clip and display time,
 * along with default display and fade times. Static getters expose these values by reading the one
 * registered instance. Awake registers the first instance in Singleton<PL_SplashScreenContainer>
 * and destroys any later duplicate. The getters return 0 or null while no instance is registered,
 * which is why the splash sequence waits for registration before reading them.
 */
using UnityEngine;
using PlatformLayer;



public class PL_SplashScreenContainer : MonoBehaviour
{
    /// <summary>
    /// Serializable so the array can be edited and saved in the Inspector; the per-item time is
    /// read by GetDisplayTime.
    /// </summary>
    [System.Serializable]
    public class PL_SplashScreenItem
    {
        public Sprite   m_SplashSprite;    
        public AudioClip m_SplashClip;
        public float m_SplashScreenTime;
    }

    public PL_SplashScreenItem[]    m_SplashItems;

    [Tooltip("[PL_DEBUG only] splash screens display for 0.5 seconds if this is ticked")]
    public bool m_FastBootDebug = true;
    public float m_SplashDefaultDisplayTime = 5.0f;
    public float m_SplashFadeTime = 0.5f;


    public static float GetDisplayTime(int iIndex)
    {
        // Returning 0 while unregistered makes a realtime wait built from this value end at once.
        if (null == Singleton<PL_SplashScreenContainer>.Instance)
        {
            return 0.0f;
        }

        // Indices past the end fall back to the default time; for example, with 3 items, index 3
        // returns m_SplashDefaultDisplayTime.
        if (Singleton<PL_SplashScreenContainer>.Instance.m_SplashItems.Length > iIndex)
        {
            return Singleton<PL_SplashScreenContainer>.Instance.m_SplashItems[iIndex].m_SplashScreenTime;
        }

        return Singleton<PL_SplashScreenContainer>.Instance.m_SplashDefaultDisplayTime;
    }

    public static float GetDefaultDisplayTime()
    {
        return null == Singleton<PL_SplashScreenContainer>.Instance ? 0.0f : Singleton<PL_SplashScreenContainer>.Instance.m_SplashDefaultDisplayTime;
    }

    public static float GetFadeTime()
    {
        return null == Singleton<PL_SplashScreenContainer>.Instance ? 0.0f : Singleton<PL_SplashScreenContainer>.Instance.m_SplashFadeTime;
    }

    public static int GetNumSplashes()
    {
        return null == Singleton<PL_SplashScreenContainer>.Instance ? 0 : Singleton<PL_SplashScreenContainer>.Instance.m_SplashItems.Length;
    }

    public static Sprite GetSplashSprite(int iIndex)
    {
        // Unlike GetDisplayTime, this does no bounds check, so the index must be below
        // GetNumSplashes.
        return null == Singleton<PL_SplashScreenContainer>.Instance ? null : Singleton<PL_SplashScreenContainer>.Instance.m_SplashItems[iIndex].m_SplashSprite;
    }

    public static AudioClip GetSplashAudioClip(int iIndex)
    {
        return null == Singleton<PL_SplashScreenContainer>.Instance ? null : Singleton<PL_SplashScreenContainer>.Instance.m_SplashItems[iIndex].m_SplashClip;
    }
    

    private void Awake()
    {
        this.CreateSingletonOrDestroyIfDuplicate();
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the slot, so destroying a rejected duplicate leaves
        // the live instance registered.
        if (this == Singleton<PL_SplashScreenContainer>.Instance)
        {
            Singleton<PL_SplashScreenContainer>.DestroyBySettingToNull();
        }
    }
}
