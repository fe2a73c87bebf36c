/*
 * Plays a fade-to-black and runs a stored action afterwards. showLoadingWithAction stores the
 * action, tells the menu audio to leave the menu and triggers the fade; finishedFade later waits
 * one second and invokes the action. loadCurrentBlurb copies the saved story blurb to the label
 * and to NetworkManager_Custom.loadInBlurb.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainMenuLoadingScreen : MonoBehaviour {

	public static MainMenuLoadingScreen shared;
	
	[HideInInspector]
	public UnityAction postFadeAction;

	[HideInInspector]
	public Animator anim;

	public Text loadInText;

	void Awake()
	{
		shared = this;
		anim = gameObject.GetComponent<Animator>();
	}

	void OnDestroyed()
	{
		if(shared == this)
		{
			shared = null;
		}
	}

	void Start () {
	}
	
	public void showLoadingWithAction(UnityAction action)
	{
		// Only the latest action is kept; a second call before finishedFade replaces the first.
		postFadeAction = action;

		//check if master overload sphere exists (will not exist if starting a multiplayer game)
		GameObject masterOverloadSphereObject = GameObject.Find ("MasterOverlordSphere_Menu");
		if (masterOverloadSphereObject != null)
		{
			MenuAudioController menuAudioControllerShared = masterOverloadSphereObject.GetComponent<MenuAudioController>();
			if ( menuAudioControllerShared != null)
			{
				menuAudioControllerShared.leaveMenu ();
			}
		}
		
		anim.SetTrigger("fadeToBlack");
	}

	public void resetScreen()
	{
		anim.SetTrigger("restart");
	}

	public void finishedFade()
	{
		StartCoroutine(waitBeforePerformingAction());
	}

	IEnumerator waitBeforePerformingAction()
	{
		yield return new WaitForSeconds(1);
		postFadeAction.Invoke();
	}


	public void loadCurrentBlurb()
	{
		StatusTracker status = GameSaveManager.Instance.GetStatusTracker ();

		// A null or empty blurb leaves both the label and the static blurb as they were.
		if(status.currentStoryBlurb != null && status.currentStoryBlurb != string.Empty)
		{
			string blurb = status.currentStoryBlurb;

			// Converts each two-character backslash-n sequence in the saved text into a real line
			// break.
			blurb = blurb.Replace("\\n", "\n");

			loadInText.text = blurb;
			NetworkManager_Custom.loadInBlurb = blurb;
		}
	}
}
