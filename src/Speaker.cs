using UnityEngine;

/// <summary>
/// A character who can appear in conversations: the id that conversation events name, the
/// prefab put on stage, and the name shown over the speech bubble.
/// </summary>
[System.Serializable]
public class Speaker
{
    public int speakerId;
    public string displayNameCode;
    public GameObject speakerPrefab;

    /// <summary>
    /// The name is the string for displayNameCode; without the string table the code itself.
    /// </summary>
    public string getLocalisedDisplayName()
    {
        if (LocalizableStrings.shared != null)
        {
            return LocalizableStrings.shared.getStringForStringCode(displayNameCode);
        }
        return displayNameCode;
    }
}
