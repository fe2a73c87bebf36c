/*
 * Opens and closes the weapon wheel on its button and holds the choices made in it until closing
 * finishes. Opening shows the wrapper and pauses single-player games. Closing only starts the exit
 * animation, after any running cycle animation finishes. The canvas's hidingFinished call then
 * applies the pending weapon, grenade and outfit changes, hides the wrapper and resumes play.
 */
using UnityEngine;
using System.Collections;

public class WeaponWheelController : MonoBehaviour {
	public static WeaponWheelController controller = null;

	[HideInInspector]public GameObject wheelCanvasWrapper;
	/// <summary>
	/// Set by a segment when a cycle animation starts and cleared when it ends. Closing waits while
	/// it is set.
	/// </summary>
	[HideInInspector]public bool animationBusy = false;
	[HideInInspector]public Weapon weaponToChangeTo = null;
	[HideInInspector]public bool grenadeChanged = false;
	[HideInInspector]public Outfit outfitToChangeTo = null;
	[HideInInspector]public TrackaAnimal trackaToChangeTo = null;

	// Use this for initialization
	void Awake () {
		controller = this;
		// Found by name once; show and hide do nothing while it is null.
		this.wheelCanvasWrapper = GameObject.Find("WeaponWheelWrapper");
		this.weaponToChangeTo = null;
		this.grenadeChanged = false;
		this.outfitToChangeTo = null;
		this.trackaToChangeTo = null;
	}

	// Update is called once per frame
	void Update () {
		if (PlayerMovement.current != null && PlayerMovement.current.onFirstMission == false) {
			// The button toggles the wheel only when no terminal, shop, menu, loading screen,
			// mission-complete panel, game-end panel, map or visible death screen is up.
			if (GameControls.controls.begunWeaponWheel() &&
				!TerminalCanvas.isShowing &&
				!ShopCanvas.isShowing &&
				!GameShortcuts.menuShown &&
				!LoadingScreen.isShowing &&
				!MissionUpdate.completeShowing &&
				!GameEndCanvas.isShowing) {

					if (MapCameraController.controller == null || MapCameraController.controller.mapShown == false) {

						if (DeathScreenController.controller == null || !DeathScreenController.controller.isVisible) {
							if (WeaponWheelCanvas.isShowing) {
								this.triggerWheelHiding ();
							} else {
								this.showWeaponWheel ();
							}

						}

					}

			}

			if (WeaponWheelCanvas.isShowing) {
				// && binds tighter than ||, so this means escape, or the skin-change button while
				// on a controller.
				if (GameControls.controls.escapeKeyPressed() ||
				    GameControls.controls.GetInputState() == InputState.Controller && GameControls.controls.begunSkinChange()) {
						this.triggerWheelHiding();

				}
			}
		}
	}

	/// <summary>
	/// Polls every frame against real time, so Time.timeScale does not slow the two-second limit.
	/// On timeout it resets the segments and clears the flag, then closes only if the wheel is
	/// still open.
	/// </summary>
	IEnumerator waitBeforeAnimationFinishedBeforeClosingWeaponWheel()
	{
		float timeThisStarted = Time.realtimeSinceStartup;
		while (this.animationBusy) {
			if(Time.realtimeSinceStartup - timeThisStarted > 2f)
			{
				timeThisStarted = Time.realtimeSinceStartup;
				this.wheelCanvasWrapper.transform.Find("WeaponWheelCanvas").GetComponent<WeaponWheelCanvas>().resetAll();
				this.animationBusy = false;
			}
			yield return 0;
		}
		if (WeaponWheelCanvas.isShowing) {
			this.hideWeaponWheel ();
		}
	}

	public void triggerWheelHiding()
	{
		if (!this.animationBusy) {
			this.hideWeaponWheel ();
		} else {
			StartCoroutine (this.waitBeforeAnimationFinishedBeforeClosingWeaponWheel());
		}
	}

	/// <summary>
	/// pauseForObserver here pairs with resumeForObserver in hidingFinished; both pass this
	/// controller as the observer.
	/// </summary>
	public void showWeaponWheel()
	{
		if (this.wheelCanvasWrapper != null) {
			this.wheelCanvasWrapper.GetComponent<ChildCanvasEnabler> ().setShouldShow (true);
			if (ApplicationModel.gameType == GameType.singlePlayer &&
				GamePauseController.controller != null) {
				GamePauseController.controller.pauseForObserver (this);
			}
		}
	}

	public void hideWeaponWheel()
	{
		if (this.wheelCanvasWrapper != null) {
			this.wheelCanvasWrapper.transform.Find ("WeaponWheelCanvas").GetComponent<Animator> ().SetTrigger ("exitWheel");
		}
	}

	/// <summary>
	/// Runs after the exit animation. Each pending change is cleared once applied, so the next
	/// opening starts with none.
	/// </summary>
	public void hidingFinished()
	{
		if (this.weaponToChangeTo != null) {
			PlayerWeaponSwitch.current.changeToWeaponType (this.weaponToChangeTo.weaponClass);
			this.weaponToChangeTo = null;
		}
		if (this.grenadeChanged) {
			PlayerWeaponSwitch.current.changeGrenade();
			this.grenadeChanged = false;
		}
		if (this.outfitToChangeTo != null) {
			PlayerClothing.current.changeToClothingOfType (outfitToChangeTo.id);
			this.outfitToChangeTo = null;
		}
		this.wheelCanvasWrapper.GetComponent<ChildCanvasEnabler> ().setShouldShow (false);
		if (ApplicationModel.gameType == GameType.singlePlayer &&
			GamePauseController.controller != null) {
			GamePauseController.controller.resumeForObserver (this);
		}
	}
}
