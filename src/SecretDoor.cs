/*
 * Opens a door once its linked switches are hit, either in any order or, with sequenceLock,
 * strictly in list order. Start waits for the shared door controller, registers with it and points
 * each switch back at this door. Switches then report hits through switchTriggeredForActivator,
 * which drives the animator and opens the door. The controller can also open a door directly from
 * saved state, which marks its switches active with no sound and no new save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;


public class SecretDoor : MonoBehaviour
{
	public int doorId = 0;
	public bool shouldSaveStatus;
	public SecretDoorType type;
	public bool sequenceLock;
	public bool resetOnWrongSequence;
	public List<SecretDoorActivator> switches = new List<SecretDoorActivator>();

	Animator doorAnim;

	bool doorOpen;
	int numberOfActivatedSwitches;
	/// <summary>
	/// Index of the last switch hit in sequence; -1 means none yet.
	/// </summary>
	int currentActivatedIndex = -1;

	void Awake()
	{
		doorAnim = GetComponent<Animator> ();

	}

	void Start()
	{
		StartCoroutine (waitForSecretDoorRegisterToBeAvailable (() => {
			SecretDoorController.shared.addSecretDoorToRegister(this);
			
			for(int i = 0; i  < switches.Count; i++)
			{
				SecretDoorActivator sd = switches[i];
				if(sd != null)
				{
					sd.parentDoor = this;
				}
			}

		}));

	}


	/// <summary>
	/// Yields one frame at a time until the controller's Awake has set the shared instance, then
	/// runs the callback.
	/// </summary>
	IEnumerator waitForSecretDoorRegisterToBeAvailable(UnityEngine.Events.UnityAction act)
	{
		while (SecretDoorController.shared == null) {
			yield return false;
		}
		
		act ();
	}



	public bool switchTriggeredForActivator(SecretDoorActivator switcher)
	{
		int index = switches.IndexOf(switcher);

		// Example with three switches: hits on 0 and then 1 succeed, and a hit on 2 after that
		// opens the door. Hitting 2 first fails, and with resetOnWrongSequence the count and index
		// go back to -1 and lit switches are cleared. A switch not in the list gets index -1 and
		// always fails here.
		if (sequenceLock) {
			
			//check if trigger is correct index
			if (index == currentActivatedIndex + 1) {
				if (index == switches.Count - 1) {
					openDoor ();
					CollectibleRegistry.tryUpdateCollectibleStatus();
				}
				switchSuccess ();
				currentActivatedIndex ++;
				numberOfActivatedSwitches ++;
				return true;
			} else {
				if (resetOnWrongSequence) {
					numberOfActivatedSwitches = 0;
					currentActivatedIndex = -1;
					resetAllSwitchesIfNecessary ();
				}
				switchFailure ();
				return false;
			}

		} else {

			switchSuccess ();
			numberOfActivatedSwitches ++;
			if (numberOfActivatedSwitches == switches.Count) {
				openDoor();
				CollectibleRegistry.tryUpdateCollectibleStatus();
			}
			return true;
		}

	}


	public void switchSuccess()
	{
		doorAnim.SetTrigger ("success");
	}

	public void switchFailure()
	{
		doorAnim.SetTrigger ("fail");
	}


	public void resetAllSwitchesIfNecessary()
	{
		for (int i = 0; i < switches.Count; i++) {
			SecretDoorActivator sc = switches[i];
			if(sc != null)
			{
				sc.resetIfNecessary();
			}
		}
	}
	
	
	public void setOpenFromController()
	{
		doorOpen = true;
		
		doorAnim.SetBool("complete", true);
		
		for(int i = 0; i  < switches.Count; i++)
		{
			SecretDoorActivator sd = switches[i];
			if(sd != null)
			{
				sd.setActiveFromController();
			}
		}
		
	}
	

	public void openDoor()
	{
		doorOpen = true;

		doorAnim.SetBool("complete", true);

		SoundLoopController.controller.secretDoorOpenSuccess(type == SecretDoorType.target);

		if (shouldSaveStatus) 
		{
			SecretDoorController.shared.setDoorOpen(this);
		}

	}



}
