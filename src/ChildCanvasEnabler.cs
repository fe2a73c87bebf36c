/*
 * setShouldShow only records the wanted state. Update applies it to the child every frame, so a
 * change takes effect on the next Update, and the child is forced back to that state if something
 * else toggles it.
 */
using UnityEngine;
using System.Collections;

public class ChildCanvasEnabler : MonoBehaviour {

	public Transform childTransform;
	
	[HideInInspector]public bool shouldShow;
	
		[HideInInspector]public bool lastCommandNeedsActivation;

	public void setShouldShow (bool shouldShowSet) {
		lastCommandNeedsActivation = true;
		shouldShow = shouldShowSet;
	}
	
	void Update () {
	
		
		if (shouldShow != childTransform.gameObject.activeInHierarchy) {
			childTransform.gameObject.SetActive (shouldShow);
			lastCommandNeedsActivation = false;
		}
	}
	
	private IEnumerator waitBeforeSelectingRightGameObject () {
		
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0;
		float time = 1;
		while (timer < time) {
		
			timer += Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		
		}
		
	}
	
}
