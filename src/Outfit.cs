using UnityEngine;

/// <summary>
/// An outfit the player can wear: the mesh and material it puts on the player's skin. The
/// civilian outfit is the plain look that the clothing toggle returns to.
/// </summary>
[System.Serializable]
public class Outfit
{
	public int id;
	public string outfitName;
	public bool isCivilian;
	public Mesh outfitMesh;
	public Material outfitMaterial;
	public Sprite wheelImage;

	public string getLocalisedDisplayName()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_OUTFITNAME_" + id);
		}
		return outfitName;
	}

	public string getLocalisedDescription()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_OUTFITDESC_" + id);
		}
		return outfitName;
	}
}
