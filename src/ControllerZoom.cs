/*
 * Switches the camera between a default and a closer zoom level, on a left-stick click with a
 * controller or on mouse-wheel scroll when wheel rotation is off. Each switch stops the running
 * zoom coroutine before starting a new one, so only one animation drives
 * GameControls.controls.zoomLevel at a time. zoomedIn records the last chosen target.
 */
using UnityEngine;
using System.Collections;

public class ControllerZoom : MonoBehaviour
{
	public const float zoomDefault = 7.0f;
	public const float zoomedInDefault = 5.0f;
	
	public float zoomMax = 13.0f;
	public float zoomMin = 4.0f;
	public float zoomSpeed = 0.05F;

	bool zoomedIn = false;
	IEnumerator zoomRoutine;

	void LateUpdate ()
	{
		// Skip input while paused or before GameControls exists; zoomToLevel also dereferences it.
		if (GamePauseController.paused || GameControls.controls == null) {
			return;
		}

		if (GameControls.controls.GetInputState () == InputState.Controller) {
			// The stick click counts only when interact is unlocked and interactKeyDown also
			// reports true.
			if (!KeyLocking.shared.interactLocked && GameControls.controls.interactKeyDown ()) {
				PL_InputManager im = PLManager.Get ().InputManager;
				if (im.ButtonHasJustBeenPressed (PL_InputManager.EJoyPadButtons.StickClick_Left)) {
					if (zoomRoutine != null) {
						StopCoroutine (zoomRoutine);
					}
					
					if (zoomedIn) {
						zoomRoutine = zoomToLevel (zoomDefault);
					} else {
						zoomRoutine = zoomToLevel (zoomedInDefault);
					}

					zoomedIn = !zoomedIn;

					StartCoroutine (zoomRoutine);
				}
			}
		} else if (GameControls.controls.mouseWheelRotateOn == false) {
			PL_InputManager im = PLManager.Get ().InputManager;
			float mouseScroll = im.GetMouseWheel ();
			// Scrolling down zooms out only from the closer level, and scrolling up zooms in only
			// from the default. Further scrolling in the same direction does nothing.
			if (zoomedIn) {
				if (mouseScroll < 0) {
					if (zoomRoutine != null) {
						StopCoroutine (zoomRoutine);
					}

					zoomedIn = false;
					zoomRoutine = zoomToLevel (zoomDefault);
					StartCoroutine (zoomRoutine);
				}
			} else {
				if (mouseScroll > 0) {
					if (zoomRoutine != null) {
						StopCoroutine (zoomRoutine);
					}

					zoomedIn = true;
					zoomRoutine = zoomToLevel (zoomedInDefault);
					StartCoroutine (zoomRoutine);
				}
			}
		}
	}

	/// <summary>
	/// Each frame eases zoomCurrent toward the target with ExpEase.Out and writes it through
	/// setZoomLevel. Within 0.01 of the target it snaps to it so the loop ends. For example, going
	/// from 7 to 5, the loop runs while the value is above 5.
	/// </summary>
	IEnumerator zoomToLevel (float desiredZoomLevel)
	{
		float zoomCurrent = GameControls.controls.zoomLevel;
		if (zoomCurrent != desiredZoomLevel) {
			float newZoom = zoomCurrent;
			float coeff = -3.5f;
			bool zoomingUp = zoomCurrent < desiredZoomLevel ? true : false;

			while (zoomingUp ? zoomCurrent < desiredZoomLevel : zoomCurrent > desiredZoomLevel) {
				newZoom = ExpEase.Out (zoomCurrent, desiredZoomLevel, coeff);
				zoomCurrent = newZoom;
				if (Mathf.Abs (desiredZoomLevel - zoomCurrent) < 0.01f) {
					zoomCurrent = desiredZoomLevel;
				}

				GameControls.controls.setZoomLevel (zoomCurrent);

				yield return null;
			}
		}
	}
}
