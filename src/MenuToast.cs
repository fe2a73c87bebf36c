using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A short message over the menus. One shows at a time, for displayTime seconds of real time;
/// then it hides and its post action runs.
/// </summary>
public class MenuToast : MonoBehaviour
{
	public static MenuToast shared;

	public Text messageText;
	public float displayTime = 3f;
	public bool showing;

	Animator toastAnim;

	void Awake()
	{
		shared = this;
		toastAnim = GetComponent<Animator>();
	}

	void OnDestroy()
	{
		if (shared == this)
		{
			shared = null;
		}
	}

	public void showToastWithMessageAndPostAction(string message, UnityAction postAction)
	{
		StopAllCoroutines();
		StartCoroutine(showToast(message, postAction));
	}

	IEnumerator showToast(string message, UnityAction postAction)
	{
		showing = true;
		messageText.text = message;
		toastAnim.SetBool("showing", true);

		yield return new WaitForSecondsRealtime(displayTime);

		toastAnim.SetBool("showing", false);
		showing = false;
		if (postAction != null)
		{
			postAction();
		}
	}

	/// <summary>
	/// Waits until a toast exists (for example once the menu scene has loaded) and is not showing
	/// another message, then shows this one.
	/// </summary>
	public static IEnumerator tryWaitTillAvailableToShow(string message, UnityAction postAction)
	{
		while (shared == null || shared.showing)
		{
			yield return null;
		}
		shared.showToastWithMessageAndPostAction(message, postAction);
	}
}
