/*
 * Holds one grenade's inspector-set entry and builds its localised name, description and kill text
 * from string codes keyed by its id.
 */
using UnityEngine;

/// <summary>
/// One grenade of the registry, known by its id.
/// </summary>
[System.Serializable]
public class Grenade
{
	public int id;
	public string grenadeName;
	public GameObject grenadePrefab;
	public Sprite wheelImage;

	public string getLocalisedDisplayName()
	{
		if (LocalizableStrings.shared != null) {
			// Id 2 looks up "VELVELOR_GRENADENAME_2"; the other getters build their codes the same
			// way.
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_GRENADENAME_" + id);
		}
		// With no string table, all three getters return grenadeName.
		return grenadeName;
	}

	public string getLocalisedDescription()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_GRENADEDESC_" + id);
		}
		return grenadeName;
	}

	public string getLocalisedKilledText()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode("VELVELOR_GRENADEKILLED_" + id);
		}
		return grenadeName;
	}
}
