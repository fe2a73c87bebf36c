using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The on-screen countdown before a round starts: it shows the whole seconds left, then hides and
/// runs the action it was given.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
	public static CountDownTimer shared;

	public Text countDownText;
	public GameObject timerGroup;

	void Awake()
	{
		shared = this;
	}

	public void showCountDownTimerWithTime(float time, UnityAction onFinished)
	{
		StopAllCoroutines();
		StartCoroutine(countDown(time, onFinished));
	}

	IEnumerator countDown(float time, UnityAction onFinished)
	{
		timerGroup.SetActive(true);
		float timeLeft = time;
		while (timeLeft > 0)
		{
			countDownText.text = Mathf.CeilToInt(timeLeft).ToString();
			float step = Mathf.Min(1f, timeLeft);
			yield return new WaitForSeconds(step);
			timeLeft -= step;
		}
		timerGroup.SetActive(false);

		if (onFinished != null)
		{
			onFinished();
		}
	}
}
