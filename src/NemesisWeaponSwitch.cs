using UnityEngine;

/// <summary>A nemesis's weapons (models under his hands): changeToWeapon shows the one of the index and hides the others.</summary>
public class NemesisWeaponSwitch : MonoBehaviour {

	public GameObject[] weaponObjects = new GameObject[0];
	[HideInInspector]
	public int currentWeapon = -1;

	public void changeToWeapon(int newWeapon){
		currentWeapon = newWeapon;
		for (int i = 0; i < weaponObjects.Length; i++) {
			if (weaponObjects [i] != null) {
				weaponObjects [i].SetActive (i == newWeapon);
			}
		}
	}
}
