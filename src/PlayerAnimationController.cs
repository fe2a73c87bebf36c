/*
 * Feeds a player's animation state to the local Animator and, for most parameters, to a
 * PlayerSyncOverflow on the parent that networks it. Speed, weapon-change and draw-weapon values
 * go straight to the local Animator. State bools and the two angle floats are filtered so only
 * changes are sent, while the other triggers and the weapon floats are sent on every call.
 * Movement, running, jumping, air and landing changes are also reported to PlayerAudio before
 * being sent. Awake must run before any setter, and sendInitialValues resends every cached bool.
 */
using UnityEngine;

/// <summary>
/// Each is/init pair caches the last value sent. Setters forward to PlayerSyncOverflow only on a change, or
/// on the first call after a reset, so repeating the same value sends nothing.
/// </summary>
public class PlayerAnimationController : MonoBehaviour {

	// PUBLIC PROPERTIES

	[HideInInspector] public Animator animator;
	/// <summary>
	/// Set in Awake from the parent; the networked setters send through it.
	/// </summary>
	[HideInInspector] private PlayerSyncOverflow sync;
	private PlayerAudio playerAudio;

	/// <summary>
	/// Last angle sent; later values within two units of it are not resent.
	/// </summary>
	private float moveAngleFloat;
	private bool moveAngleFloatInit = false;

	private float vertRotFloat;
	private bool vertRotFloatInit = false;

	private bool isMoving = false;
	/// <summary>
	/// Each init flag is false until its setter first runs, so the first call always sends, even a
	/// false that matches the default.
	/// </summary>
	private bool initMoving = false;

	private bool isAiming = false;
	private bool initAiming = false;

	private bool isFiring = false;
	private bool initFiring = false;

	private bool isRunning = false;
	private bool initRunning = false;

	private bool isCrouching = false;
	private bool initCrouching = false;

	private bool isJumping;
	private bool initJumping = false;

	private bool isInAir;
	private bool initInAir = false;

	private bool isOnBike;
	private bool initOnBike = false;

	private bool isFalling;
	private bool initFalling = false;

	private bool isLanding;
	private bool initLanding = false;

	private bool isThrowAiming;
	private bool initThrowAiming = false;

	/// <summary>
	/// This needs a PlayerSyncOverflow on the parent and a PlayerAudio on this object. Most setters use
	/// both.
	/// </summary>
	public virtual void Awake() {
		// transform.parent must exist, and both components must be present for the setters to
		// work.
		sync = transform.parent.GetComponent<PlayerSyncOverflow>();
		animator = GetComponent<Animator>();
		playerAudio = GetComponent<PlayerAudio>();
	}

	public void sendInitialValues() {
		// Clearing the flags makes each setter below send its current value even if unchanged; the
		// two angle floats keep their flags and are not resent here.
		initMoving = initAiming = initFiring = initRunning = initCrouching = initJumping = initInAir = initOnBike = initFalling = initLanding = initThrowAiming = false;

		setIsMoving(isMoving);
		setAiming(isAiming);
		setFiring(isFiring);
		setRunning(isRunning);
		setCrouching(isCrouching);
		setJumping(isJumping);
		setInAir(isInAir);
		setOnBike(isOnBike);
		setFalling(isFalling);
		setLanding(isLanding);
		setThrowAiming(isThrowAiming);
	}

	/// <summary>
	/// Goes only to the local Animator, not through the sync component, like the next two setters.
	/// </summary>
	public virtual void setMovementSpeed(float speed) {
		animator.SetFloat("speed", speed);
	}
	
	public virtual void setChangingWeapon(bool isChanging) {
		animator.SetBool("changeWeapon", isChanging);
	}
	
	public virtual void setDrawWeapon() {
		animator.SetTrigger("drawWeapon");
	}

	/// <summary>
	/// Unlike drawing, sheathing is sent through the sync component.
	/// </summary>
	public virtual void setSheathWeapon() {
		sync.SetAnimTrigger("sheathWeapon");
	}

	public virtual void setMovementAngleFloat(float angle) {
		// Strict comparisons give a deadband: after sending 10, an angle of 11.5 or exactly 12 is
		// skipped, while 12.5 or 7.9 is sent and becomes the new reference.
		if (angle < moveAngleFloat - 2 || angle > moveAngleFloat + 2 || !moveAngleFloatInit) {
			moveAngleFloat = angle;
			moveAngleFloatInit = true;

			// Network all Animation Floats
			sync.SetAnimFloat(angle, "moveAngleFloat");
		}
	}

	public virtual void setVerticalRotationAngleFloat(float angle) {
		// Same two-unit deadband as the movement angle, tracked separately.
		if (angle < vertRotFloat - 2 || angle > vertRotFloat + 2 || !vertRotFloatInit) {
			vertRotFloat = angle;
			vertRotFloatInit = true;
			
			// Network all Animation Floats
			sync.SetAnimFloat(angle, "verticalRotation");
		}
	}

