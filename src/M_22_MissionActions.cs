/*
 * Completion plays the bikes animation with the cinematic camera on bikeToFollow. A coroutine
 * releases the camera after 6 seconds and completes the mission 2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class M_22_MissionActions : MissionActions 
{
	#region Editor Fields

	public Animator bikesAnimator;
	public GameObject bikeToFollow;

	#endregion Editor Fields

	#region Public Methods

	public override void completeMission()
	{
		bikesAnimator.gameObject.SetActive(true);
		bikesAnimator.SetTrigger("startAnim");

		PlayerRotation.current.cinematicCameraObject = bikeToFollow;
		PlayerRotation.current.cinematicCameraActive = true;

		StartCoroutine(waitBeforeEndingMission());
	}

	#endregion Public Methods

	#region Private Methods

	/// <summary>
	/// Base completion lands 8 seconds after completeMission: 6 seconds following the bike plus 2
	/// seconds after release.
	/// </summary>
	IEnumerator waitBeforeEndingMission()
	{
		yield return new WaitForSeconds(6f);

		PlayerRotation.current.cinematicCameraActive = false;
		PlayerRotation.current.cinematicCameraObject = null;

		yield return new WaitForSeconds(2f);
		
		base.completeMission();
	}

	#endregion Private Methods
}
