/// <summary>
/// Mirrors PL_UpdateFirst with post-event hooks and adds one for Awake: static callback lists run
/// from this component's Awake, Start, FixedUpdate, Update and LateUpdate. Subscribing and
/// unsubscribing lock on the type, and an empty list is skipped.
/// </summary>
public class PL_UpdateLast : UnityEngine.MonoBehaviour
{
    public delegate void delPostUnityEventCallback();

    /// <summary>
    /// Awake runs once per instance as soon as it is created or loaded, so only handlers subscribed
    /// by then are called; one added later waits for the next PL_UpdateLast instance to awake.
    /// </summary>
    private static delPostUnityEventCallback m_cOnPostAwake;
    public static event delPostUnityEventCallback Event_OnPostAwake
    {
        add { lock (typeof(PL_UpdateLast)) { m_cOnPostAwake += value; } }
        remove { lock (typeof(PL_UpdateLast)) { m_cOnPostAwake -= value; } }
    }

    /// <summary>
    /// Shared across instances like every list here, so each PL_UpdateLast in the scene calls the
    /// same handlers.
    /// </summary>
    private static delPostUnityEventCallback m_cOnPostStart;
    public static event delPostUnityEventCallback Event_OnPostStart
    {
        add { lock (typeof(PL_UpdateLast)) { m_cOnPostStart += value; } }
        remove { lock (typeof(PL_UpdateLast)) { m_cOnPostStart -= value; } }
    }

    private static delPostUnityEventCallback m_cOnPostFixedUpdate;
    public static event delPostUnityEventCallback Event_OnPostFixedUpdate
    {
        add { lock (typeof(PL_UpdateLast)) { m_cOnPostFixedUpdate += value; } }
        remove { lock (typeof(PL_UpdateLast)) { m_cOnPostFixedUpdate -= value; } }
    }

    private static delPostUnityEventCallback m_cOnPostUpdate;
    public static event delPostUnityEventCallback Event_OnPostUpdate
    {
        add { lock (typeof(PL_UpdateLast)) { m_cOnPostUpdate += value; } }
        remove { lock (typeof(PL_UpdateLast)) { m_cOnPostUpdate -= value; } }
    }

    private static delPostUnityEventCallback m_cOnPostLateUpdate;
    public static event delPostUnityEventCallback Event_OnPostLateUpdate
    {
        add { lock (typeof(PL_UpdateLast)) { m_cOnPostLateUpdate += value; } }
        remove { lock (typeof(PL_UpdateLast)) { m_cOnPostLateUpdate -= value; } }
    }

    #region Monobehaviours
    private void Awake()
    {
        if (m_cOnPostAwake != null)
        {
            // Handlers run in the order they were added, inside Unity's Awake call; an exception
            // in one stops the rest.
            m_cOnPostAwake();
        }
    }

    private void Start()
    {
        if (m_cOnPostStart != null)
        {
            m_cOnPostStart();
        }
    }

    private void FixedUpdate()
    {
        if (m_cOnPostFixedUpdate != null)
        {
            m_cOnPostFixedUpdate();
        }
    }

    private void Update()
    {
        if (m_cOnPostUpdate != null)
        {
            m_cOnPostUpdate();
        }
    }

    private void LateUpdate()
    {
        if (m_cOnPostLateUpdate != null)
        {
            m_cOnPostLateUpdate();
        }
    }
    #endregion
}
