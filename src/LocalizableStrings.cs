using UnityEngine;

/// <summary>
/// The game's string table as the scripts see it: each lookup hands on to the platform layer's
/// localisation manager. Conversation lines are keyed by their section and line ids.
/// </summary>
public class LocalizableStrings : MonoBehaviour
{
    public static LocalizableStrings shared;

    void Awake()
    {
        shared = this;
    }

    void OnDestroy()
    {
        if (shared == this)
        {
            shared = null;
        }
    }

    public string getStringForStringCode(string stringCode)
    {
        return PLManager.Get().LocalisationManager.GetLocalisedStringForStringID(stringCode);
    }

    /// <summary>
    /// Section 3, line 12 looks up "VELVELOR_CONVO_3_12".
    /// </summary>
    public string getConvoStringFromSectionAndId(int sectionId, int textId)
    {
        return getStringForStringCode("VELVELOR_CONVO_" + sectionId + "_" + textId);
    }
}
