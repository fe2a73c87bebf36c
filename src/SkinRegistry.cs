using UnityEngine;

/// <summary>
/// Every skin of the game, one array a type; an unknown id gives null.
/// </summary>
public class SkinRegistry : MonoBehaviour
{
	public static SkinRegistry registry;

	public Skin[] weaponSkins = new Skin[0];
	public Skin[] catSkins = new Skin[0];
	public Skin[] coatSkins = new Skin[0];

	void Awake()
	{
		registry = this;
	}

	public Skin getSkinWithTypeAndId(SkinType type, int id)
	{
		Skin[] skins = type == SkinType.weapon ? weaponSkins : (type == SkinType.cat ? catSkins : coatSkins);
		foreach (Skin skin in skins) {
			if (skin.id == id) {
				return skin;
			}
		}
		return null;
	}
}
