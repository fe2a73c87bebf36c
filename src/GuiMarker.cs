using UnityEngine;

/// <summary>
/// An on-screen marker (emotion, target, shop...) made by OnScreenMarkerManager that follows a world
/// transform (raised by offset) across the screen. A marker whose point is off screen waits at the
/// nearest screen edge, unless it is free from the edge; map-only markers are left to the map. An
/// inactive marker is kept out of sight. Its Animator shows the state its owner sets.
/// </summary>
public class GuiMarker : MonoBehaviour {

	public Animator anim;
	[HideInInspector] public Transform worldTransform;
	[HideInInspector] public Vector3 offset;
	[HideInInspector] public bool markerActive = true;
	[HideInInspector] public bool isFreeFromScreenEdge;
	[HideInInspector] public bool shouldOnlyWorkOnMap;
	[HideInInspector] public bool shouldIgnoreEdgeAnim;

	static readonly Vector3 k_hiddenPosition = new Vector3 (-5000f, -5000f, -5000f);

	void Awake(){
		if (anim == null) {
			anim = GetComponent<Animator> ();
		}
	}

	public void disableMarker(){
		markerActive = false;
		transform.position = k_hiddenPosition;
	}

	void LateUpdate(){
		if (shouldOnlyWorkOnMap) {
			return;
		}
		Camera cam = Camera.main;
		if (!markerActive || worldTransform == null || cam == null) {
			transform.position = k_hiddenPosition;
			return;
		}
		Vector3 viewport = cam.WorldToViewportPoint (worldTransform.position + offset);
		bool onScreen = viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
		if (!onScreen) {
			if (isFreeFromScreenEdge) {
				transform.position = k_hiddenPosition;
				return;
			}
			if (viewport.z < 0f) {
				viewport = new Vector3 (1f - viewport.x, 1f - viewport.y, viewport.z);
			}
			viewport.x = Mathf.Clamp01 (viewport.x);
			viewport.y = Mathf.Clamp01 (viewport.y);
		}
		if (anim != null && !shouldIgnoreEdgeAnim) {
			anim.SetBool ("onEdge", !onScreen);
		}
		transform.position = new Vector3 (viewport.x * Screen.width, viewport.y * Screen.height, 0f);
	}
}
