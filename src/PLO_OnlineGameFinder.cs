using System.Collections.Generic;
using PlatformLayer;
using UnityEngine;

/// <summary>
/// Lists the online game sessions that the platform offers to join. A fetch runs over one update;
/// on Steam the platform layer offers no game sessions (Steam lobbies go through SteamInterface),
/// so a fetch succeeds with an empty list.
/// </summary>
public class PLO_OnlineGameFinder : MonoBehaviour
{
    public enum EFilter
    {
        Friends
    }

    public enum EStatus
    {
        Idle,
        Fetching,
        Success
    }

    public enum EUpdateReturn
    {
        Success
    }

    public delegate void CBOnGamesUpdated( PLO_OnlineGameFinder cGameList, EUpdateReturn eUpdateReturned, string strErrorMessage );

    public EStatus CurrentStatus { get; private set; }

    List<PLO_OnlineSessionDescriptor> m_lstGames = new List<PLO_OnlineSessionDescriptor>();
    CBOnGamesUpdated m_fnCBOnFetchCompleted;

    private void Awake()
    {
        UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLO_OnlineGameFinder>( this );
    }

    public bool CanCurrentlyGetGames()
    {
        return CurrentStatus != EStatus.Fetching;
    }

    public void GetGamesAsync( EFilter eFilter, CBOnGamesUpdated fnCBOnCompleted )
    {
        m_lstGames.Clear();
        m_fnCBOnFetchCompleted = fnCBOnCompleted;
        CurrentStatus = EStatus.Fetching;
    }

    public int GetNumberOfGames()
    {
        return m_lstGames.Count;
    }

    public PLO_OnlineSessionDescriptor GetGame( int iIndex )
    {
        return m_lstGames[iIndex];
    }

    void Update()
    {
        if ( CurrentStatus != EStatus.Fetching )
            return;

        CurrentStatus = EStatus.Success;
        CBOnGamesUpdated fnCB = m_fnCBOnFetchCompleted;
        m_fnCBOnFetchCompleted = null;
        if ( null != fnCB )
            fnCB( this, EUpdateReturn.Success, string.Empty );
    }
}
