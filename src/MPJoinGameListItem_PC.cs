/*
 * Fills one row of the join-game list, either from a LAN discovery broadcast string or from online
 * lobby data, and points the row's button at joining that game through the shared game list. Awake
 * caches the child text fields and the button, so both setters rely on Awake having run first. The
 * LAN setter stamps the time of each update, and the list's maintenance pass reads that stamp to
 * expire rows whose host has stopped broadcasting.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using Steamworks;
public class MPJoinGameListItem_PC :MonoBehaviour
{
    private Text gameName;
    private Text mapName;
    private Text civCount;
    private Text playerCount;
    private Text modeText;
    private Text statusText;
    private Button thisBut;
    public string address;
    public string gameGuid;
    public MultiplayerGameData gameData = new MultiplayerGameData();

    /// <summary>
    /// Set true only for LAN rows, by the list; rows left false are never removed by the timeout
    /// pass.
    /// </summary>
    public bool canTimeOut;
    /// <summary>
    /// realtimeSinceStartup of the last LAN data received, compared against the list's three-second
    /// timeout.
    /// </summary>
    public float timeLastUpdated;

    // awake
    private void Awake()
    {
        gameName = transform.Find("Text_GameName").GetComponent<Text>();
        mapName = transform.Find("Text_MapName").GetComponent<Text>();
        civCount = transform.Find("Text_CivCount").GetComponent<Text>();
        playerCount = transform.Find("Text_PlayerCount").GetComponent<Text>();
        modeText = transform.FindChild("Mode_Wrapper/Text_Mode").GetComponent<Text>();
        statusText = transform.FindChild("Status_Wrapper/Text_Status").GetComponent<Text>();
        thisBut = GetComponent<Button>();
    }
    
    // public
    public void setListItemForLanWithAddressAndData(string add, string dataString)
    {
        // This setter runs again for every repeat broadcast from the same address, so this stamp
        // is what keeps the row alive.
        timeLastUpdated = Time.realtimeSinceStartup;

        // Field 2 is the host port and field 3 the '|'-separated game string. For example,
        // "a:b:7777:MyGame|6|..." gives port "7777" and gameString "MyGame|6|...". A ':' inside
        // the game name would split the string further and cut gameString short.
        string[] splitData = dataString.Split(':');
        address = add;
        string port = splitData[2];
        string gameString = splitData[3];

        string[] s = gameString.Split('|');

        gameName.text = s[0];
        civCount.text = s[1];

        string modeString = s[2];
        // Convert.ToInt16 throws a FormatException on a non-numeric field, so a malformed
        // broadcast stops the update here.
        int mode = Convert.ToInt16(modeString);

        string statusString = s[9];

        var localisationManager = PLManager.Get().LocalisationManager;
        string modeDisplayString = string.Empty;
        // Only mode value 4 picks the first label; every other value picks the second.
        if ( mode == 4 )
        {
            modeDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_MainMenu_2_15");
        }
        else
        {
            modeDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_MainMenu_2_14");
        }

        modeText.text = modeDisplayString;

        int statusInt = Convert.ToInt16(statusString);
        string statusDisplayString = string.Empty;
        // Full, in-game and closed lobbies disable the button. An unknown value leaves
        // interactable as it was and the status label empty.
        switch ((LobbyGameStatus)statusInt)
        {
            case LobbyGameStatus.inGame:
                thisBut.interactable = false;
                statusDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_18");
                break;
            case LobbyGameStatus.inLobbyFull:
                thisBut.interactable = false;
                statusDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_19");
                break;
            case LobbyGameStatus.inLobby:
                thisBut.interactable = true;
                statusDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_20");
                break;
            case LobbyGameStatus.closed:
                thisBut.interactable = false;
                statusDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_Rnd3_MP_00_21");
                break;
            default:
                break;
        }
        statusText.text = statusDisplayString;
        
        gameData = NetworkManager_Custom.netManager.getGameDataFromBroadcastString(dataString);
        mapName.text = Convert.ToString(MultiplayerGameSettings.shared.getMapForMapDesignation(gameData.eMapCode).getLocalisedDisplayName());
        playerCount.text = "-";

        // The same row is refilled on each broadcast, so the old listener is removed first;
        // otherwise one click would join several times.
        thisBut.onClick.RemoveAllListeners();
        // The closure reads the gameData field when clicked, so it uses the latest broadcast data,
        // together with the port from this call.
        thisBut.onClick.AddListener(delegate () {
            MultiplayerGameList_PC.shared.joinLanLobby(add, gameData, port);
        });
    }

    public void setListItemForOnlineWithAddressAndData(string nameString, MultiplayerGameData gameData, CSteamID lobbyId)
    {
        gameName.text = nameString;
        civCount.text = gameData.iCivCount.ToString();

        MapCode code = gameData.eMapCode;
        var localisationManager = PLManager.Get().LocalisationManager;
        string modeDisplayString = string.Empty;
        // Online rows pick the mode label from the map code rather than from a numeric mode field.
        if ( code == MapCode.MainArea )
        {
            modeDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_MainMenu_2_15");
        }
        else
        {
            modeDisplayString = localisationManager.GetLocalisedStringForStringID("VELVELOR_MainMenu_2_14");
        }
        modeText.text = modeDisplayString;

        statusText.text = string.Empty;
        mapName.text = Convert.ToString(MultiplayerGameSettings.shared.getMapForMapDesignation(gameData.eMapCode).getLocalisedDisplayName());
        playerCount.text = "-";
        thisBut.onClick.AddListener(delegate () {
            MultiplayerGameList_PC.shared.joinOnlineLobby(lobbyId);
        });
    }
}
