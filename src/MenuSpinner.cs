using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menus' loading spinner: it shows while any behaviour has said it is loading and has not
/// yet said it has finished.
/// </summary>
public class MenuSpinner : MonoBehaviour
{
	static MenuSpinner shared;
	static List<MonoBehaviour> loadingBehaviours = new List<MonoBehaviour>();

	public GameObject spinner;

	void Awake()
	{
		shared = this;
		refresh();
	}

	public static void setLoadingForBehaviour(MonoBehaviour behaviour)
	{
		if (loadingBehaviours.IndexOf(behaviour) < 0)
		{
			loadingBehaviours.Add(behaviour);
		}
		refresh();
	}

	public static void setFinishedLoadingForBehaviour(MonoBehaviour behaviour)
	{
		loadingBehaviours.Remove(behaviour);
		refresh();
	}

	static void refresh()
	{
		// Behaviours destroyed while loading no longer hold the spinner.
		loadingBehaviours.RemoveAll(b => b == null);
		if (shared != null && shared.spinner != null)
		{
			shared.spinner.SetActive(loadingBehaviours.Count > 0);
		}
	}
}
