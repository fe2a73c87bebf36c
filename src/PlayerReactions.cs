/*
 * Handles the player body's reactions to the world: trigger contacts with teleporters and pickups,
 * hits from bullets, grenades, melee and bikes, and the death and respawn that follow. The hitBy
 * methods check the frozen and god-mode state and pass the hit to sync, using the same arguments
 * that the matching RagdollPlayer methods here take. Those methods report the kill, mark the
 * player dead, replace the animated body with physics limbs and push it. Awake caches the sibling
 * components that every other method uses. Start sets the static current and collects spawner
 * objects, and a repeating invoke keeps the crowd sound fed with a count of nearby civilians.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sits on the player body, whose parent must carry PlayerSyncOverflow. The static current points only at
/// the local player's instance.
/// </summary>
public class PlayerReactions : MonoBehaviour {

	/* public vars */
	public static PlayerReactions current;
	/// <summary>
	/// Spawned at the hit point, facing along the force or bullet velocity, by the melee and bullet
	/// ragdolls and by the bike ragdoll when bikeBloodSpray is null.
	/// </summary>
	public Transform bloodSpray;
	/// <summary>
	/// Optional: when null, bikeRagdollPlayer spawns bloodSpray in its place.
	/// </summary>
	public Transform bikeBloodSpray;
	public GameObject locatorBlip;
	public GameObject spawnAnimObj;
	/// <summary>
	/// Instantiated by spawnVisibleAirSpawnAnimation with this body's rotation.
	/// </summary>
	public GameObject airSpawnAnimObj;
	/// <summary>
	/// Must carry GenericPickupPopup, which is read straight after the prefab is instantiated.
	/// </summary>
	public GameObject genericPickupPopupPrefab;
	/// <summary>
	/// Filled once in Start from objects tagged PlayerSpawner. An empty array makes
	/// Random.Range(0,0) return 0, and indexing that entry throws.
	/// </summary>
	[HideInInspector] public GameObject[] respawnPoints;
	/// <summary>
	/// Filled once in Start from objects tagged AirSpawner, and indexed at random in the same way
	/// as respawnPoints.
	/// </summary>
	[HideInInspector] public GameObject[] airRespawnPoints;
	/// <summary>
	/// Cleared at the end of every full respawn.
	/// </summary>
	public bool isInRestrictedArea;
	
	[HideInInspector] public PlayerSyncOverflow sync;
	[HideInInspector] public PlayerMovement movement;
	[HideInInspector] public Collider playerCollider;
	[HideInInspector] public Animator anim;
	[HideInInspector] public Rigidbody playerRigidbody;
	[HideInInspector] public Animator outlineCanvasAnimator;
	[HideInInspector] public float crowdVolume;
	[HideInInspector] public bool crowdVolumeInit;
	/// <summary>
	/// When true, every hitBy method returns without doing anything.
	/// </summary>
	[HideInInspector] public bool godMode;
	public bool inLastSeenTrigger;
	public LastSeenObject lastSeenObjectInsideOf;
	/// <summary>
	/// Set true by a hitBy method that passes its guard and false at the start of a full respawn.
	/// The RagdollPlayer methods never read it and check movement.isRagdolling instead.
	/// </summary>
	public bool ragdollSet;

	void Awake () {

		// Every later call goes through sync, so a parent without PlayerSyncOverflow fails on first use
		// rather than here.
		sync = this.transform.parent.GetComponent<PlayerSyncOverflow>();
		movement = this.GetComponent<PlayerMovement>();
		playerCollider = this.GetComponent<Collider>();
		playerRigidbody = this.GetComponent<Rigidbody>();
		anim = this.GetComponent<Animator>();

		// Starts at once and repeats every 0.3 s for as long as the object exists, and OnDestroy
		// cancels it by the same method name.
		InvokeRepeating("updateCrowdVolume", 0f, 0.3f);

		// outlineCanvasAnimator stays null when no object has this name.
		GameObject outlineCanvasGO = GameObject.Find("OutlineCanvasGroup");
		if (outlineCanvasGO != null) {
			outlineCanvasAnimator = outlineCanvasGO.GetComponent<Animator>();
		}

	}

	void OnDestroy () {
		// The string must match the one passed to InvokeRepeating in Awake, or the repeat keeps
		// running.
		CancelInvoke("updateCrowdVolume");
	}

	void Start () {
		// Only the instance whose sync reports local becomes current, and remote player copies
		// leave it unchanged.
		if (sync.isLocal()) {
			current = this;
		}

		// The spawner lists are read only here, so spawners that appear later are never chosen.
		respawnPoints = GameObject.FindGameObjectsWithTag("PlayerSpawner");
		airRespawnPoints = GameObject.FindGameObjectsWithTag("AirSpawner");
	}

	void OnTriggerEnter (Collider other) {
		
		// The tag is tested before the collider names, so each contact takes one branch at most.
		if (other.gameObject.CompareTag("Teleporter")) {

			/* collision with teleport platform */

			TeleporterDetails teleDeets = other.GetComponent<TeleporterDetails>();
			// The bounce point is set for every player body that enters, local or remote.
			teleDeets.setBouncePoint(this.transform.position);
			// Only the local player sends the request, and the destination object must carry a
			// NetworkIdentity or the lookup throws.
			if (sync.isLocal() && teleDeets.canTeleport) {
				sync.SetTeleport(teleDeets.netId, teleDeets.destinationGameObject.GetComponent<NetworkIdentity>().netId);
			}
			
		} else if (other.name == "SkinPickupCollider") {

			/* collecting a skin pickup in-world */

			SkinPickup skinPickup = other.GetComponent<SkinPickup>();
			// An unknown type and id pair gives null, and then nothing happens and the pickup
			// stays in the world.
			Skin skinToSetInInventory = SkinRegistry.registry.getSkinWithTypeAndId(skinPickup.skinType, skinPickup.skinId);
			if (skinToSetInInventory != null) {
				// Skin types other than these three match no case and are ignored.
				switch (skinToSetInInventory.type) {
					case SkinType.weapon:	
						if (PlayerWeaponInventory.current != null) {
							// The popup, the pull toward the player and the collectible refresh
							// all run whatever the add call returns. They are skipped only when
							// the inventory singleton is null.
							if (PlayerWeaponInventory.current.addSkinToInventory(skinToSetInInventory, true)) {

							}
							showGenericPopupWithTitle(LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_23_05")); //VELVELOR_UI_23_05
							skinPickup.suckUpToObject(this.gameObject);
							CollectibleRegistry.tryUpdateCollectibleStatus();
						}
						break;

					case SkinType.cat:
						if (PlayerTrackaInventory.current != null) {
							if (PlayerTrackaInventory.current.addCatSkinToInventory(skinToSetInInventory, true)) {

							}
							showGenericPopupWithTitle(LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_23_04")); //VELVELOR_UI_23_04
							skinPickup.suckUpToObject(this.gameObject);
							CollectibleRegistry.tryUpdateCollectibleStatus();
						}
						break;

					case SkinType.coat:
						if (PlayerClothing.current != null) {
							if (PlayerClothing.current.addCoatSkinToWardrobe(skinToSetInInventory, true)) {

							}
							showGenericPopupWithTitle(LocalizableStrings.shared.getStringForStringCode("VELVELOR_UI_23_03")); //VELVELOR_UI_23_03
							skinPickup.suckUpToObject(this.gameObject);
							CollectibleRegistry.tryUpdateCollectibleStatus();
						}
						break;
				}
			}

		} else if (other.name == "MoneyPickupCollider") {
			
			/* collecting a money pickup in-world */

			MoneyPickup moneyPickup = other.GetComponent<MoneyPickup>();
			// The amount goes to whichever purse is current. With none, the pickup stays where it
			// is.
			if (PlayerPurse.current != null) {
				PlayerPurse.current.addFunds(moneyPickup.amountOfMoneyToAdd, true);
				moneyPickup.suckUpToObject(this.gameObject);
			}

		}
		
	}

	/* generic popup */

	public void showGenericPopupWithTitle (string titleToShow) {
		// The title is shown through a coroutine, which stops if this object is disabled or
		// destroyed during the wait.
		StartCoroutine(waitToPopupTitle(titleToShow));
	}
	
	IEnumerator waitToPopupTitle (string titleToShow) {
		yield return new WaitForSeconds(0.5f);
		// The popup appears where the body stands when the half-second delay ends, not where the
		// pickup was touched.
		GameObject popup = Instantiate(genericPickupPopupPrefab,this.transform.position,Quaternion.identity) as GameObject;
		popup.GetComponent<GenericPickupPopup>().setDisplayWithTitle(titleToShow);
	}

	/* crowd loop setting */

	public void updateCrowdVolume () {
		// The two layer bits are combined with OR. For example, layers 8 and 9 give 256 | 512 =
		// 768.
		LayerMask mask = 1 << LayerMask.NameToLayer("Agents") | 1 << LayerMask.NameToLayer("PanicAgent");
		// The result counts colliders within 30 units, so an agent with several colliders counts
		// more than once.
		Collider[] collidersInRadius = Physics.OverlapSphere(this.transform.position,30f,mask);
		SoundLoopController.controller.setCivilianProximityCount(collidersInRadius.Length);
	}

	/* ragdoll methods */

	public void hitByBullet (Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, WeaponType weaponType, float weaponSubId, bool fromExtraTrigger) {
		// This checks this instance's own frozen state through movement. Only ragdollSet changes
		// here; the ragdoll itself comes from sync.
		if (!movement.frozenInAnim && !godMode) {
			// The weapon type travels as an int, and bulletRagdollPlayer casts it back to
			// WeaponType.
			sync.SetBulletRagdollPlayer(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, (int)weaponType, weaponSubId);
			this.ragdollSet = true;
		}
	}

	/// <summary>
	/// Uses the same guard as hitByBullet. grenadeRagdollPlayer later resolves grenadeId through
	/// GrenadeRegistry to get the kill text.
	/// </summary>
	public void hitByGrenade (Vector3 forceVec, NetworkInstanceId grenadeOwnerId, int grenadeId) {
		if (!movement.frozenInAnim && !godMode) {
			sync.SetGrenadeRagdollPlayer(forceVec, grenadeOwnerId, grenadeId);
			this.ragdollSet = true;
		}
	}

	public void hitByMelee (Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId, float meleeWeaponSubId) {
		if (!movement.frozenInAnim && !godMode) {
			sync.SetMeleeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId, meleeWeaponSubId);
			this.ragdollSet = true;
		}
	}

	public void hitByBike (Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if (!movement.frozenInAnim && !godMode) {
			sync.SetBikeRagdollPlayer(collisionPoint, forceVec, meleeOwnerId);
			this.ragdollSet = true;
		}
	}

	public void fullyRespawnPlayerFromRagdollState (RespawnType type) {
		this.ragdollSet = false;

		// These resets go through the static current singletons, so they assume the local player's
		// components exist.
		if (this.sync.isLocal()) {
			// The look changes only when randomising is on and changes are not blocked. Single
			// player returns to clothing type 0, and other modes pick a random appearance.
			if (PlayerClothing.current.randomiseAppreanceOnDeath && !PlayerClothing.current.preventChanges) {
				if (ApplicationModel.gameType == GameType.singlePlayer) {
					PlayerClothing.current.changeToClothingOfType(0);
				} else {
					PlayerClothing.current.randomiseAppearance(false);
				}
			}
			
			PlayerMovement.current.anim.setFiring(false);
			PlayerWeaponSwitch.current.makeSureWeaponIsPutAway();
			InteractPromptController.controller.setInteractPromptVisible(false);
		}
		
		/* destroy the ragdoll reaction script */
		Transform rootJoint = this.transform.Find("RootJoint");
		// The get-up is sent only if a ragdoll method has added PlayerRagdollReactions to
		// RootJoint.
		if (rootJoint != null && rootJoint.GetComponent<PlayerRagdollReactions>()) {
			this.sync.SetGetUp();
		}
		
		// In single player with an active mission the position is left alone. Otherwise the body
		// goes to the current save machine, or failing that to the closest spawn point.
		if (ApplicationModel.gameType == GameType.singlePlayer) {
			if (MissionManager.activeMissionDetails != null) {
				/* respawning in story mode, do nothing */
			} else {
				/* find closest save-point */
				CoffeeMachine closestSaveMachine = CoffeeMachineController.controller.currentSaveMachine;

				if (closestSaveMachine != null) {
					/* spawn is at this machine */
					this.transform.position = closestSaveMachine.spawnLocation.position;
					CoffeeMachineController.controller.showSpawnStateForCoffeeMachine(closestSaveMachine);
				} else {
					/* fouls ! shouldn't be possible in game */
					SpawnPoint spawnPoint = SpawnPointController.controller.getSpawnPointClosestToPosition(this.transform.position);
					this.transform.position = spawnPoint.worldPosition;
					if (spawnPoint.shouldRotateCamera) {
						MapCameraController.controller.autoSwivelToCorrectRotation(spawnPoint.cameraRotationInt);
						MainCameraController.controller.autoSwivelToCorrectRotation(spawnPoint.cameraRotationInt);
					}
				}
			}
		} else {
			SpawnPoint spawnPoint = SpawnPointController.controller.getRandomSpawnPoint();
			if (spawnPoint.shouldRotateCamera) {
				MapCameraController.controller.autoSwivelToCorrectRotation(spawnPoint.cameraRotationInt);
				MainCameraController.controller.autoSwivelToCorrectRotation(spawnPoint.cameraRotationInt);
			}
			// isTeleporting must be set before the position is sent, since the existing flag
			// comment ties it to how sync smooths this move.
			movement.isTeleporting = true; /* flag this move as non-server claimed to sync smoothing */
			sync.SetSendPlayerToPosition(spawnPoint.worldPosition);
		}

		isInRestrictedArea = false;
	}

	public void respawnAfterPlayerFallsOffWorld () {
		if (!movement.frozenInAnim) {
			// The death is credited to the player's own netId, taken from sync's NetworkIdentity,
			// with the kill text "killed". It is sent only when the player is not frozen, but
			// setPlayerDied runs either way.
			sync.SetPlayerDiedFromPlayerWithId(sync.GetComponent<NetworkIdentity>().netId, "killed");
		}
		setPlayerDied();
	}

	IEnumerator waitBeforeRespawningPlayerWhoFellOffWorld () {
		// Counts 3 s of real time by adding up realtimeSinceStartup deltas each frame, so
		// Time.timeScale does not affect it. At 60 fps that takes about 180 frames.
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0.0f;
		float time = 3f;
		while (timer < time) {
			timer += Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
		movement.setIsRagdolling(false);

		if (MissionManager.activeMissionObject != null) {
			// Vector3.zero counts as no spawn point, so a spawn placed exactly at the origin is
			// treated as unset.
			if (MissionManager.activeMissionDetails.latestSpawnPoint != Vector3.zero) {
				/* use the latest spawnpoint, API fed it to us */
				this.transform.position = MissionManager.activeMissionDetails.latestSpawnPoint;
			} else {
				int newSpawn = Random.Range(0,respawnPoints.Length);
				this.transform.position = respawnPoints[newSpawn].transform.position;  
			}
		} else {
			/* just an air spawn */
			int newSpawn = Random.Range(0,airRespawnPoints.Length);
			this.transform.position = airRespawnPoints[newSpawn].transform.position;
		}
		
		// Sent through sync after the position is set, so the animation plays at the new spot.
		sync.SetSpawnVisibleAirSpawnAnimation(this.transform.position);
	}
	
	public void setHunted () {
	}
	
	public void setNoLongerHunted () {
	}

	public void resetHuntingTarget () {
		// Searches for every AIEnforcer-tagged object on each call, and skips any without
		// AgentEnforcerBallistics.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("AIEnforcer");
		foreach (GameObject enemyGO in enemies) {
			AgentEnforcerBallistics enemy = enemyGO.GetComponent<AgentEnforcerBallistics>();
			if (enemy) {
				enemy.setNoLongerHunting(this.gameObject,false,true);
			}
		}
	}

	/// <summary>
	/// Builds the ragdoll like the other ragdoll methods but reports no death and adds no force. A
	/// call while already ragdolling does nothing.
	/// </summary>
	public void generalRagdollPlayer () {
		if (movement.isRagdolling == false) {

			playerCollider.enabled = false;
			anim.enabled = false;
			// Assumes a child named RootJoint exists; without one, the next line throws.
			Transform rootJoint = this.transform.Find("RootJoint");
			if (!rootJoint.gameObject.GetComponent<PlayerRagdollReactions>()) {
				rootJoint.gameObject.AddComponent<PlayerRagdollReactions>();
			}

			/* set physics stuff */
			playerRigidbody.isKinematic = true;
			RagdollFactoryGenerated ragFact = new RagdollFactoryGenerated();
			ragFact.CreateRagdollComponents(this.transform.parent.gameObject);
			foreach (Rigidbody childRB in ragFact.allRigidbodies) {
				childRB.isKinematic = false;
				childRB.useGravity = true;
				if (childRB.GetComponent<Collider>() != null) {
					childRB.GetComponent<Collider>().isTrigger = false;
				}
			}
		}
	}

	public void meleeRagdollPlayer (Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId, float meleeWeaponSubId) {
		if (movement.isRagdolling == false) {

			// Only the local or non-networked instance reports the kill, so remote copies do not
			// send it again. The kill text stays empty if the weapon is not found.
			if (sync.isLocal() || !movement.isNetworked) {
				Weapon meleeWeapon = WeaponRegistry.registry.getWeaponWithTypeAndId(WeaponType.melee,meleeWeaponSubId);
				string killDesc = string.Empty;
				if (meleeWeapon != null) {
					killDesc = meleeWeapon.getLocalisedKilledText();
				}
				sync.SetPlayerDiedFromPlayerWithId(meleeOwnerId,killDesc);
			}

			setPlayerDied();
			playerCollider.enabled = false;
			anim.enabled = false;
			Transform rootJoint = this.transform.Find("RootJoint");
			if (!rootJoint.gameObject.GetComponent<PlayerRagdollReactions>()) {
				rootJoint.gameObject.AddComponent<PlayerRagdollReactions>();
			}
			
			playerRigidbody.isKinematic = true; // means unity won't move it with none kinematic ones
			RagdollFactoryGenerated ragFact = new RagdollFactoryGenerated();
			ragFact.CreateRagdollComponents(this.transform.parent.gameObject);
			foreach (Rigidbody childRB in ragFact.allRigidbodies) {
				childRB.isKinematic = false;
				childRB.useGravity = true;
				if (childRB.GetComponent<Collider>() != null) {
					childRB.GetComponent<Collider>().isTrigger = false;
				}
			}
		}
		// The blood and the push run on every call, even when already ragdolling, so repeat hits
		// keep moving the body.
		Instantiate(bloodSpray,collisionPoint,Quaternion.LookRotation(forceVec,Vector3.up));
		// GetComponentsInChildren lists this object's own rigidbody first, so index 1 is the first
		// limb body. With a modifier of 1, a force of (0,0,32) divided by 16 gives an impulse of
		// (0,0,2).
		GetComponentsInChildren<Rigidbody>()[1].AddForce(StaticMethods.getFixedRateModifier() * forceVec / 16f,ForceMode.Impulse);
	}

	/// <summary>
	/// Unlike melee and bullet hits, the blood and push happen only on the first hit. The full
	/// force goes to RootJoint's rigidbody with no division by 16, and the kill text is always
	/// empty.
	/// </summary>
	public void bikeRagdollPlayer (Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId) {
		if (movement.isRagdolling == false) {

			if (sync.isLocal() || !movement.isNetworked) {
				sync.SetPlayerDiedFromPlayerWithId(meleeOwnerId,string.Empty);
			}

			setPlayerDied();
			playerCollider.enabled = false;
			anim.enabled = false;
			Transform rootJoint = this.transform.Find("RootJoint");
			if (!rootJoint.gameObject.GetComponent<PlayerRagdollReactions>()) {
				rootJoint.gameObject.AddComponent<PlayerRagdollReactions>();
			}
			
			playerRigidbody.isKinematic = true; // means unity won't move it with none kinematic ones
			RagdollFactoryGenerated ragFact = new RagdollFactoryGenerated();
			ragFact.CreateRagdollComponents(this.transform.parent.gameObject);
			foreach (Rigidbody childRB in ragFact.allRigidbodies) {
				childRB.isKinematic = false;
				childRB.useGravity = true;
				if (childRB.GetComponent<Collider>() != null) {
					childRB.GetComponent<Collider>().isTrigger = false;
				}
			}

			if (bikeBloodSpray != null) {
				Instantiate(bikeBloodSpray,collisionPoint,Quaternion.LookRotation(forceVec,Vector3.up)); 
				rootJoint.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier() * forceVec,ForceMode.Impulse);
			} else {
				Instantiate(bloodSpray,collisionPoint,Quaternion.LookRotation(forceVec,Vector3.up)); 
				rootJoint.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier() * forceVec,ForceMode.Impulse);
			}
			
		}
	}

	public void grenadeRagdollPlayer (Vector3 forceVec, NetworkInstanceId grenadeOwnerId, int grenadeId) {

		// RootJoint is found before the guard because the push after the guard runs on every call.
		// Here PlayerRagdollReactions is added only after the limb bodies are built.
		Transform rootJoint = this.transform.Find("RootJoint");
		if (movement.isRagdolling == false) {

			if (sync.isLocal() || !movement.isNetworked) {
				Grenade grenade = GrenadeRegistry.registry.getGrenadeWithId(grenadeId);
				string killDesc = string.Empty;
				if (grenade != null) {
					killDesc = grenade.getLocalisedKilledText();
				}
				sync.SetPlayerDiedFromPlayerWithId(grenadeOwnerId,killDesc);
			}

			setPlayerDied();
			playerCollider.enabled = false;
			anim.enabled = false;
			
			playerRigidbody.isKinematic = true; // means unity won't move it with none kinematic ones
			RagdollFactoryGenerated ragFact = new RagdollFactoryGenerated();
			ragFact.CreateRagdollComponents(this.transform.parent.gameObject);
			foreach (Rigidbody childRB in ragFact.allRigidbodies) {
				childRB.isKinematic = false;
				childRB.useGravity = true;
				if (childRB.GetComponent<Collider>() != null) {
					childRB.GetComponent<Collider>().isTrigger = false;
				}
			}

			if (!rootJoint.gameObject.GetComponent<PlayerRagdollReactions>()) {
				rootJoint.gameObject.AddComponent<PlayerRagdollReactions>();
			}
		
		}
		rootJoint.GetComponent<Rigidbody>().AddForce(StaticMethods.getFixedRateModifier() * forceVec,ForceMode.Impulse);
	}

	/// <summary>
	/// weaponId arrives as an int and is cast back to WeaponType to look up the kill text.
	/// </summary>
	public void bulletRagdollPlayer (Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, int weaponId, float weaponSubId) {
		if (movement.isRagdolling == false) {

			if (sync.isLocal() || !movement.isNetworked) {
				Weapon weapon = WeaponRegistry.registry.getWeaponWithTypeAndId((WeaponType)weaponId,weaponSubId);
				string killDesc = string.Empty;
				if (weapon != null) {
					killDesc = weapon.getLocalisedKilledText();
				}
				sync.SetPlayerDiedFromPlayerWithId(bulletOwnerId,killDesc);
			}

			setPlayerDied();
			playerCollider.enabled = false;
			anim.enabled = false;
			Transform rootJoint = this.transform.Find("RootJoint");
			if (!rootJoint.gameObject.GetComponent<PlayerRagdollReactions>()) {
				rootJoint.gameObject.AddComponent<PlayerRagdollReactions>();
			}
			
			playerRigidbody.isKinematic = true; // means unity won't move it with none kinematic ones
			RagdollFactoryGenerated ragFact = new RagdollFactoryGenerated();
			ragFact.CreateRagdollComponents(this.transform.parent.gameObject);
			foreach (Rigidbody childRB in ragFact.allRigidbodies) {
				childRB.isKinematic = false;
				childRB.useGravity = true;
				if (childRB.GetComponent<Collider>() != null) {
					childRB.GetComponent<Collider>().isTrigger = false;
				}
			}
		}
		// The blood faces along the bullet's velocity.
		Instantiate(bloodSpray,collisionPoint,Quaternion.LookRotation(bulletVelocity,Vector3.up));
		/* we need the correct multiplyer here as well - sync has been adjusted, so these match again */
		GetComponentsInChildren<Rigidbody>()[1].AddForce(StaticMethods.getFixedRateModifier() * (bulletForce * bulletVelocity) / 16f,ForceMode.Impulse);
	}

	public void spawnVisibleAirSpawnAnimation (Vector3 positionToSpawnAt) {
		Instantiate(airSpawnAnimObj,positionToSpawnAt,transform.rotation);
	}

	public void playerKilledByCharacter (CharacterDetails charDeets) {
		/* if the player was killed by a gang member, increment the amount of times the gang killed the player stat */
		if (charDeets != null) {
			// Only a bodyguard whose target has a gang changes anything: that gang's
			// timesKilledPlayer goes up by one. A null charDeets does nothing.
			Transform agent = charDeets.transform.FindChild("Armature");
			if (agent != null) {
				BodyGuardPathing guardPath = agent.GetComponent<BodyGuardPathing>();
				if (guardPath) {
					if (guardPath.targetsPathing && guardPath.targetsPathing.myGang) {
						guardPath.targetsPathing.myGang.timesKilledPlayer++;
					}
				} else {
					NemesisPathing nemPath = agent.GetComponent<NemesisPathing>();
					if (nemPath) {
						
					} else {
						MiniTankBallistics minitank = agent.GetComponent<MiniTankBallistics>();
						if (minitank) {
							
						}
					}
				}
			} else {
				Transform tank = charDeets.transform.FindChild("SpiderTank_Strut");
				if (tank != null) {
					TankBallistics tankBal = tank.GetComponent<TankBallistics>();
					if (tankBal) {
						
					}
				}
			}
		}
	}

	public void setPlayerDied () {
		// Every ragdoll method and the fall-off respawn use this to mark the player dead.
		sync.SetPlayerDied();
	}

	public void playerDied () {
		// Acts only on a server running a royale loadout, and passes movement to the royale canvas
		// when one exists.
		if (ApplicationModel.gameType == GameType.server && ApplicationModel.currentLoadoutProfile.gameType == MultiplayerGameType.royale) {
			if (RoyaleCanvas.shared != null) RoyaleCanvas.shared.playerDied(movement);
		}
	}

}
