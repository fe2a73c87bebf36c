/// <summary>
/// Keeps static callback lists that run when this component's Start, FixedUpdate, Update or
/// LateUpdate runs, giving other code a hook tied to this object's own Unity event calls.
/// Subscribing and unsubscribing lock on the type, while invoking does not lock and skips an empty
/// list.
/// </summary>
public class PL_UpdateFirst : UnityEngine.MonoBehaviour
{
    public delegate void delPreUnityEventCallback();

    /// <summary>
    /// Static, so every PL_UpdateFirst instance invokes the same handlers; with two instances in a
    /// scene each handler runs twice per frame.
    /// </summary>
    private static delPreUnityEventCallback m_cOnPreStart;
    public static event delPreUnityEventCallback Event_OnPreStart
    {
        add { lock(typeof(PL_UpdateFirst)) { m_cOnPreStart += value; } }
        remove { lock (typeof(PL_UpdateFirst)) { m_cOnPreStart -= value; } }
    }

    private static delPreUnityEventCallback m_cOnPreFixedUpdate;
    public static event delPreUnityEventCallback Event_OnPreFixedUpdate
    {
        add { lock (typeof(PL_UpdateFirst)) { m_cOnPreFixedUpdate += value; } }
        remove { lock (typeof(PL_UpdateFirst)) { m_cOnPreFixedUpdate -= value; } }
    }

    private static delPreUnityEventCallback m_cOnPreUpdate;
    public static event delPreUnityEventCallback Event_OnPreUpdate
    {
        add { lock (typeof(PL_UpdateFirst)) { m_cOnPreUpdate += value; } }
        remove { lock (typeof(PL_UpdateFirst)) { m_cOnPreUpdate -= value; } }
    }

    private static delPreUnityEventCallback m_cOnPreLateUpdate;
    public static event delPreUnityEventCallback Event_OnPreLateUpdate
    {
        add { lock (typeof(PL_UpdateFirst)) { m_cOnPreLateUpdate += value; } }
        remove { lock (typeof(PL_UpdateFirst)) { m_cOnPreLateUpdate -= value; } }
    }

    #region Monobehaviours
    private void Start()
    {
        if (m_cOnPreStart != null)
        {
            // A handler may unsubscribe itself here, as the localisation manager's OnPreStart
            // does; this call still runs the list as it stood when invoked, and later Starts no
            // longer include it.
            m_cOnPreStart();
        }
    }

    private void FixedUpdate()
    {
        if (m_cOnPreFixedUpdate != null)
        {
            m_cOnPreFixedUpdate();
        }
    }

    private void Update()
    {
        if (m_cOnPreUpdate != null)
        {
            m_cOnPreUpdate();
        }
    }

    private void LateUpdate()
    {
        if (m_cOnPreLateUpdate != null)
        {
            m_cOnPreLateUpdate();
        }
    }
    #endregion
}
