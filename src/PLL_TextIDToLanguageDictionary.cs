using System.Collections.Generic;

/// <summary>
/// The strings of one language by text ID, filled chunk by chunk (a later chunk's text wins). An ID
/// with no text comes back as itself, so a missing string shows its ID.
/// </summary>
public class PLL_TextIDToLanguageDictionary
{
    PL_LocalisationManager.ESupportedLanguages m_eLanguage;
    Dictionary<string, string> m_dictTextByID = new Dictionary<string, string>();

    public PLL_TextIDToLanguageDictionary(PL_LocalisationManager.ESupportedLanguages eLanguage)
    {
        m_eLanguage = eLanguage;
    }

    public string GetLanguageName()
    {
        return m_eLanguage.ToString();
    }

    public void AddNewChunkToLanguageDictionary(PLL_SerialisedTextIDToLanguageDictionaryChunk cChunk)
    {
        foreach (PLL_SerialisedTextIDToLanguageDictionaryChunk.SEntry sEntry in cChunk.entries)
        {
            m_dictTextByID[sEntry.id] = sEntry.text;
        }
    }

    public uint GetLocalisedStringCount()
    {
        return (uint)m_dictTextByID.Count;
    }

    public string GetLanguageStringFromID(string strStringID)
    {
        string strText;
        return m_dictTextByID.TryGetValue(strStringID, out strText) ? strText : strStringID;
    }
}
