/*
 * Shows short-lived speech bubbles, built from a blue or pink prefab, that follow a transform.
 * Each bubble is created off-screen, configured through its DialoguePopup, parented under this
 * canvas and tracked in activeBubbles. After timeShown seconds its "show" bool is cleared, and two
 * seconds later it is destroyed and removed. removeAllBubbles destroys every tracked bubble at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
public class PopupDialogCanvas : MonoBehaviour 
{
	public  static PopupDialogCanvas shared;
	public  GameObject blueSpeechBubble;
	public  GameObject pinkSpeechBubble;
	private Camera     mainCam;
	private List<GameObject> activeBubbles = new List<GameObject>();
	
	private RectTransform canvasRect;
	
	void Awake(){
		shared = this;
		mainCam = Camera.main;
		canvasRect = GetComponent<RectTransform>();
	}
	
	public void showBubbleForText(string titleToShow, string textToShow, bool isBlue, float timeShown, Transform transToFollow, Vector3 offset){
		GameObject bubbleToCreate = Instantiate((isBlue) ? blueSpeechBubble : pinkSpeechBubble, (Vector2)new Vector2(-5000,-5000), Quaternion.identity) as GameObject; 
		activeBubbles.Add(bubbleToCreate);
		
		DialoguePopup bubblePopUp = bubbleToCreate.GetComponent<DialoguePopup>(); 
		bubblePopUp.camToTrackBubble = mainCam;
		bubblePopUp.bubbleOffset = offset;
		bubblePopUp.transformToFollow = transToFollow;
		bubblePopUp.anim.SetBool("show",true);
		bubblePopUp.dialogText.text = textToShow;
		bubblePopUp.dialogTitle.text = titleToShow;
		bubblePopUp.canvasRect = canvasRect;
		bubbleToCreate.transform.SetParent(canvasRect);
		StartCoroutine(waitBeforeContinuing(timeShown, () => {
			// A bubble already destroyed by removeAllBubbles has a destroyed Animator, which Unity
			// compares equal to null, so this step is skipped for it.
			if (bubblePopUp.anim != null){
				bubblePopUp.anim.SetBool("show",false);
				StartCoroutine(waitBeforeContinuing(2.0f, () => {
					activeBubbles.Remove(bubbleToCreate);
					Destroy(bubbleToCreate);
				}));
			}
		}));
	}
	
	public void removeAllBubbles(){
		for (int i = 0; i < activeBubbles.Count; i++){
			if (activeBubbles[i] != null){
				Destroy(activeBubbles[i]);
			}
		}
		activeBubbles.Clear();
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled time, so these waits stall while Time.timeScale is 0.
	/// </summary>
	private IEnumerator waitBeforeContinuing(float timeToWait, UnityAction finishedAction){
		yield return new WaitForSeconds(timeToWait);
		if (finishedAction != null){
			finishedAction();
		}
		yield break;
	}
}
