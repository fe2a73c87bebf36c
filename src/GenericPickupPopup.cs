using UnityEngine;
using UnityEngine.UI;

/// <summary>A pop-up over the player naming what was just picked up; it goes after lifeTime.</summary>
public class GenericPickupPopup : MonoBehaviour
{
	public Text titleText;
	public float lifeTime = 2f;

	void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	public void setDisplayWithTitle(string title)
	{
		titleText.text = title;
	}
}
