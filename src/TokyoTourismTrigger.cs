/*
 * A clickable tourism spot that waits for the tourism controller and registers itself with it. On
 * a first-time click it shows its localized name in the canvas's secret-found group and fires that
 * animation.
 */
using UnityEngine;
using System.Collections;

public class TokyoTourismTrigger : MonoBehaviour {

	public int triggerId;

	public bool hasBeenClicked;

	// Use this for initialization
	IEnumerator Start () {
		// Start runs as a coroutine so registration waits frame by frame until the controller
		// singleton exists.
		while(TokyoTourismController.shared == null) {
			yield return null;
		}
		TokyoTourismController.shared.addTriggerToList(this);
	}

	public void wasClicked() {
		
		// The controller's answer decides first click versus repeat, and only a first click sets
		// the flag and updates the UI.
		if(TokyoTourismController.shared.setTriggerClicked(this)) {
			hasBeenClicked = true;
			if(TrackaCatCanvasController.controller != null) {
				Transform secretNameText = TrackaCatCanvasController.controller.transform.FindChild("SecretFoundGroup/NameText");
				if(secretNameText != null) {
					secretNameText.GetComponent<UnityEngine.UI.Text>().text = getTourismName();
					TrackaCatCanvasController.controller.setAnimationTrigger("secretFound");
				}
			}
			Debug.Log("\"" + getTourismName() + "\" clicked first time");
		} else {
			Debug.Log("\"" + getTourismName() + "\" clicked - not first time");
		}
	}

	public string getTourismName() {
		if(LocalizableStrings.shared != null) {
			// The id is zero-padded to two digits, so triggerId 7 looks up the code ending in _07.
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_Awards_01_" + triggerId.ToString("D2"));
		}
		return "TOURISM LOCALE_ERR";
	}
}
