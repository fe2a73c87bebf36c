using System;

/// <summary>
/// One language file of Resources/PL_Strings as JsonUtility reads it: a list of text IDs, each with
/// its text in that language.
/// </summary>
[Serializable]
public class PLL_SerialisedTextIDToLanguageDictionaryChunk
{
    [Serializable]
    public class SEntry
    {
        public string id;
        public string text;
    }

    public SEntry[] entries = new SEntry[0];
}
