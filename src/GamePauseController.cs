using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pauses the game while at least one observer (a menu or canvas) asks for it: time stops and
/// paused is true until the last observer resumes.
/// </summary>
public class GamePauseController : MonoBehaviour
{
	public static GamePauseController controller;
	public static bool paused;

	[HideInInspector]
	public List<object> pauseObservers = new List<object>();

	void Awake()
	{
		controller = this;
	}

	void OnDestroy()
	{
		if (controller == this) {
			controller = null;
			paused = false;
			Time.timeScale = 1f;
		}
	}

	public void pauseForObserver(object observer)
	{
		if (!pauseObservers.Contains(observer)) {
			pauseObservers.Add(observer);
		}
		paused = true;
		Time.timeScale = 0f;
	}

	public void resumeForObserver(object observer)
	{
		pauseObservers.Remove(observer);
		if (pauseObservers.Count == 0) {
			paused = false;
			Time.timeScale = 1f;
		}
	}
}
