using UnityEngine;

/// <summary>An enforcer's drawn weapon: shown when he pulls it out, hidden when he dies or puts it away.</summary>
public class AgentEnforcerWeaponSwitch : MonoBehaviour {

	public GameObject weaponObject;
	[HideInInspector]
	public bool weaponIsOut;

	private Animator animator;

	void Awake(){
		animator = GetComponent<Animator> ();
	}

	public void pullOutWeapon(){
		weaponIsOut = true;
		if (weaponObject) {
			weaponObject.SetActive (true);
		}
		if (animator) {
			animator.SetBool ("weaponOut", true);
		}
	}

	public void tryDeactivateWeapon(){
		if (!weaponIsOut) {
			return;
		}
		weaponIsOut = false;
		if (weaponObject) {
			weaponObject.SetActive (false);
		}
		if (animator) {
			animator.SetBool ("weaponOut", false);
		}
	}
}
