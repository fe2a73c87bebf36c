using UnityEngine;

/// <summary>
/// A skin for a weapon, the cat or the coat: its id within its type, its material and shop image.
/// </summary>
[System.Serializable]
public class Skin
{
	public int id;
	public SkinType type;
	public string skinName;
	public Material skinMaterial;
	public Sprite shopImage;

	public string getLocalisedDisplayName()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_SKINNAME_" + (int)type + "_" + id);
		}
		return skinName;
	}

	public string getLocalisedSkinType()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_SKINTYPE_" + (int)type);
		}
		return type.ToString();
	}
}
