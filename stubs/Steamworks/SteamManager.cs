// Stand-in for Steamworks.NET's SteamManager script (global namespace, as in the game): it starts
// the Steam API on first use, survives scene loads and runs the Steam callbacks each frame.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    static SteamManager Instance
    {
        get { return s_instance != null ? s_instance : new GameObject("SteamManager").AddComponent<SteamManager>(); }
    }

    public static bool Initialized { get { return Instance.m_bInitialized; } }

    void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }

    void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }
}
