/*
 * Drives a tank's emotion display. It keeps the current EmotionState and, on each change, fires
 * the same named trigger on two Animators: the one on the sibling "EmotionalMarker" object and the
 * one on the on-screen marker registered for this transform. Awake finds the sibling animator,
 * Start registers a logicMini or maxLogic marker depending on isLogicMini, and OnDestroy
 * unregisters it. Every setter and setState does nothing when the requested state is already
 * current, so repeated calls fire no extra triggers.
 */
using UnityEngine;
public class TankEmotionController : MonoBehaviour
{ 
	/// <summary>
	/// Chooses the marker type in Start; only the maxLogic path looks for a health bar.
	/// </summary>
	public bool isLogicMini;
	
    private Animator emotionAnim;
	[HideInInspector]
	public EmotionState state;
	[HideInInspector]
	public GuiMarker guiMarker;
	[HideInInspector]
	public Animator healthBarAnim;
	
	//Use this for initialization
	void Awake ()
	{
        // The marker is a sibling under the parent, so this requires a parent transform.
        emotionAnim = transform.parent.FindChild ("EmotionalMarker").GetComponent<Animator> ();
	}
	
	void Start()
	{
		if (isLogicMini)
		{
			guiMarker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.logicMini, transform);
		}
		else
		{
			guiMarker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.maxLogic, transform);
			
			//if this is a max logic tank, also get the health bar.
			if (guiMarker != null)
			{
				Transform healthBarTrans = guiMarker.transform.FindChild("HealthBarGroup");
				if (healthBarTrans!= null)
				{
					healthBarAnim = healthBarTrans.GetComponent<Animator>();
				}
			}
		}
	}
	
	void OnDestroy()
	{
		// Skips unregistering when no manager instance exists any more.
		if (OnScreenMarkerManager.manager != null)
		{
			OnScreenMarkerManager.manager.removeMarker(transform);
		}
	}
	
	public void setChill()
	{
		// Unlike the other setters, this one also waits for the animator to be initialized; until
		// then state is left unchanged, so a later call can still apply Chill.
		if (emotionAnim != null && emotionAnim.isInitialized && state != EmotionState.chill)
		{
			state = EmotionState.chill;
			emotionAnim.SetTrigger("Chill");
			guiMarker.anim.SetTrigger("Chill");
		}
	}

	public void setSearching()
	{
		if (emotionAnim != null && state != EmotionState.searching)
		{
			state = EmotionState.searching;
			emotionAnim.SetTrigger("Searching");
			guiMarker.anim.SetTrigger("Searching");
		}
	}
	
	public void setScanning()
	{
		if (emotionAnim != null && state != EmotionState.scanning)
		{
			state = EmotionState.scanning;
			emotionAnim.SetTrigger("Scanning");
			guiMarker.anim.SetTrigger("Scanning");
		}
	}

    public void setAggro()
	{
        if (emotionAnim != null && state != EmotionState.aggro)
		{
            state = EmotionState.aggro;
			emotionAnim.SetTrigger ("Aggro");
			guiMarker.anim.SetTrigger("Aggro");
		}
	}
    
	public void setProtective()
	{
		if (emotionAnim != null && state != EmotionState.protective)
		{
			state = EmotionState.protective;
			emotionAnim.SetTrigger("Protective");
			guiMarker.anim.SetTrigger("Protective");
		}
	}
	
	public void setSpotting()
	{
		if (emotionAnim != null && state != EmotionState.spotting)
		{
			state = EmotionState.spotting;
			emotionAnim.SetTrigger("Spotting");
			guiMarker.anim.SetTrigger("Spotting");
		}
	}
	
	public void setDead()
	{
		if (emotionAnim != null && state != EmotionState.dead)
		{
			state = EmotionState.dead;
			emotionAnim.SetTrigger("Dead");
			guiMarker.anim.SetTrigger("Dead");
		}
	}
	
	/// <summary>
	/// For example, setState(aggro) while state is chill stores aggro and fires "Aggro" on both
	/// animators, and a second setState(aggro) does nothing.
	/// </summary>
	public void setState(EmotionState nextState)
	{
		if (emotionAnim != null && nextState != state )
		{
			state = nextState;
			switch (state)
			{
				case EmotionState.chill:
					emotionAnim.SetTrigger("Chill");
					guiMarker.anim.SetTrigger("Chill");
					break;
				case EmotionState.searching:
					emotionAnim.SetTrigger("Searching");
					guiMarker.anim.SetTrigger("Searching");
					break;
				case EmotionState.aggro:
					emotionAnim.SetTrigger("Aggro");
					guiMarker.anim.SetTrigger("Aggro");
					break;
				case EmotionState.scanning:
					emotionAnim.SetTrigger("Scanning");
					guiMarker.anim.SetTrigger("Scanning");
					break;
				case EmotionState.protective:
					emotionAnim.SetTrigger("Protective");
					guiMarker.anim.SetTrigger("Protective");
					break;
				case EmotionState.spotting:
					emotionAnim.SetTrigger("Spotting");
					guiMarker.anim.SetTrigger("Spotting");
					break;
				case EmotionState.dead:
					emotionAnim.SetTrigger("Dead");
					guiMarker.anim.SetTrigger("Dead");
					break;
				// A value outside the listed cases is still stored in state but plays the Dead
				// triggers.
				default:
					emotionAnim.SetTrigger ("Dead");
					guiMarker.anim.SetTrigger("Dead");
					break;

			}
		}
	}
	

}
