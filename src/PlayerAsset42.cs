using UnityEngine;

// This script is associated with 42 (Markibar's Backpack Teleporter) and handles the effects, sounds, and triggers

public class PlayerAsset42 : MonoBehaviour {

	/// <summary>
	/// The last PlayerAsset42 to wake becomes current.
	/// </summary>
	public static PlayerAsset42 current;

	public GameObject assetObject; // Where we keep all the actual child objects (The Backpack Form)
	public bool isActive = false; // Controls if the object is in a possessed state or not
	public bool isBoosting = false; //Th rusters are engaged!
	
	// Controll the booster effect, graphics, and booster emissions module (for particle rate control)
	private GameObject particleObject;
	private GameObject lightObject;
	private GameObject onIndicator;
	[HideInInspector] public ParticleSystem boosterSystem;
	private ParticleSystem.EmissionModule boosterEmission;
	
	private Rigidbody rigidBody;
	private float juiceUsage = 0.4f; //The rate that juice is consumed by the backpack jump packs
	private float boostForce = 40; // The power of the backpack jump packs
	
	// Guarantee we're up and running!
	void Awake() {
		current = this;
		// setActive and Update expect the particle, light and indicator children found here.
		// Without assetObject they stay null.
		if (assetObject != null) {
			// Get the particle object (also get it's emission module for particle regulation)
			Transform particle = assetObject.transform.FindChild ("Asset42_particle");
			if (particle != null) {
				particleObject = particle.gameObject;
				boosterSystem = particle.GetComponent<ParticleSystem> ();
				if (boosterSystem != null) {
					boosterEmission = boosterSystem.emission;
					boosterEmission.enabled = false;
				}
			}

			// Light object! (As well as attendent sound effects)
			Transform lgt = assetObject.transform.FindChild ("Asset42LightSound");
			if (lgt != null) {
				lightObject = lgt.gameObject;
			}

			// The glowing sphere model indicator that says "Hey! I'm on!"
			Transform onIndic = assetObject.transform.FindChild ("Asset42_OnObject");
			if (onIndic != null) {
				onIndicator = onIndic.gameObject;
			}
		}
		rigidBody = GetComponent<Rigidbody> ();
	}
	
	// Turns the Asset42 on and off (possible that the slat goes off when you're out of juice? not sure)
	public void setActive(bool activeSet) {

		// This only acts when the state changes. Turning off also stops the boosters and asks the
		// spawn pad to respawn the asset.
		if (isActive != activeSet) {
			if (activeSet) {
				assetObject.SetActive (true); //Turn on the asset, all its a child
			} else {
				assetObject.SetActive (false); // Turn off the asset, all its a child
				isBoosting = false;
				// EmissionModule is a struct, but setting enabled writes through to the particle
				// system.
				boosterEmission.enabled = false;
                particleObject.SetActive (false);
                lightObject.SetActive (false);
                onIndicator.SetActive (false);

				//Respawn it!
				if (Asset42SpawnPad.shared != null) {
					Asset42SpawnPad.shared.respawnAsset();
				}
			}
			isActive = activeSet;
		}
	}
	
	void Update () {
		// While paused, nothing changes and the effects keep their current on or off state.
		if (GamePauseController.paused) return;
		
		if (isActive) {
			// Control the directional force applied to air movement and falling (Ctrl - 35m, Ctrl - 40m, Ctrl - 65m)
			if (GameControls.controls.isJumping() && PlayerJuice.current.currentJuice > juiceUsage && !KeyLocking.shared.jumpLocked) {
				rigidBody.AddForce(StaticMethods.getFixedRateModifier() * new Vector3(0, boostForce, 0));
				PlayerJuice.current.useJuice(juiceUsage);
				
				// If we're ON and we haven't started firing yet, turn the boosters ON, turn on the graphics, turn up the emitters
				if (!isBoosting) {
					isBoosting = true; 
					particleObject.SetActive(true);
					lightObject.SetActive(true);
					onIndicator.SetActive(true);
					boosterEmission.enabled = true;
				}
			} else {
				//If we're out of juice or the jump key isn't pressed (and we were before), turn off boosters and indicator lights.
				if (isBoosting) {
					isBoosting = false;
					particleObject.SetActive(false);
					lightObject.SetActive(false);
					onIndicator.SetActive(false);
					boosterEmission.enabled = false;
				}
			}
		}
	}
}
