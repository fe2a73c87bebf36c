using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's juice, which the jetpack burns and kills refill, shown on the juice bar.
/// </summary>
public class PlayerJuice : MonoBehaviour
{
	public static PlayerJuice current;

	public float maxJuice = 300f;
	[HideInInspector]
	public float currentJuice = 300f;
	public Image juiceBar;

	void Awake()
	{
		current = this;
	}

	public void useJuice(float amount)
	{
		updateJuiceBarAmount(currentJuice - amount);
	}

	public void updateJuiceBarAmount(float amount)
	{
		currentJuice = Mathf.Clamp(amount, 0f, maxJuice);
		if (juiceBar != null) {
			juiceBar.fillAmount = currentJuice / maxJuice;
		}
	}

	public void updateJuiceBarToFull()
	{
		updateJuiceBarAmount(maxJuice);
	}
}
