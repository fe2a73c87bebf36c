using UnityEngine;

// This class manages the WEAPON in a prefab that is associated to a particular WEAPON TYPE.

public class WeaponGameObject : MonoBehaviour {
	public Weapon weaponUsed; // This reference is only set when the weapon is FIRED, to keep track of which weapon this weapon object has fired.

	// The skin mesh of the weapon
	public MeshRenderer skin;
	// Beam Line is the white beam used for the charge weapon. Works like a lazer pointer, so it doesn't get weirdly lost inside your face.
	public LineRenderer beamLine;
	// The main animator of the weapon
	public Animator anim;
	// The originalParent is when a weapon is in midflight (such as after firing a thrown shield), where we need to know where it goes back to.
	public Transform originalParent;
	// The firingNub is the point where the bullet comes from
	public Transform firingNub;

	/// <summary>
	/// Awake overwrites any anim and firingNub set in the inspector.
	/// </summary>
	void Awake() {
		anim = GetComponent<Animator> ();
		firingNub = transform.Find ("firingNub");
	}

	/// <summary>
	/// Hides the weapon so the player can no longer see it, i.e. when the weapon is being attached to the player.
	/// </summary>
	public void hideWeapon() {
		// The weapon is deactivated and returned to originalParent before it is released to the
		// pool under weaponUsed.
		gameObject.SetActive (false);
		if (originalParent != null) {
			transform.SetParent (originalParent);
		}

		// Release this weapon back to the pool of available objects
		if (ProjectilesInSceneController.controller != null) {
			ProjectilesInSceneController.controller.setWeaponObjectAvailableForWeapon (weaponUsed, this);
		}
	}
}
