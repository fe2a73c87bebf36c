/*
 * On Awake, passes this transform to the projectile controller, when one exists, to populate its
 * dictionaries.
 */
using UnityEngine;

public class PrePooledWeapons : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		if(ProjectilesInSceneController.controller != null) {
			ProjectilesInSceneController.controller.useLoadedSceneToPopulateDictionaries(transform);
		}
	}
}
