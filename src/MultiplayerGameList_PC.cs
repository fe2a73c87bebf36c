/*
 * Keeps the join-game list in step with either online lobbies or LAN discovery, depending on
 * listType. Switching the type clears every row and restarts the matching source: online asks the
 * Steam interface for lobbies, and LAN restarts discovery as a client. Those sources report back
 * through receivedOnlineGameListItem and receivedLanBroadcast, which add rows or refresh an
 * existing row by host address. A repeating maintenance pass drops LAN rows whose last broadcast
 * is older than the timeout and keeps lanGameAddresses and listItems matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Random = UnityEngine.Random;

public class MultiplayerGameList_PC : MonoBehaviour
{
    /// <summary>
    /// Seconds without a broadcast before a LAN row is removed; also the delay before the first
    /// maintenance pass.
    /// </summary>
    private const float listItemTimeout = 3;
    public CanvasGroup sortGroup;

    public MPListType listType;
    public List<MPJoinGameListItem_PC> listItems = new List<MPJoinGameListItem_PC>();
    /// <summary>
    /// Addresses of the LAN rows already shown, used to choose between inserting a row and
    /// refreshing one.
    /// </summary>
    public List<string> lanGameAddresses = new List<string>();
    public static MultiplayerGameList_PC shared;
    public GameObject gameListItem;
    public Transform listParent;

    // awake
    void Awake()
    {
        shared = this;
        // set timeouts
        InvokeRepeating("performMaintenanceOnGameList", listItemTimeout,1);
    }

    // public
    public void updateListForType(MPListType type)
    {
        listType = type;
        refreshList();
    }

    public void refreshList()
    {
        // Rows of the previous type are removed before the new source starts reporting.
        clearList();
        if (listType == MPListType.online)
        {
            refreshOnline();
            // Sorting is enabled only for the online list.
            sortGroup.interactable = true;
        }
        else
        {

            refreshLan();
            sortGroup.interactable = false;
        }
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    public void clearList()
    {
        // Destroy takes effect at the end of the frame, but both lists are emptied at once, so
        // later callbacks see no old rows.
        foreach (Transform trans in listParent)
        {
            Destroy(trans.gameObject);
        }
        lanGameAddresses.Clear();
        listItems.Clear();
    }

    void refreshOnline()
    {
        if (NetworkManager_Custom.netManager.discovery.running)
        {
            NetworkManager_Custom.netManager.discovery.StopBroadcast();
        }
        if (SteamInterface.shared != null)
        {
            SteamInterface.shared.fetchLobbies();
        }
    }

    void refreshLan()
    {
        if (NetworkManager_Custom.netManager.discovery.running)
        {
            NetworkManager_Custom.netManager.discovery.StopBroadcast();
        }
        // Discovery may not stop at once, so the restart waits in a coroutine.
        StartCoroutine(waitUntilSafeToStartupLanAgain());
    }

    IEnumerator waitUntilSafeToStartupLanAgain()
    {
        // Polls once per frame until the previous session has stopped; Initialize and
        // StartAsClient run only after that.
        while (NetworkManager_Custom.netManager.discovery.running)
        {
            yield return null;
        }
        NetworkManager_Custom.netManager.discovery.Initialize();
        NetworkManager_Custom.netManager.discovery.StartAsClient();

    }

    void performMaintenanceOnGameList()
    {
        // Rows are gathered first and removed afterwards, so listItems is not changed while it is
        // being indexed.
        List<MPJoinGameListItem_PC> itemsToRemove = new List<MPJoinGameListItem_PC>();
        for (int i = 0; i < listItems.Count; i++)
        {
            MPJoinGameListItem_PC item = listItems[i];
            if (item!=null)
            {
                if (item.canTimeOut)
                {
                    // For example, a last update at 10.0 s checked at 13.5 s gives 3.5 > 3, so the
                    // row goes; checked at 12.9 s it stays.
                    if (Time.realtimeSinceStartup - item.timeLastUpdated > listItemTimeout)
                    {
                        itemsToRemove.Add(item);
                    }
                }
            }
        }

        for (int i = 0; i < itemsToRemove.Count; i++)
        {
            // Dropping the address lets a later broadcast from that host insert a fresh row.
            lanGameAddresses.Remove(itemsToRemove[i].address);
            listItems.Remove(itemsToRemove[i]);
            Destroy(itemsToRemove[i].gameObject);
        }
    }

    // callbacks
    public void receivedOnlineGameListItem(string gameName, MultiplayerGameData gameData, CSteamID lobbyId)
    {
        // Lobby results that arrive after switching to LAN are dropped.
        if (listType == MPListType.online)
        {
            insertOnlineListItem(gameName,gameData,lobbyId);
        }
    }

    public void joinOnlineLobby(CSteamID lobbyId)
    {
        // The spinner stays until the join callback runs; that callback then moves the menu to the
        // lobby as a client.
        MenuSpinner.setLoadingForBehaviour(this);
        SteamInterface.shared.joinLobby(lobbyId, delegate
        {
            MultiplayerMenu_PC.shared.menuAnim.SetTrigger("Lobby");
            if (MultiplayerLobby_PC.shared != null)
            {
                MultiplayerLobby_PC.shared.type = LobbyType.client;
                MultiplayerLobby_PC.shared.initUI();
            }
            MenuSpinner.setFinishedLoadingForBehaviour(this);
        });
    }
    
    public void receivedLanBroadcast(string address, string data)
    {
        if (listType == MPListType.lan)
        {
            // A new address gets a row. A known one refreshes its row, and if this client is in
            // that host's LAN lobby, the preview and the lobby also get the host's data.
            if (lanGameAddresses.IndexOf(address) < 0)
            {
                insertLanListItem(address, data);
            }
            else
            {
                if (MultiplayerLobby_PC.shared.inRoom
                    && MultiplayerLobby_PC.shared.type == LobbyType.lanClient
                    && MultiplayerLobby_PC.shared.hostAddress == address)
                {
                    MultiplayerGameData gameData = NetworkManager_Custom.netManager.getGameDataFromBroadcastString(data);

                    MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData(gameData);
                    MultiplayerLobby_PC.shared.setReceivedDataFromHost(address, data, gameData);

                }
                // Only the first row with a matching address is refreshed; insertion keeps one row
                // per address.
                for (int i = 0; i < listItems.Count; i++)
                {
                    MPJoinGameListItem_PC item = listItems[i];
                    if (item.address == address)
                    {
                        item.setListItemForLanWithAddressAndData(address, data);
                        break;
                    }
                }
            }
        }
    }

    public void insertOnlineListItem(string gameName, MultiplayerGameData gameData, CSteamID lobbyId)
    {
        GameObject newListItem = Instantiate(gameListItem, Vector2.zero, Quaternion.identity) as GameObject;

        newListItem.transform.SetParent(listParent,false);
        newListItem.transform.localScale = new Vector3(1, 1, 1);

        MPJoinGameListItem_PC item = newListItem.GetComponent<MPJoinGameListItem_PC>();
        item.setListItemForOnlineWithAddressAndData(gameName, gameData, lobbyId);

        listItems.Add(item);
    }

    public void insertLanListItem(string address, string data)
    {
        lanGameAddresses.Add(address);

        GameObject newListItem = Instantiate(gameListItem, Vector2.zero, Quaternion.identity) as GameObject;
        newListItem.transform.SetParent(listParent, false);

        newListItem.transform.localScale = new Vector3(1, 1, 1);

        MPJoinGameListItem_PC item = newListItem.GetComponent<MPJoinGameListItem_PC>();
        // Only LAN rows can expire; online rows stay until the list is cleared.
        item.canTimeOut = true;
        item.setListItemForLanWithAddressAndData(address, data);

        listItems.Add(item);
    }
  
    public void joinLanLobby(string address, MultiplayerGameData gameData, string hostPort)
    {
        MultiplayerMenu_PC.shared.menuAnim.SetTrigger("Lobby");

        if (MultiplayerGamePreview.shared != null)
        {
           MultiplayerGamePreview.shared.setupUiFromMultiplayerGameData(gameData);
        }
        if (MultiplayerLobby_PC.shared != null)
        {
            MultiplayerLobby_PC.shared.type = LobbyType.lanClient;
            MultiplayerLobby_PC.shared.initUI();
            // Host address and port are stored after initUI runs, so initUI sees the lanClient
            // type but not yet the new host.
            MultiplayerLobby_PC.shared.hostAddress = address;
            MultiplayerLobby_PC.shared.hostPort = hostPort;
        }
    }
}
