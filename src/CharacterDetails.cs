/*
 * Gives a networked character a display name and a localised type label. When the local player's
 * object starts, its client sends the chosen name and custom data to the server, which sets the
 * synced name and adds the player to the scoreboard. When the object is destroyed, the server
 * takes the player back off the scoreboard unless it was flagged first. In Start, the server
 * spawns the object if nothing observes it yet, a random name is drawn if none is set, and the
 * type label comes from the faction or from agentType.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CharacterDetails : NetworkBehaviour {

	/// <summary>
	/// Set on the server and copied to clients, so a name set in CmdSetCharName is seen on every
	/// client.
	/// </summary>
	[SyncVar]
	public string charName;
	public AgentType agentType;
	public string type;
	/// <summary>
	/// When true, destroying the object leaves the scoreboard entry in place.
	/// </summary>
	[HideInInspector]
	public bool markedForDeletion;

    public override void OnStartLocalPlayer(){
        CmdSetCharName(ApplicationModel.multiplayerPlayerName, netId, ApplicationModel.playerCustomData);
    }

    public override void OnNetworkDestroy(){
        // Only the server changes the scoreboard, so clients skip this even when the flag is
        // false.
        if(!markedForDeletion && isServer){
            ScoreBoard.shared.removePlayer(netId);
        }
    }
		
	void Start () {
        if (NetworkServer.active){
            // An object with no observers has not been sent to clients yet, so it is spawned here;
            // one that already has observers is left alone.
            if (GetComponent<NetworkIdentity>().observers == null || GetComponent<NetworkIdentity>().observers.Count == 0){
                NetworkServer.Spawn(gameObject);
            }
        }
        //if we don't have a randomly generated name.
        if (charName == null || charName == string.Empty) {
			charName = NameBank.getRandomName ();
		}
		// Bots take their label from the FactionDetails on the Armature child; if the child or the
		// component is missing, they get the gangster label.
		if (agentType == AgentType.bot) {
			//find the representation.
			Transform agentModelTransform = transform.FindChild("Armature");
			if (agentModelTransform != null) {
				FactionDetails faction = agentModelTransform.GetComponent<FactionDetails>();
				if(faction != null){
					//get the faction's string details.
					type = getLocalisedAgentTypeStringForFaction(faction.faction);
				}
				else{
					type = getLocalisedAgentTypeStringForType(AgentType.gangster);
				}
			}else {
				type = getLocalisedAgentTypeStringForType (AgentType.gangster);
			}
		} else {
			type = getLocalisedAgentTypeStringForType (agentType);
		}
    }
		
	public string getLocalisedAgentTypeStringForFaction(Faction factionToGet){
		if (LocalizableStrings.shared != null) {
			// The key is the prefix plus the enum's integer value, so faction 3 looks up
			// "VELVELOR_FACTIONAGENT_3". Without a string table the enum name is shown.
			string stringKey = "VELVELOR_FACTIONAGENT_" + (int)factionToGet;
			string stringToReturn = LocalizableStrings.shared.getStringForStringCode (stringKey);
			return stringToReturn;
		} else {
			return factionToGet.ToString ();
		}
	}

	public string getLocalisedAgentTypeStringForType(AgentType typeToGet){
		if (LocalizableStrings.shared != null) {
			// Same key scheme as the faction lookup with a different prefix, so AgentType value 2
			// looks up "VELVELOR_AGENTTYPE_2".
			string stringKey = "VELVELOR_AGENTTYPE_" + (int)typeToGet;
			string stringToReturn = LocalizableStrings.shared.getStringForStringCode (stringKey);
			return stringToReturn;
		} else {
			return typeToGet.ToString ();
		}
	}



    /// <summary>
    /// Called from the owning client but runs on the server, where the SyncVar assignment spreads
    /// to clients before the scoreboard entry is added.
    /// </summary>
    [Command]
    void CmdSetCharName(string netCharName, NetworkInstanceId id, string newPlayerCustomData) {
        charName = netCharName;
        ScoreBoard.shared.addPlayer(netCharName,netId, newPlayerCustomData);
    }

    [Command]
    void CmdRemovePlayer(NetworkInstanceId id) {
        ScoreBoard.shared.removePlayer(netId);
    }
}
