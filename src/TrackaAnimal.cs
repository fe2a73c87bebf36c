using UnityEngine;

/// <summary>
/// A tracka: an animal companion the player owns, known by its id.
/// </summary>
[System.Serializable]
public class TrackaAnimal
{
	public int id;
	public string trackaName;
	public Sprite wheelImage;

	public string getLocalisedDisplayName()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_TRACKANAME_" + id);
		}
		return trackaName;
	}

	public string getLocalisedDescription()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_TRACKADESC_" + id);
		}
		return trackaName;
	}
}
