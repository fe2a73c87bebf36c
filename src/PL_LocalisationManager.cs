/*
 * Loads localised strings for one language from JSON text assets under Resources and looks them up
 * by string ID. Awake registers this object as the singleton and defers setup to PL_UpdateFirst's
 * pre-Start event. OnPreStart then asks the platform for the system language, falls back to
 * English if PL_Strings holds no asset named for it, builds the language dictionary and loads its
 * first chunk. Other folders can add chunks afterwards, but only once that dictionary exists,
 * since every accessor reads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PlatformLayer;

/// <summary>
/// ExecuteInEditMode makes Awake and OnDestroy also run in the editor outside play mode, so the
/// singleton registration and the pre-Start hookup happen there too.
/// </summary>
[ExecuteInEditMode]
public class PL_LocalisationManager : MonoBehaviour
{
    #region Globals
    /// <summary>
    /// Path inside Resources, with no extension, that holds the base language files each named by
    /// an ESupportedLanguages value.
    /// </summary>
    private static readonly string k_strPlatformLayerLanguageResourceFolder = "PL_Strings";
    #endregion

    #region Public Inspector Data
    [Tooltip("EDITOR ONLY - Load All language files on Awake()?")]
    public bool m_DebugLoadLanguageFilesOnAwake;
    [Tooltip("EDITOR ONLY - language to load files for on Awake()")]
    public ESupportedLanguages m_DebugLanguage;
    [Tooltip("EDITOR ONLY - additional resource folders to load files from on Awake()")]
    public string[] m_DebugAdditionalTextDataFolders;
    #endregion

    #region Private Instance Data
    /// <summary>
    /// Stays null until OnPreStart runs, so calling the accessors or loading extra folders before
    /// then throws.
    /// </summary>
    private PLL_TextIDToLanguageDictionary m_cTextIDToStringDictionary;
    #endregion

	#region Public enums
	/// <summary>
	/// The numbers matter because Platform_GetSystemLanguage casts an integer straight to this type
	/// (English 0 up to Chinese_Simp 9), and the names matter because ToString forms resource file
	/// names; reordering or renaming changes which file loads.
	/// </summary>
	public enum ESupportedLanguages
	{
		English = 0,
        French,
        Italian,
        German,
        Spanish,
        Spanish_Mex,
        Portuguese_Br,
        Russian,
        Japanese,
        Chinese_Simp
	}
	#endregion

	#region Public Functions - Accessors
	public ESupportedLanguages GetSystemLanguage()
	{
		return Platform_GetSystemLanguage();
	}

    public void LoadAdditionalLanguageResourceFileFromFolder(string strPathOfFolderInResourcesToLoadFrom)
    {
        // Load the TextAsset JSON string
        string strExpectedPath = Path.Combine(strPathOfFolderInResourcesToLoadFrom, m_cTextIDToStringDictionary.GetLanguageName());
        // The folder must hold an asset named by the dictionary's language; otherwise cTextAsset
        // is null and reading its text fails.
        var cTextAsset = Resources.Load<TextAsset>(strExpectedPath);

        // Convert it into usable Dictionary data
        var cDictionaryChunk = JsonUtility.FromJson<PLL_SerialisedTextIDToLanguageDictionaryChunk>(cTextAsset.text);

        // Add the chunk into the existing dictionary
        m_cTextIDToStringDictionary.AddNewChunkToLanguageDictionary(cDictionaryChunk);
    }

    public uint GetLocalisedStringCount()
    {
        return m_cTextIDToStringDictionary.GetLocalisedStringCount();
    }

    public string GetLocalisedStringForStringID(string strStringID)
    {
        return m_cTextIDToStringDictionary.GetLanguageStringFromID(strStringID);
    }
    #endregion

    #region Private MonoBehaviour functions
    void Awake()
    {
        // If we're the singleton instance...
        if (UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PL_LocalisationManager>(this) == true
            && LoadedDictionariesOnAwakeInEditor() == false)
        {
            // Queue initialisation for later to allow the PLM singleton to finish initialising
            PL_UpdateFirst.Event_OnPreStart += new PL_UpdateFirst.delPreUnityEventCallback(OnPreStart);
        }
    }

    void OnPreStart()
    {
        // For example, if the platform reports 1 (French) and PL_Strings has no French asset,
        // English is used and a warning is logged.
        InitialiseForLanguageWithFallbackTo(Platform_GetSystemLanguage(), ESupportedLanguages.English);

        // No need to try do this again
        PL_UpdateFirst.Event_OnPreStart -= new PL_UpdateFirst.delPreUnityEventCallback(OnPreStart);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // Only the registered instance clears the singleton, so destroying a duplicate leaves the
        // live one in place.
        if (PlatformLayer.Singleton<PL_LocalisationManager>.Instance == this)
        {
            PlatformLayer.Singleton<PL_LocalisationManager>.DestroyBySettingToNull();
        }
    }
    #endregion

    #region Private Functions - Init
    string GenerateExpectedFilePathOfLanguageResourceFile(string strResourceFolder, ESupportedLanguages eLanguage)
    {
        // For French this joins PL_Strings and French, the form Resources.Load expects with no
        // file extension.
        return Path.Combine(strResourceFolder, eLanguage.ToString());
    }

    bool FolderContainsLanguageResourceFilefForLanguage(string strResourceFolder, ESupportedLanguages eToCheck)
    {
        string strExpectedPath = GenerateExpectedFilePathOfLanguageResourceFile(strResourceFolder, eToCheck);

        // Loads the whole asset only to test for it; Resources.Load returns null when nothing
        // matches the path.
        var cTextAsset = Resources.Load<TextAsset>(strExpectedPath);
        return (cTextAsset != null);
    }

    void InitialiseForLanguageWithFallbackTo(ESupportedLanguages eRequestedLanguage, ESupportedLanguages eFallbackLanguage)
    {
        // If we have no translation file for the requested language
        if (FolderContainsLanguageResourceFilefForLanguage(k_strPlatformLayerLanguageResourceFolder, eRequestedLanguage) == false)
        {
            // Output warning, fallback to safe language
            Debug.LogWarningFormat("<color=red>Localisation Text Resource Not Found:</color> System language is <color=yellow>{0}</color> defaulting to <color=yellow>{1}</color>",
                                   eRequestedLanguage,
                                   eFallbackLanguage);

            // The fallback is not checked for an asset of its own before use.
            eRequestedLanguage = eFallbackLanguage;
        }
        
        // Create the dictionary for this language and make sure we're loading the right file
        m_cTextIDToStringDictionary = new PLL_TextIDToLanguageDictionary(eRequestedLanguage);
        // Autoload our files
        LoadAdditionalLanguageResourceFileFromFolder(k_strPlatformLayerLanguageResourceFolder);
    } 
    #endregion

    #region Private Functions - Editor
    bool LoadedDictionariesOnAwakeInEditor()
    {
        // Return false to indicate we didn't already handle this situation
        return false;
    }
    #endregion

	#region Platform-Specific
	public ESupportedLanguages Platform_GetSystemLanguage()
	{
		// Get from SteamWorks (SteamClient must be currently initialised)
		ESupportedLanguages eRetVal = (ESupportedLanguages)SteamInterface.getSteamLanguage();
		return eRetVal;
	}
	#endregion
}
