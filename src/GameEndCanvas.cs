using UnityEngine;

/// <summary>The end-of-game canvas: while it is showing, the weapon wheel stays shut.</summary>
public class GameEndCanvas : MonoBehaviour
{
	public static bool isShowing;

	void OnEnable()
	{
		isShowing = true;
	}

	void OnDisable()
	{
		isShowing = false;
	}
}
