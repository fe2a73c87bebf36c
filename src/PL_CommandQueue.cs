using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs queued coroutines one after another, one step per Pump. A command that finishes frees the
/// queue, and the next one starts on the following Pump.
/// </summary>
public class PL_CommandQueue
{
    Queue<IEnumerator> m_qPendingCommands;
    IEnumerator m_enuActiveCommand;

    public PL_CommandQueue( int iInitialCapacity )
    {
        m_qPendingCommands = new Queue<IEnumerator>( iInitialCapacity );
    }

    public void AddCommand( IEnumerator enuCommand )
    {
        m_qPendingCommands.Enqueue( enuCommand );
    }

    /// <summary>
    /// Hands back the command in progress (null if none) and forgets it and everything queued.
    /// </summary>
    public IEnumerator GetActiveCommandAndResetQueue()
    {
        IEnumerator enuActive = m_enuActiveCommand;
        m_enuActiveCommand = null;
        m_qPendingCommands.Clear();
        return enuActive;
    }

    public void Pump()
    {
        if ( null == m_enuActiveCommand )
        {
            if ( 0 == m_qPendingCommands.Count )
                return;
            m_enuActiveCommand = m_qPendingCommands.Dequeue();
        }

        // A command may reset the queue while it runs, so only clear it if it is still the active one.
        IEnumerator enuStepped = m_enuActiveCommand;
        if ( false == enuStepped.MoveNext() && m_enuActiveCommand == enuStepped )
            m_enuActiveCommand = null;
    }
}
