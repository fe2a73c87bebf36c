/*
 * Calls a one-shot callback when the agent's collider is clicked, then clears it so later clicks
 * only log.
 */
using UnityEngine;

public class AgentClickedScript : MonoBehaviour {

	public UnityEngine.Events.UnityAction clickedEvent;

	void OnMouseDown(){
		agentWasClicked();
	}

	public virtual void agentWasClicked(){
	
		Debug.Log ("agent was clicked");

		if (clickedEvent != null) {
			clickedEvent ();
			clickedEvent = null;
		}

	
	}

}
