/*
 * A pooled ricochet effect that returns itself to the controller 0.5 seconds after each enable.
 */
using UnityEngine;
using System.Collections;

public class RicochetTimedReset : MonoBehaviour {

	public Animation thisAnim;
	private IEnumerator resetRoutine;

	void Awake(){
		thisAnim = GetComponent<Animation> ();
	}

	void OnEnable () {
		// Re-enabling before the timer ends cancels the old timer, so a single return is ever
		// pending.
		if(resetRoutine != null){
			StopCoroutine(resetRoutine);
		}
		resetRoutine = setAsReusable();
		StartCoroutine (resetRoutine);
	}

	IEnumerator setAsReusable () {
		yield return new WaitForSeconds (0.5f);
		ProjectilesInSceneController.controller.setRicochetAvailable (this);
	}

}
