/*
 * A pooled muzzle-burst effect. Each time it is enabled it plays a random muzzle sound and its
 * animation. After 1.3 seconds it silences the audio source and gives itself back to the
 * controller's pool for weaponUsed, marked as a player burst or not.
 */
using UnityEngine;
using System.Collections;

public class BulletBurstTimedReset : MonoBehaviour {

	public bool isPlayerBurst;
	public Animation thisAnim;
	public Weapon weaponUsed;
	public Vector3 hideSpot;
	public MuzzleSound muzzleScript;
	public bool shouldWaitForInit;

	private bool hasInit;

	void Awake(){
		thisAnim = GetComponent<Animation> ();
		muzzleScript = GetComponent<MuzzleSound>();
	}

	void OnEnable(){
		StartCoroutine (setAsReusable ());
		if(muzzleScript){
			muzzleScript.source.enabled = true;
			muzzleScript.playRandom();
		}
		if(thisAnim){
			thisAnim.Play();
		}
	}

	IEnumerator setAsReusable () {
		yield return new WaitForSeconds (1.3f);
		if(muzzleScript){
			muzzleScript.source.enabled = false;
		}
		ProjectilesInSceneController.controller.setBurstForWeaponAvailable (weaponUsed, isPlayerBurst, this);
	}

}
