using UnityEngine;
using UnityEngine.UI;

/// <summary>A pop-up over the player showing the new grenade: its name and wheel image from the registry.</summary>
public class GrenadePickupPopup : MonoBehaviour
{
	public Text nameText;
	public Image grenadeImage;
	public float lifeTime = 2f;

	void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	public void setDisplayWithTypeAndAmount(float grenadeId)
	{
		Grenade grenade = GrenadeRegistry.registry.getGrenadeWithId((int)grenadeId);
		if (grenade == null) {
			return;
		}
		nameText.text = grenade.getLocalisedDisplayName();
		if (grenadeImage != null) {
			grenadeImage.sprite = grenade.wheelImage;
		}
	}
}
