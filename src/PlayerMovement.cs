/*
 * Moves a player character each frame and keeps its animator, marker ring and crouch capsule in
 * step with that movement. Instances that are local or not networked read input: Update runs
 * crouch, jump, translation and fall checks in that order, then casts downward to choose the
 * attached platform and set the slope flag, which the next frame's jump and movement read. Remote
 * instances become kinematic triggers and only measure how far they moved. A jump passes from
 * jumping to landing to cleared across frames, and walking off a ledge enters the same path by
 * setting jumping and inAir together. Collision callbacks record slope contact, which movement
 * uses to cancel velocity heading into the slope.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour {

	/// <summary>
	/// setCrouch compares playerCapsule.height with crouchHeight and standHeight by exact float
	/// equality, so these values must match what sync.setCrouchValues writes to the capsule.
	/// </summary>
	public const float crouchCenter = 0.7f;
	public const float crouchHeight = 1.1f;
	public const float standCenter = 1.11f;
	public const float standHeight = 2.22f;
	public const float capsuleRadius = 0.7f;
	/// <summary>
	/// The landing and falling sphere casts start this far above transform.position, with radius
	/// capsuleRadius minus the radial offset (0.69 for landing, 0.68 for falling). On flat ground
	/// at the feet the landing sphere's bottom starts 0.41 up, so a hit distance of 0.45 means
	/// ground 0.04 (landCastOffset) below the feet. For the fall cast, 0.82 means ground 0.40
	/// (fallCastOffset) below.
	/// </summary>
	public const float landCastStartHeight = 1.1f;
	public const float landCastRadialOffset = 0.01f;
	public const float landCastOffset = 0.04f;
	public const float fallCastRadialOffset = 0.02f;
	public const float fallCastOffset = 0.4f;

	/// <summary>
	/// Assigned in Start only when the parent's NetworkIdentity is the local player.
	/// </summary>
	public static PlayerMovement current;

	[HideInInspector]
	public PlayerAnimationController anim;

	[HideInInspector]
	public bool isNetworked;
	
	[HideInInspector]
	public float speed;												// Generic speed variable
	/// <summary>
	/// Movement speed is walkSpeed times the combined multipliers. Sprinting sets its multiplier to
	/// sprintSpeed / walkSpeed (7.5 / 3.5 ≈ 2.14), so a sprint reaches sprintSpeed. crouchSpeed is
	/// handed to sync.setCrouchValues on crouching, where standing hands over 1.
	/// </summary>
	public float walkSpeed = 3.5f;
	public float sprintSpeed = 7.5f;			// Sprint value is walk speed times sprint multiplier
	public float crouchSpeed = 0.75f;

	[HideInInspector]
	public GameObject mainCameraPivot;						// holder variable of the camera

	[HideInInspector]
	public int cameraHeight = 1;
	[HideInInspector]
	public float cameraHeightStep = 25f;
	[HideInInspector]
	public float cameraHeightBuffer = 1f;

	[HideInInspector]
	public float cameraRotateSpeed;
	[HideInInspector]
	public float cameraTranslateSpeed;
	[HideInInspector]
	public float charRotateSpeed;
	[HideInInspector]
	public float jumpForce;									// amount of over force used to propel character in air

	[HideInInspector]
	public bool isTeleporting;

	public CapsuleCollider playerCapsule;

	public BoxCollider airCollider;
	
	[HideInInspector]
	public LayerMask worldColliderAndLowWallLayerMask;
	
	[HideInInspector]
	public LayerMask worldColliderLayerMask;

	[HideInInspector]
	public int cameraPos;									// int of camera position (occupying one of eight positions.) Each are 45 degrees apart.
	
	/// <summary>
	/// storedCameraPos changes as soon as a camera button is pressed. cameraPos, which selects the
	/// direction references, only catches up when movement input changes or stops, or while in the
	/// air, so a held direction keeps its heading through a camera turn.
	/// </summary>
	[HideInInspector]
	public int storedCameraPos;

	[HideInInspector]
	private Vector3 xDirectionReference;

	[HideInInspector]
	private Vector3 zDirectionReference;
	
	public bool landing;									// character going from jumping to standing

	public bool falling;									// character in air from walking off

	public bool inAir;										// character in air in general

	public bool jumping;									// character jumping

	[HideInInspector]
	public bool crouching;									// character crouched

	[HideInInspector]
	public bool isRagdolling;

	[HideInInspector]
	public bool isBeingHunted;

	/// <summary>
	/// Cleared by any collision enter. While set, releasing input does not zero horizontal
	/// velocity, and airborne input adds to position instead of replacing velocity.
	/// </summary>
	[HideInInspector]
	public bool shouldKeepMomentum;
	
	public PlatformMovementTracker attachedPlatform;
	
	[HideInInspector]
	public float yVelocityAtJump;

	[HideInInspector]
	public Vector3 previousPos;								// holder var for character movement calculations

	[HideInInspector]
	public Vector3 velocity;								// holder var for character velocity calculations

	[HideInInspector]
	public Vector3 momentumVelocity;
	
	[HideInInspector]
	public Vector3 translatingVelocity;						// velocity from current frame
	
	[HideInInspector]
	public Vector3 underPlatformVelocity;
	
	[HideInInspector]
	public Vector3 facingVector;							// vector variable solely to measure what direction character is facing

	[HideInInspector]
	private float sprintSpeedMultiplier;					// sprint value is walk speed times sprint multiplier
	
	[HideInInspector]
	public float crouchSpeedMultiplier;

	[HideInInspector]
	private float airSpeedMultiplier;

	[HideInInspector]
	public float oldXInput;

	[HideInInspector]
	public float oldZInput;
	
	[HideInInspector]
	public GameObject originalParent;

	[HideInInspector]
	public bool hasInitialised;

	[HideInInspector]
	public Collider lastEnteredTrigger;

	[HideInInspector]
	public GameObject movementProjectorGroup;

	[HideInInspector]
	public bool crouchDelayInAffect;

	[HideInInspector]
	public bool playerJustFinishedFiring;

	[HideInInspector]
	public PlayerSyncOverflow sync;

	[HideInInspector]
	public PlayerReactions reactions;

	[HideInInspector]
	public Rigidbody rigidBody;

	[HideInInspector]
	public bool onFirstMission;

	[HideInInspector]
	public bool onLastMission;

	[HideInInspector]
	public bool frozenInAnim;

	[HideInInspector]
	public bool zoomLocked;

	[HideInInspector]
	public bool isRunningNow;

	public bool downCastHitsFloor;

	/// <summary>
	/// Edge latch for bike state. It is false on entering the bike and true once the off-bike reset
	/// has run. Because it starts false, the first off-bike frame also tells the animator the
	/// player is not on the bike.
	/// </summary>
	private bool bikeModifierFlag;

	[HideInInspector]
	public bool onBike;

	private PlayerWeaponInventory inventory;

	private IEnumerator jumpResetRoutine;

	/// <summary>
	/// Set 0.3 s after a jump, or at once when a fall is detected, so the landing cast runs
	/// whatever the vertical speed. Cleared on landing.
	/// </summary>
	private bool jumpHardReset;

	public virtual void Awake() {
		
		onFirstMission = false;

		frozenInAnim = false;

		zoomLocked = false;

		// The sync component sits on the parent object, so this component must live on a child of
		// the networked root.
		sync = transform.parent.GetComponent<PlayerSyncOverflow>();

		inventory = GetComponent<PlayerWeaponInventory>();
		
		anim = GetComponent<PlayerAnimationController>();

		reactions = GetComponent<PlayerReactions>();

		rigidBody = GetComponent<Rigidbody>();

		// The air collider must not collide with the player's own capsule.
		Physics.IgnoreCollision(playerCapsule, airCollider);

		worldColliderLayerMask = (1 << LayerMask.NameToLayer("WorldCollider")) 	| (1 << LayerMask.NameToLayer("CursorIgnoreWorldCollider"));

		worldColliderAndLowWallLayerMask = (1 << LayerMask.NameToLayer("WorldCollider")) 	| (1 << LayerMask.NameToLayer("LowWallCollider")) | (1 << LayerMask.NameToLayer("CursorIgnoreWorldCollider"));

	}

	public virtual void Start () {
		
		// Start needs a NetworkIdentity on the parent, including for non-networked use.
		if(transform.parent.GetComponent<NetworkIdentity>().isLocalPlayer)
		{
			current = this;
			// The level present places the local player (and, in a match, gives him the loadout).
			if(SinglePlayerLevel.level != null) SinglePlayerLevel.level.initPlayer(transform.parent.gameObject);
			if(MultiplayerLevel.level != null) MultiplayerLevel.level.initPlayer(transform.parent.gameObject);
		}
		// Every player of a royale match is counted in, alive, as he starts.
		if(RoyaleCanvas.shared != null) RoyaleCanvas.shared.tryToAddPlayer(this);
		
		// Only controlled instances get camera, speed and multiplier defaults. The direction
		// references default to camera position 1.
		if (sync.isLocal() || !isNetworked) {

			mainCameraPivot = GameObject.Find("/00_BasicFunctionality/Pivot/Pivot");	// defines this variable with the camera in central world position

			speed = walkSpeed;											// sets speed to walk by default

			cameraPos = storedCameraPos = 1;										// sets camera's initial position

			cameraHeight = 0;

			cameraRotateSpeed = 0.2f;
			
			charRotateSpeed = 0.01f;
			
			cameraTranslateSpeed = 0.5f;
			
			sprintSpeedMultiplier = 1f;
			
			crouchSpeedMultiplier = 1f;
			
			airSpeedMultiplier = 1f;

			jumpForce = 350f;

			previousPos = transform.position;

			momentumVelocity = new Vector3(0f, 0f, 0f);

			underPlatformVelocity = new Vector3(0f, 0f, 0f);

			facingVector = new Vector3(1f, 0f, 0f);

			setLocatorHidden(!GameControls.controls.locatorToggleOff);

		} else {

			// A remote copy is made a kinematic trigger with no gravity, so local physics neither
			// pushes nor drops it.
			GetComponent<Collider>().isTrigger = true;
			rigidBody.useGravity = false;
			rigidBody.isKinematic = true;

		}

		originalParent = transform.parent.gameObject;

	}

	void Update () {

		float characterSpeed = 0f;

		if (sync.isLocal() || !isNetworked) {
		
			if (!onFirstMission) {
				// Runs before the pause check, so the camera can be turned while paused.
				listenForCamera();						// Check the camera itself
			}

			if (GamePauseController.paused) {
				return;
			}

			if (!isRagdolling) {

				// In single player, open menus do not block movement input; in other game types
				// they do.
				if (ApplicationModel.gameType == GameType.singlePlayer || !GameShortcuts.anyMenuShown()) {

					if (BikeMovement.playerBike == null || !BikeMovement.playerBike.bikeActive) {

						if (!bikeModifierFlag) {

							bikeModifierFlag = true;
							
							anim.setOnBike(false);
						
							onBike = false;

						}

						if (!frozenInAnim) {

							listenForCrouch();

							isRunningNow = GameControls.controls.isRunning();

							listenForJump();
							
							listenForTranslation();

							// The ledge check runs only while no jump, air or landing state is
							// active, and after translation has moved the body this frame.
							if (!jumping && !inAir && !landing) {
								listenForFalling ();
							}

						}

					}

				}

			}

			// While riding, the body is snapped to the bike's nub each frame and all air state is
			// cleared once, on the first riding frame.
			if (BikeMovement.playerBike != null && BikeMovement.playerBike.bikeActive) {

				if (bikeModifierFlag) {

					setAirColliderOn(false);

					landing = false;
					
					inAir = false;
					
					falling = false;
					
					jumping = false;

					airSpeedMultiplier = 1f;

					anim.setOnBike(true);
					
					onBike = true;

					bikeModifierFlag = false;

				} else {

					// The walk animation plays only while the bike moves faster than 3 units per
					// second.
					if (BikeMovement.playerBike.bikeBody.velocity.magnitude > 3f) {

						anim.setIsMoving(true);

					} else {

						anim.setIsMoving(false);

					}

				}

				transform.position = BikeMovement.playerBike.playerPositionNub.transform.position;

				transform.rotation = BikeMovement.playerBike.playerPositionNub.transform.rotation;

			}

			// Runs after movement, so the platform and slope state it finds is used by the next
			// frame's jump and translation.
			fixProjectorToFloor();

			// Horizontal speed relative to the platform, from this frame's displacement. For
			// example, a move of (0.05, 0.01, 0.05) in 0.02 s with no platform gives (2.5, 0.5,
			// 2.5); dropping y leaves a magnitude of about 3.54.
			characterSpeed = Vector3.Scale(getCharacterVelocity() / Time.deltaTime - underPlatformVelocity, new Vector3(1f, 0f, 1f)).magnitude;

			// While airborne, the body is carried along by the platform velocity it last had.
			if (inAir) {
				transform.Translate (underPlatformVelocity * Time.deltaTime, Space.World);
			}

		} else {

			if (GamePauseController.paused) {
				return;
			}

			if (!isTeleporting) {
				
				characterSpeed = Vector3.Scale(getCharacterVelocity() / Time.deltaTime - underPlatformVelocity, new Vector3(1f, 0f, 1f)).magnitude;

				// Remote speeds under 0.4 are reported as zero.
				if (characterSpeed < fallCastOffset) {

					characterSpeed = 0f;

				}

			}

		}

		if (sync.isLocal() || !isNetworked) {
			PlayerMarkerController.controller.passFloatToJumpIndicator ("speed", characterSpeed);
		}

	}

	/// <summary>
	/// Clears the same state as a landing, and also stops the moving and running animations.
	/// </summary>
	public void resetAnimatorValues() {

		setAirColliderOn(false);

		landing = false;
		
		inAir = false;
		
		falling = false;
		
		jumping = false;

		anim.setLanding(false);
		
		anim.setInAir(false);
		
		anim.setFalling(false);
		
		anim.setJumping(false);
		
		anim.setIsMoving(false);

		anim.setRunning(false);

	}

	private void listenForCrouch() {

		if(GameControls.controls.begunCrouch())
		{

			crouching = !crouching;

			setCrouch(crouching, true);

		}

	}

	/// <summary>
	/// The capsule stands when crouch is off, or when crouched while aiming and firing. A crouched
	/// capsule is restored only when it is not already crouched and no delayed crouch is pending.
	/// If aiming after a shot or during a fire delay, the crouch waits 0.25 s in a coroutine.
	/// </summary>
	public void setCrouch(bool settingCrouch, bool setAnim) {

		crouching = settingCrouch;

		if (setAnim) {
			anim.setCrouching(settingCrouch);
		}

		if (!settingCrouch || (settingCrouch && GameControls.controls.isAimingOrHasIntent() && GameControls.controls.isFiring())) {
			if (playerCapsule.height != standHeight) {
				sync.setCrouchValues (PlayerMovement.standHeight, 1f, new Vector3 (0, PlayerMovement.standCenter, 0), false);
				PlayerBallistics.current.crouchNeedsReset = false;
			}
		}
	    else if(playerCapsule.height != PlayerMovement.crouchHeight && !crouchDelayInAffect)
	    {
					
			if (GameControls.controls.isAimingOrHasIntent()) {

				if (PlayerBallistics.current.firstShotTaken || PlayerBallistics.current.fireDelayInAffect) {
					crouchDelayInAffect = true;
					StartCoroutine(waitBeforeSettingCapsuleToCrouch());
				}

			}

			if (!crouchDelayInAffect) {

				sync.setCrouchValues (PlayerMovement.crouchHeight, crouchSpeed, new Vector3 (0, PlayerMovement.crouchCenter, 0), true);

			}

	    }

	}

	/// <summary>
	/// Used when the player is logically crouched but the capsule is standing. It schedules the
	/// delayed re-crouch instead of shrinking at once.
	/// </summary>
	public void revertCrouchIfNeeded () {

		if (crouching) {

			if (playerCapsule.height != PlayerMovement.crouchHeight) {

				crouchDelayInAffect = true;
				
				StartCoroutine(waitBeforeSettingCapsuleToCrouch());

				PlayerBallistics.current.crouchNeedsReset = false;

			}

		}

	}

	private IEnumerator waitBeforeSettingCapsuleToCrouch() {

		yield return new WaitForSeconds (0.25f);

		// Crouches only if crouch is still wanted and firing has stopped. The delay flag and
		// firstShotTaken are cleared either way.
		if (crouching && !GameControls.controls.isFiring()) {

			anim.setAiming(false);
			
			sync.setCrouchValues (crouchHeight, crouchSpeed, new Vector3 (0, crouchCenter, 0), true);

		}

		crouchDelayInAffect = false;

		PlayerBallistics.current.firstShotTaken = false;

	}

	private void listenForJump() {

		// A jump needs a fresh press, no active jump, air or landing state, no jump lock, and a
		// last floor cast that was not on a mountain slope.
		if (GameControls.controls.begunJump() && !jumping && !inAir && !landing && !KeyLocking.shared.jumpLocked && !downcastOnSlope) {
			
			setAirColliderOn(true);
			
			// Vertical velocity is flattened and the platform's rise is added, so jump height does
			// not depend on prior falling or climbing and is relative to a moving platform.
			rigidBody.velocity = new Vector3(rigidBody.velocity.x, 0f, rigidBody.velocity.z);
			
			if (attachedPlatform != null) {
				
				rigidBody.velocity += new Vector3(0f, attachedPlatform.velocity.y, 0f);
				
			}
			
			rigidBody.AddForce(StaticMethods.getFixedRateModifier() * new Vector3(0, jumpForce, 0));
			
			jumping = true;
			
			anim.setJumping(true);
			
			yVelocityAtJump = rigidBody.velocity.y;

			// Restarts the 0.3 s timer so an earlier jump's routine cannot set jumpHardReset
			// early.
			if (jumpResetRoutine != null) {

				StopCoroutine(jumpResetRoutine);

			}

			jumpResetRoutine = waitBeforeResettingJump();

			StartCoroutine(jumpResetRoutine);

		}

		if (jumping) {
			
			float yVelocity = rigidBody.velocity.y;
			
			airSpeedMultiplier = 1f;
			
			if (yVelocity < yVelocityAtJump || jumpHardReset) {

				if (jumpResetRoutine != null) {

					StopCoroutine(jumpResetRoutine);

				}
				
				anim.setInAir(inAir);
			
				RaycastHit playerOnFloorHit;
				
				Physics.SphereCast(transform.position + new Vector3(0f, landCastStartHeight, 0f), capsuleRadius - landCastRadialOffset, -Vector3.up, out playerOnFloorHit, Mathf.Infinity, worldColliderAndLowWallLayerMask);

				// If the cast hits nothing, the default hit has distance 0, which also passes this
				// check and lands the jump.
				if (playerOnFloorHit.distance <= 0.45000002f) {
					
					jumping = false;
					
					landing = true;
					
					anim.setLanding(true);
					
					anim.setJumping(false);
					
				}

			}

		}

		// Landing is cleared in the same call that sets it, so a landing lasts only between the
		// cast and this reset.
		if (landing) {

			if (jumpHardReset) {

				jumpHardReset = false;

			}
			
			setAirColliderOn(false);
			
			landing = false;
			
			inAir = false;
			
			falling = false;
			
			jumping = false;

			airSpeedMultiplier = 1f;
			
			anim.setLanding(false);
			
			anim.setInAir(false);
			
			anim.setFalling(false);
			
			anim.setJumping(false);
			
		}

	}

	private void listenForTranslation() {
		
		if (isTeleporting) {
			
			momentumVelocity = new Vector3 (0f, 0f, 0f);
			
			anim.setIsMoving(false);
			
		} else {

			bool isPlayerAsset42 = PlayerAsset42.current != null && PlayerAsset42.current.isActive;
			
			if (attachedPlatform != null) {

				// On a platform, x and z follow the platform's player marker. y follows it only
				// while grounded, so jumps stay free vertically.
				transform.position = new Vector3 (attachedPlatform.localPlayerPosition.transform.position.x,
			                                  (!inAir && !jumping && !landing) ? attachedPlatform.localPlayerPosition.transform.position.y : transform.position.y,
			                                  attachedPlatform.localPlayerPosition.transform.position.z);
			
			}
			
			bool moving = (GameControls.controls.getHorizontalAxis() != 0f || GameControls.controls.getVerticalAxis() != 0f);
			
			if(moving) {
				
				anim.setIsMoving(true);
				
				if(isRunningNow) {
					
					sprintSpeedMultiplier = sprintSpeed / walkSpeed;
					
					anim.setRunning(true);

					PlayerMarkerController.controller.passBoolToJumpIndicator("isRunning", true);

				} else {
					
					sprintSpeedMultiplier = 1f;
					
					anim.setRunning(false);

					PlayerMarkerController.controller.passBoolToJumpIndicator("isRunning", false);
					
				}

				float maxSpeedDistance = 0f;
				
				float totalMultiplier = sprintSpeedMultiplier * crouchSpeedMultiplier * airSpeedMultiplier;

				if (isPlayerAsset42 && PlayerAsset42.current.isBoosting) {

					totalMultiplier *= 1.5f;

				}

				float xInput = GameControls.controls.getHorizontalAxis();
				
				float zInput = GameControls.controls.getVerticalAxis();

				if (GameControls.controls.gamepadLockOn) {

					// With gamepad lock-on, an axis reading of exactly ±0.5 paired with ±1 on the
					// other axis is doubled. For example, (0.5, 1) becomes (1, 1), a true
					// diagonal.
					if (xInput == 0.5f || xInput == -0.5f) {

						if (zInput == 1f || zInput == -1f) {

							xInput *= 2f;

						}

					} 

					if (zInput == 0.5f || zInput == -0.5f) {

						if (xInput == 1f || xInput == -1f) {

							zInput *= 2f;

						}

					}

				}


				// The references are unnormalised, so the sum is normalised. With camera position
				// 1 and input (1, 0), the result is (1, 0, -1)/√2. A camera position outside 1 to
				// 8 gives zero references and no movement.
				Vector3 moveDirection = xInput * getXDirectionReference() + zInput * getZDirectionReference();
				
				moveDirection.Normalize();

				PlayerMarkerController.controller.pointRotationGroupAtRelativePosition(moveDirection);

				// On the ground, momentum stores only the unit direction. In the air it takes the
				// full scaled velocity.
				if (!inAir) {

					momentumVelocity = moveDirection;

					if (momentumVelocity.magnitude != 0) {

						facingVector = momentumVelocity;

					}

				}

				translatingVelocity = walkSpeed * totalMultiplier * moveDirection;

				if (inAir && translatingVelocity != Vector3.zero) {

					momentumVelocity = translatingVelocity;

					facingVector = momentumVelocity;

				}
				
				bool onStairsWithYTranslationAddition = false;

				// Step-down check while grounded. A ray runs from a third of capsule height up to
				// one unit ahead and a third down (0.74 when standing). If that path is clear and
				// ground lies within 2 units below its end, 0.3 downward is added so the body
				// follows the stairs.
				if (!jumping && !inAir && !landing && !falling && !airCollider.enabled) {
					
					RaycastHit centreHit;
					
					Vector3 colliderCentreStart = transform.position + new Vector3(0f, playerCapsule.height / 3f, 0f);

					Vector3 direction = translatingVelocity;

					direction.Normalize();

					Vector3 colliderCentreEnd = transform.position + direction - new Vector3(0f, playerCapsule.height / 3f, 0f);

					Vector3 colliderCentreDirection = colliderCentreEnd - colliderCentreStart;

					if (!Physics.Raycast (colliderCentreStart, colliderCentreDirection, out centreHit, colliderCentreDirection.magnitude, worldColliderAndLowWallLayerMask)) {

						RaycastHit endpointHit;

						if (Physics.Raycast (colliderCentreEnd, -1 * Vector3.up, out endpointHit, 2f, worldColliderAndLowWallLayerMask)) {

							translatingVelocity = translatingVelocity + (-0.3f) * Vector3.up;

							onStairsWithYTranslationAddition = true;

						}

					}

				}

				if (moving) {

					if(attachedPlatform != null)	{

						transform.position += translatingVelocity * Time.deltaTime;
						
					} else {

						// While airborne, horizontal velocity is replaced. Upward speed is capped
						// at 6.4 unless the asset is active, where the separate 10 cap below
						// applies.
						if (jumping || inAir || landing || falling || airCollider.enabled) {

							if (shouldKeepMomentum) {

								rigidBody.position += translatingVelocity * Time.deltaTime;

							} else {

								bool aboveVerticalLimit = !isPlayerAsset42 && rigidBody.velocity.y >= 6.4f;

								rigidBody.velocity = new Vector3 (translatingVelocity.x, aboveVerticalLimit ? 6.4f : rigidBody.velocity.y, translatingVelocity.z);

							}
							
						} else {

							if (onStairsWithYTranslationAddition) {

								rigidBody.velocity = new Vector3 (translatingVelocity.x, translatingVelocity.y + rigidBody.velocity.y, translatingVelocity.z);

							} else {

								// While rising on the ground, vertical velocity is replaced by the
								// translation's y. Otherwise it is added, so an ongoing drop is
								// kept.
								rigidBody.velocity = new Vector3 (translatingVelocity.x, rigidBody.velocity.y > 0 ? translatingVelocity.y : translatingVelocity.y + rigidBody.velocity.y, translatingVelocity.z);

							}

						}

					}

					// Removes the part of velocity heading horizontally toward the touched slope's
					// position, but only when moving toward it, so moving away is unaffected.
					if (isBeingLimitedOnSlope && slopeObject != null) {

						directionTowardsLimitingSlope = new Vector3(slopeObject.position.x, transform.position.y, slopeObject.position.z) - transform.position;

						Vector3 projectedVelocity = Vector3.Project(rigidBody.velocity, directionTowardsLimitingSlope);

						if (Vector3.Dot(projectedVelocity, directionTowardsLimitingSlope) > 0f) {

							rigidBody.velocity += -1 * projectedVelocity;

						}

					}

				}

				// A change of stick or keys adopts the camera's new orientation for movement.
				if(oldXInput != GameControls.controls.getHorizontalAxis() || oldZInput != GameControls.controls.getVerticalAxis()) {
					cameraPos = storedCameraPos;
				}

				oldXInput = GameControls.controls.getHorizontalAxis();

				oldZInput = GameControls.controls.getVerticalAxis();

				passRotationVariablesToAnimator(moveDirection, false);
				
			} else if(!inAir) { 
				
				anim.setIsMoving(false);
				
				translatingVelocity = new Vector3(0f, 0f, 0f);
				
				cameraPos = storedCameraPos;

				if(momentumVelocity.magnitude != 0) {

					facingVector = momentumVelocity;

				}

				momentumVelocity = new Vector3 (0f, 0f, 0f);

				// Idle on the ground: all velocity is zeroed unless a jump, landing, fall, ragdoll
				// or kept momentum is active.
				if (!jumping && !landing && !falling && !isRagdolling && !shouldKeepMomentum) {

					if (rigidBody.velocity.magnitude > 0) {

						rigidBody.velocity = Vector3.zero;

					}

				}

			} else {
				
				cameraPos = storedCameraPos;
				
			}

			if (!shouldKeepMomentum) {

				if (isPlayerAsset42) {

					if (rigidBody.velocity.y >= 10f) {

						rigidBody.velocity = new Vector3 (rigidBody.velocity.x, 10f, rigidBody.velocity.z);

					}

				}

			}

			// Horizontal velocity is also dropped when input stops in the air, unless momentum is
			// being kept.
			if (!moving) {

				Vector2 horizontalVelocity = new Vector2 (rigidBody.velocity.x, rigidBody.velocity.z);

				if (horizontalVelocity.magnitude > 0 && !shouldKeepMomentum) {
					
					rigidBody.velocity = new Vector3 (0f, rigidBody.velocity.y, 0f);

				}

			}
			
			bool crouchReversionNeeded = !crouching || (crouching && GameControls.controls.isFiring());

			// When not aiming, the body faces facingVector, except while throwing a grenade, where
			// that holds only when crouched or when using a controller without aiming. When
			// aiming, it faces movement only for a melee weapon not set to track the aim, or when
			// crouched and not firing.
			bool shouldPointAwayFromWhereGoing = false;
			
			if (!GameControls.controls.isAimingOrHasIntent()) {

				if (GameControls.controls.isThrowingGrenade()) {

					if (crouching || (!GameControls.controls.isAiming() && GameControls.controls.GetInputState() == InputState.Controller)) {

						shouldPointAwayFromWhereGoing = true;

					}

				} else {

					shouldPointAwayFromWhereGoing = true;

				}
				
			} else {
				
				if(!crouchDelayInAffect && !GameControls.controls.isThrowingGrenade()) {

					if (inventory.selectedWeaponType == WeaponType.melee && !inventory.selectedWeapon.shouldAlwaysPointWhereAiming) {

						shouldPointAwayFromWhereGoing = true;

					} else if (!crouchReversionNeeded) {

						shouldPointAwayFromWhereGoing = true;

					}
					
				}
			
			}
			
			if(shouldPointAwayFromWhereGoing) {
				
				transform.rotation = Quaternion.LookRotation(facingVector, Vector3.up);
		
			}

		}

	}
	
	private void listenForCamera() {

		if (!WeaponWheelCanvas.isShowing) {

			if (GameControls.controls.begunClockwiseCamera() || GameControls.controls.begunAntiClockwiseCamera()) {

				if (!GameShortcuts.anyScrollMenuShown()) {

					bool cameraIsAntiClockwise = false;

					// Positions wrap within 1 to 8. If both buttons start in one frame, the
					// position steps up then back down and the anti-clockwise flag is true.
					if (GameControls.controls.begunClockwiseCamera ()) {

						if (storedCameraPos != 8) {
							storedCameraPos++;
						} else {
							storedCameraPos = 1;
						}
						
					}
					
					if (GameControls.controls.begunAntiClockwiseCamera ()) {

						cameraIsAntiClockwise = true;

						if (storedCameraPos != 1) {
							storedCameraPos--;
						} else {
							storedCameraPos = 8;
						}
						
					}

					// With the map shown or on the bike, movement adopts the new orientation
					// immediately instead of waiting for an input change.
					if (MapCameraController.controller.mapShown || onBike) {

						cameraPos = storedCameraPos;

					}

					MapCameraController.controller.setCameraInteger(storedCameraPos);

					MainCameraController.controller.setCameraInteger(storedCameraPos);

					MapCameraController.controller.setCameraClockWise(cameraIsAntiClockwise);

					MainCameraController.controller.setCameraClockWise(cameraIsAntiClockwise);

				}

			}
		
		}
	
	}

	private void listenForFalling() {

		if (!inAir) {

			RaycastHit playerOnFloorHit;
			
			Physics.SphereCast(transform.position + new Vector3(0f, landCastStartHeight, 0f), capsuleRadius - fallCastRadialOffset, -Vector3.up, out playerOnFloorHit, Mathf.Infinity, worldColliderAndLowWallLayerMask);

			if (playerOnFloorHit.distance >= 0.82000005f) {

				jumpHardReset = true;
				
				jumping = true;
				
				inAir = true;
				
				falling = true;
				
				anim.setLanding(landing);
				
				anim.setJumping(jumping);
				
				anim.setFalling(falling);
				
			}
		}
	}

	private void fixProjectorToFloor() {
		
		RaycastHit roundHit;
		
		bool hitPlatform = false;
		
		// The ray starts 0.8 above the feet, so a hit distance of 0.82 or less means ground within
		// 0.02 below them. The ring marker sits 0.8 above the hit point.
		if (Physics.Raycast (transform.position + new Vector3 (0f, 0.8f, 0f), -Vector3.up, out roundHit, Mathf.Infinity, worldColliderAndLowWallLayerMask)) {

			PlayerMarkerController.controller.setPositionOfRingMarker(new Vector3(transform.position.x, roundHit.point.y + 0.8f, transform.position.z));
			
			PlayerMarkerController.controller.setHeightOfDownLine(roundHit.distance);
			
			if(roundHit.distance <= 0.82f) {
				
				downCastHitsFloor = true;
				
			} else {
				
				downCastHitsFloor = false;
				
			}
			
			// Hits 5 or more units away change neither the platform nor the slope flag, so
			// downcastOnSlope keeps its previous value.
			if (roundHit.distance < 5f) {
				
				if (roundHit.collider.gameObject.tag == "Platform") {
					
					PlatformMovementTracker platformTracker = roundHit.collider.GetComponent<PlatformMovementTracker>();
					
					if (platformTracker) {
						
						hitPlatform = true;
						
						attachedPlatform = platformTracker;
						
						attachedPlatform.setLocalPosition(roundHit.point);
						
					}

				}

				if (roundHit.collider.gameObject.tag == "MountainSlope") {

					downcastOnSlope = true;

				} else {

					downcastOnSlope = false;

				}

			}

		} else {

			downcastOnSlope = false;

		}
		
		// The platform is dropped on any frame in which the ray does not find one within range.
		if(!hitPlatform && attachedPlatform != null) {
			
			attachedPlatform = null;

		}
		
	}


	private void applyCharactersMomentum () {
		
		if (translatingVelocity == Vector3.zero) {
			
			transform.Translate (momentumVelocity * Time.deltaTime, Space.World);
			
		}
		
	}

	private Vector3 getCharacterVelocity () {

		Vector3 currentPos = transform.position;
		
		velocity = currentPos - previousPos;
		
		previousPos = currentPos;
		
		return velocity;
		
	}

	private void passRotationVariablesToAnimator (Vector3 moveDirection, bool onBike) {
		
		// Swapping to (z, x) measures the angle from world +z toward +x, like Unity's yaw. Moving
		// along +x gives 90 and along -x gives 270 after the cross-product sign flip. The
		// difference from the current yaw is wrapped into [0, 360); for example, 90 - 300 = -210
		// becomes 150.
		Vector2 desiredMovementDirection = new Vector2 (moveDirection.z, moveDirection.x);

		float desiredAngle = Vector2.Angle (new Vector2 (1f, 0f), desiredMovementDirection);

		Vector3 cross = Vector3.Cross (new Vector2 (1f, 0f), desiredMovementDirection);

		if (cross.z < 0f) {
			
			desiredAngle = 360f - desiredAngle;
			
		}
		
		float transformAngle = transform.rotation.eulerAngles.y;
		
		float rotationDifference = desiredAngle - transformAngle;
		
		if (rotationDifference < 0f) {
			
			rotationDifference = 360f + rotationDifference;
			
		}
		
		anim.setMovementAngleFloat (rotationDifference);

	}

	/// <summary>
	/// Eases the rotation over rotateTime seconds, one step per frame. SmoothStep clamps an
	/// overshooting i, so the last frame lands exactly on endRot.
	/// </summary>
	private IEnumerator RotateTransform(Transform thisTransform, Quaternion startRot, Quaternion endRot, float rotateTime) { 
		float i = 0.0f;
		float rate = 1/rotateTime;
		while (i < 1.0f) { 
			i += Time.deltaTime * rate;
			thisTransform.rotation = Quaternion.Lerp(startRot, endRot, Mathf.SmoothStep(0.0f, 1.0f, i));
			yield return 0; 
		}
	}
	
	public IEnumerator TranslateTransform(Transform thisTransform, Vector3 startPos, Vector3 endPos, float translateTime) { 
		float i = 0.0f;
		float rate = 1/translateTime;
		while (i < 1.0f) { 
			i += Time.deltaTime * rate;
			thisTransform.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, i));
			yield return 0; 
		}
	}

	private IEnumerator waitBeforeResettingJump() {

		yield return new WaitForSeconds (0.3f);

		jumpHardReset = true;

	}

	public void setLocatorHidden (bool hidden) {
		
		// Needs a child named Locator with an Animator.
		transform.Find ("Locator").GetComponent<Animator>().SetBool("LocatorBool", hidden);
		
	}

	public void setCameraPos(int pos) {

		cameraPos = storedCameraPos = pos;

	}

	private void OnCollisionEnter(Collision collision) {

		if (sync.isLocal() || !isNetworked) {

			if (!isRagdolling) {

				shouldKeepMomentum = false;

				if (collision.gameObject.tag == "MountainSlope") {

					// While set, listenForTranslation strips velocity heading toward slopeObject.
					isBeingLimitedOnSlope = true;

					slopeObject = collision.transform;
					
				}

			}

		}

	}

	private void OnCollisionExit(Collision collision) {

		if (sync.isLocal() || !isNetworked) {

			if (!isRagdolling) {
				
				if(collision.gameObject.tag == "WorldCollider" || collision.gameObject.tag == "Platform") {
					
					// Leaving world or platform geometry stops the platform velocity from being
					// added to airborne motion.
					underPlatformVelocity = new Vector3(0f,0f,0f);
					
				}

				if (collision.gameObject.tag == "MountainSlope") {

					isBeingLimitedOnSlope = false;

					slopeObject = null;
					
				}

			}

		}

	}

	public void setAirColliderOn (bool setOn) {

	}
	
	public void setIsRagdolling (bool ragdolling) {
		
		// Only the local instance forwards the request to sync. isRagdolling itself is not changed
		// here.
		if (sync.isLocal()) {
			
			sync.setRagdolling (ragdolling);
			
		}
		
	}
	
	public bool getIsRagdolling () {
		
		return isRagdolling;
		
	}
	
	public bool getIsCrouching () {
		
		return crouching;
		
	}

	public void setFrozenInAnim(bool frozen, bool ejectFromBikeOnFreeze) {

		// Freezing clears the aim toggle, optionally leaves the bike and stops the body.
		// Unfreezing only clears the flag.
		if (frozen) {

			GameControls.controls.aimToggle = false;

			if (ejectFromBikeOnFreeze) {

				if (onBike) {

					BikeMovement.playerBike.useBike(false);

				}

			}

			rigidBody.velocity = Vector3.zero;

		}
		
		frozenInAnim = frozen;

	}

	public Vector3 getXDirectionReference () {

		// For each camera position, the x and z references are perpendicular and turn 45° per
		// step. Diagonal ones have length √2 and are normalised after being combined.
		switch (cameraPos) {
			
		case 1 : xDirectionReference = new Vector3 (1, 0 ,-1); break;
		case 2 : xDirectionReference = new Vector3 (0, 0, -1); break;
		case 3 : xDirectionReference = new Vector3 (-1, 0 ,-1); break;
		case 4 : xDirectionReference = new Vector3 (-1, 0, 0); break;
		case 5 : xDirectionReference = new Vector3 (-1, 0 , 1); break;
		case 6 : xDirectionReference = new Vector3 (0, 0, 1); break;
		case 7 : xDirectionReference = new Vector3 (1, 0 , 1); break;
		case 8 : xDirectionReference = new Vector3 (1, 0, 0); break;
			
		default: xDirectionReference = new Vector3 (0, 0, 0); break;
			
		}

		return xDirectionReference;

	}

	public Vector3 getZDirectionReference () {

		switch (cameraPos) {
			
		case 1 : zDirectionReference = new Vector3 (1, 0 ,1); break;
		case 2 : zDirectionReference = new Vector3 (1, 0 , 0); break;
		case 3 : zDirectionReference = new Vector3 (1, 0 ,-1); break;
		case 4 : zDirectionReference = new Vector3 (0, 0, -1); break;
		case 5 : zDirectionReference = new Vector3 (-1, 0 ,-1); break;
		case 6 : zDirectionReference = new Vector3 (-1, 0, 0); break;
		case 7 : zDirectionReference = new Vector3 (-1, 0 ,1); break;
		case 8 : zDirectionReference = new Vector3 (0, 0, 1); break;
			
		default: zDirectionReference = new Vector3 (0, 0, 0); break;
			
		}
		
		return zDirectionReference;

	}

	[HideInInspector]
	public CameraZoomProfileArea currentZoomProfile;

	public bool isBeingLimitedOnSlope;

	public bool downcastOnSlope;

	public Transform slopeObject;

	public Vector3 directionTowardsLimitingSlope;

}
