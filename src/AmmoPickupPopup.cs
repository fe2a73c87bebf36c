using UnityEngine;
using UnityEngine.UI;

/// <summary>A pop-up over the player showing the rounds just picked up: "+amount" beside the ammo type's icon (by WeaponType).</summary>
public class AmmoPickupPopup : MonoBehaviour
{
	public Text amountText;
	public Image ammoImage;
	public Sprite[] ammoSprites = new Sprite[0];
	public float lifeTime = 2f;

	void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	public void setDisplayWithTypeAndAmount(WeaponType ammoType, int amount)
	{
		amountText.text = "+" + amount;
		if (ammoImage != null && (int)ammoType < ammoSprites.Length) {
			ammoImage.sprite = ammoSprites[(int)ammoType];
		}
	}
}