	/// <summary>
	/// Sent on every call, with no caching.
	/// </summary>
	public virtual void setWeaponSelectedFloat(float weaponFloat) {
		sync.SetAnimFloat(weaponFloat, "weaponSelect");
	}

	public virtual void setWeaponSubIdFloat(float weaponSubIdFloat) {
		sync.SetAnimFloat(weaponSubIdFloat, "weaponSubId");
	}

	public void setIsMoving(bool moving) {
		// A repeated call with the same value after the first send returns without touching audio
		// or the network.
		if (isMoving != moving || !initMoving) {
			initMoving = true;
			isMoving = moving;
			// The bool goes over as the text true or false.
			string tf = "false";
			if (moving) tf = "true";
			
			// Broadcast the movement to the player audio system
			playerAudio.setMoving(moving);

			sync.SetAnimBool(tf, "isMoving");
		}
	}

	public virtual void setAiming(bool aiming) {
		if (isAiming != aiming || !initAiming) {
			initAiming = true;
			isAiming = aiming;
			string tf = "false";
			if (aiming) tf = "true";

			sync.SetAnimBool(tf, "aim");
		}
	}

	public virtual void setFiring(bool firing) {
		if (isFiring != firing || !initFiring) {
			initFiring = true;
			isFiring = firing;
			string tf = "false";
			if (firing) tf = "true";
			
			sync.SetAnimBool(tf, "fire");
		}
	}

	public virtual void setRunning(bool running) {
		if (isRunning != running || !initRunning) {
			initRunning = true;
			isRunning = running;
			string tf = "false";
			if (running) tf = "true";
			
			// Broadcast the movement to the player audio system
			playerAudio.setRunning(running);

			sync.SetAnimBool(tf, "running");
		}
	}

	public virtual void setCrouching(bool crouching) {
		if (isCrouching != crouching || !initCrouching) {
			initCrouching = true;
			isCrouching = crouching;
			string tf = "false";
			if (crouching) tf = "true";

			sync.SetAnimBool(tf, "crouch");
		}
	}

	public virtual void setJumping(bool jumping) {
		if (isJumping != jumping || !initJumping) {
			initJumping = true;
			isJumping = jumping;
			string tf = "false";
			if (jumping) tf = "true";

			// Broadcast the jump event to the player audio system
			playerAudio.setJumping(jumping);

			sync.SetAnimBool(tf, "jump");
		}
	}

	public virtual void setInAir(bool inAir) {
		if (isInAir != inAir || !initInAir) {
			initInAir = true;
			isInAir = inAir;
			string tf = "false";
			if (inAir) tf = "true";

			// Broadcast in air event to the player audio system
			playerAudio.setInAir(inAir);

			sync.SetAnimBool(tf, "inAir");
		}
	}

	public virtual void setOnBike(bool onBike) {
		if (isOnBike != onBike || !initOnBike) {
			initOnBike = true;
			isOnBike = onBike;
			string tf = "false";
			if (onBike) tf = "true";

			sync.SetAnimBool(tf, "onBike");
			// After the bool, a matching get-on or get-off trigger is also sent, so a forced
			// resend from sendInitialValues replays that trigger too.
			if (!onBike) {
				sync.SetAnimTrigger("getOffBike");
			} else {
				sync.SetAnimTrigger("getOnBike");
			}
		}
	}

	public virtual void setFalling(bool falling) {
		if (isFalling != falling || !initFalling) {
			initFalling = true;
			isFalling = falling;
			string tf = "false";
			if (falling) tf = "true";

			sync.SetAnimBool(tf, "falling");
		}
	}

	public virtual void setLanding(bool landing) {
		if (isLanding != landing || !initLanding) {
			initLanding = true;
			isLanding = landing;
			string tf = "false";
			if (landing) tf = "true";

			// Broadcast a player landing to the Player Audio system
			playerAudio.setLanding(landing);

			sync.SetAnimBool(tf, "land");
		}
	}

	public virtual void setThrowAiming(bool throwAiming) {
		if (isThrowAiming != throwAiming || !initThrowAiming) {
			initThrowAiming = true;
			isThrowAiming = throwAiming;
			string tf = "false";
			if (throwAiming) tf = "true";

			sync.SetAnimBool(tf, "throwAim");
		}
	}

	/// <summary>
	/// Triggers have no cache and are sent on every call.
	/// </summary>
	public virtual void setFireTrigger() {
		sync.SetAnimTrigger("fireTrigger");
	}

	public virtual void setThrowing() {
		sync.SetAnimTrigger("throw");
	}

	/// <summary>
	/// Ragdoll and get-up triggers go through the sync component like the fire and throw triggers.
	/// </summary>
	public virtual void setRagdoll() {
		sync.SetAnimTrigger("ragDoll");
	}

	public virtual void setGetUpFront() {
		sync.SetAnimTrigger("getUpFront");
	}

	public virtual void setGetUpBack() {
		sync.SetAnimTrigger("getUpBack");
	}
}
