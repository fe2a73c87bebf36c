/*
 * Holds the whole save state in memory as one GameSaveData, with a fixed number of slots plus key
 * bindings shared by all slots. Its getters and setters work on the current slot, and it turns the
 * state into UTF-8 JSON bytes and back for the platform layer. Every setter marks the current slot
 * in a per-slot dirty array, and producing the save bytes clears all those flags. The constructor
 * leaves the data null, so DeserialiseSaveDataFromBytes must run before any slot accessor is used.
 * Autosave requests and status are passed through to PLManager.
 */
using UnityEngine;
using PlatformLayer;
using System.Text;
using System;

public class GameSaveManager
{
    // Make these numbers as conservative as possible.
    public const uint k_uMaxSaveSlots = 3;
    /// <summary>
    /// Passed to JsonUtility.ToJson; false gives compact JSON without indentation.
    /// </summary>
    bool m_bPrettyPrintJSONForSave = false;
    /// <summary>
    /// One dirty flag per slot, indexed by m_uCurrentSlot; it belongs to the manager rather than
    /// GameSaveData, so it never appears in the JSON.
    /// </summary>
    bool[] m_abGameSaveSlotHasChangedSinceLastSave;

    /// <summary>
    /// Null until DeserialiseSaveDataFromBytes runs; every slot accessor dereferences it and throws
    /// NullReferenceException before a load.
    /// </summary>
    GameSaveData m_cGameSaveData;

    #region public_access_ultimately_difficult_to_comprehend_but_there_you_are

    // We'll just keep this singleton around - I don't like the idea of other classes
    // messing around with its internals...
    public static GameSaveManager Instance
    {
        get { return Singleton<GameSaveManager>.Instance; }
    }

    public static void CreateInstance()
    {
        // The constructor is private, so this is the only route outside the class to build the
        // manager.
        Singleton<GameSaveManager>.CreateFrom(new GameSaveManager());
    }

    public static void DestroyInstance()
    {
        Singleton<GameSaveManager>.DestroyBySettingToNull();
    }

    private GameSaveManager()
    {
        m_cGameSaveData = null;
        // Flags start false, so a fresh manager reports no slot as changed.
        m_abGameSaveSlotHasChangedSinceLastSave = new bool[k_uMaxSaveSlots];
    }

    public void RequestAutoSave()
    {
        PLManager.Get().RequestAutoSave();
    }

    private bool CanRequestAutoSave()
    {
        return PLManager.Get().IdentityManager.UserDataManager.CanAttemptToSave();
    }

    public EAutoSaveStatus CheckAutoSaveProgress()
    {
        var status = PLManager.Get().CheckAutoSaveProgress();

        // Maps the platform layer's status one to one onto this class's enum; any value not listed
        // falls through to Error.
        switch (status)
        {
            case PLManager.EAutoSaveStatus.Idle:
                return EAutoSaveStatus.Idle;

            case PLManager.EAutoSaveStatus.Saving:
                return EAutoSaveStatus.Saving;

            case PLManager.EAutoSaveStatus.SaveFinished:
                return EAutoSaveStatus.SaveFinished;

            case PLManager.EAutoSaveStatus.Error:
            default:
                return EAutoSaveStatus.Error;
        }

    }

    /// <summary>
    /// Error is the first member, so a default-initialised EAutoSaveStatus reads as Error.
    /// </summary>
    public enum EAutoSaveStatus
    {
        Error,
        Idle,
        Saving,
        SaveFinished
    }

    public uint GetSlotCount()
    {
        return k_uMaxSaveSlots;
    }
    public uint GetCurrentSaveSlot()
    {
        return m_cGameSaveData.m_uCurrentSlot;
    }

    public void SetCurrentSaveSlot(uint uSlot)
    {
        // The slot number is stored as given, and a value at or past the loaded slot array's
        // length makes every later per-slot accessor throw. Switching slots sets no dirty flag.
        m_cGameSaveData.m_uCurrentSlot = uSlot;
    }

    public bool CurrentSlotHasChangedSinceLastSave()
    {
        // Reflects only setter calls on this slot since the last GetCurrentSaveDataAsBytes or flag
        // reset; loading data does not touch the flags.
        return m_abGameSaveSlotHasChangedSinceLastSave[m_cGameSaveData.m_uCurrentSlot];
    }

    public void ResetSlotHasChangedSinceLastSaveFlags()
    {
        for (uint i = 0; i < k_uMaxSaveSlots; i ++ )
        {
            m_abGameSaveSlotHasChangedSinceLastSave[i] = false;
        }
    }
    
    public void ResetCurrentSlotDataToDefaultInMemory()
    {
        // Replaces the current slot with defaults in memory only and sets no dirty flag, so
        // CurrentSlotHasChangedSinceLastSave does not report this change.
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot] = GameSaveSlot.CreateDefaultSaveSlot();
    }

    public ControlsPreferences GetControlsPreferences()
    {
        // For class types such as ControlsPreferences the getter hands back the stored object
        // itself, so edits made through it change the slot without setting its dirty flag; only
        // the setters mark a change.
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cControlsPreferences;
    }
    public void SetControlsPreferences(ControlsPreferences sNewPrefs)
    {
        // Each setter swaps the object in the current slot and then flags that slot as changed;
        // the same pattern repeats for every per-slot section below.
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cControlsPreferences = sNewPrefs;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public PurseContents GetPurseContent()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cPurseContents;
    }
    public void SetPurseContents(PurseContents sNewPurse)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cPurseContents = sNewPurse;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public StatusTracker GetStatusTracker()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cStatusTracker;
    }
    public void SetStatusTracker(StatusTracker sNewStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cStatusTracker = sNewStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public StoryEventStatus GetStoryEventStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cStoryEventStatus;
    }
    public void SetStoryEventStatus(StoryEventStatus sNewStoryEventStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cStoryEventStatus = sNewStoryEventStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public GuardPostManagerStatus GetGuardPostManagerStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cGuardPostManagerStatus;
    }
    public void SetGuardPostManagerStatus(GuardPostManagerStatus cNewStoryEventStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cGuardPostManagerStatus = cNewStoryEventStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public ShopUnlockStatus GetShopUnlockStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cShopUnlockStatus;
    }

    public void SetSpawnPointsStatus(SpawnPointsStatus cNewSpawnPointsStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cSpawnPointsStatus = cNewSpawnPointsStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public SpawnPointsStatus GetSpawnPointsStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cSpawnPointsStatus;
    }

    public void SetShopUnlockStatus(ShopUnlockStatus cNewShopUnlockStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cShopUnlockStatus = cNewShopUnlockStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }
    
    public TerminalsStatus GetTerminalsStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cTerminalsStatus;
    }
    public void SetTerminalsStatus(TerminalsStatus cNewTerminalsStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cTerminalsStatus = cNewTerminalsStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }
     
    public ClothingInventoryStatus GetClothingInventoryStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cClothingInventoryStatus;
    }
    public void SetClothingInventoryStatus(ClothingInventoryStatus cNewClothingInventoryStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cClothingInventoryStatus = cNewClothingInventoryStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }
    public TrackaInventoryStatus GetTrackaInventoryStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cTrackaInventoryStatus;
    }
    public void SetTrackaInventoryStatus(TrackaInventoryStatus cNewTrackaInventoryStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cTrackaInventoryStatus = cNewTrackaInventoryStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }
    public InventoryStatus GetInventoryStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cInventoryStatus;
    }

    public void SetInventoryStatus(InventoryStatus cNewInventoryStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cInventoryStatus = cNewInventoryStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public SecretDoorOpenStatus GetSecretDoorsStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cSecretDoorOpenStatus;
    }
    public void SetSecretDoorsStatus(SecretDoorOpenStatus cNewSecretDoorOpenStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cSecretDoorOpenStatus = cNewSecretDoorOpenStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();

    }

    public CollectiblesStatus GetCollectiblesStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cCollectiblesStatus;
    }
    public void SetCollectiblesStatus(CollectiblesStatus cNewCollectiblesStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cCollectiblesStatus = cNewCollectiblesStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public TokyoTourismStatus GetTourismStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cTourismStatus;
    }

    public void SetTourismStatus(TokyoTourismStatus cNewTourismStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cTourismStatus = cNewTourismStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public MultiplayerSetupStatus GetMultiplayerSetupStatus()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cMultiplayerSetupStatus;
    }

    public void SetMultiplayerSetupStatus(MultiplayerSetupStatus cNewMultiplayerSetupStatus)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cMultiplayerSetupStatus = cNewMultiplayerSetupStatus;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public GameAudioSettings GetGameAudioSettings()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cGameAudioSettings;
    }

    public void SetGameAudioSettings(GameAudioSettings cNewGameAudioSettings)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cGameAudioSettings = cNewGameAudioSettings;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public GameProgress GetGameProgress()
    {
        return m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cGameProgress;
    }
    public GameProgress GetProgressForSlot(int slotIndex)
    {
        // Reads any slot by index regardless of m_uCurrentSlot; the index is an int, and one
        // outside the loaded array throws.
        return m_cGameSaveData.m_acGameSaveSlots[slotIndex].m_cGameProgress;
    }

    public void SetGameProgress(GameProgress cNewGameProgress)
    {
        m_cGameSaveData.m_acGameSaveSlots[m_cGameSaveData.m_uCurrentSlot].m_cGameProgress = cNewGameProgress;
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public PCKeyBindings GetPCKeyBindings()
    {
        // Key bindings live on GameSaveData, not in a slot, so all slots share them.
        return m_cGameSaveData.m_KeyBindings;
    }

    public void SetPCKeyBindings(PCKeyBindings cNewKeyBindings)
    {
        m_cGameSaveData.m_KeyBindings = cNewKeyBindings;
        // Although the bindings are shared, the change is recorded against whichever slot is
        // current.
        RememberCurrentSlotHasBeenChangedSinceLastSave();
    }

    public byte[] GetDefaultSaveDataAsBytes()
    {
        GameSaveData sGameSaveData;
        // Builds a fresh default GameSaveData and leaves the loaded m_cGameSaveData and the dirty
        // flags untouched.
        sGameSaveData = GameSaveData.MakeDefault();

        // Runs each slot's pre-write hook before JsonUtility reads the public fields.
        sGameSaveData.PreSerialiseToJSON();

        UTF8Encoding encoding = new UTF8Encoding();
        // JsonUtility writes the public fields m_uCurrentSlot, m_acGameSaveSlots and
        // m_KeyBindings.
        return encoding.GetBytes(JsonUtility.ToJson(sGameSaveData, m_bPrettyPrintJSONForSave));
    }

    public byte[] GetCurrentSaveDataAsBytes()
    {
        // Returns null when nothing has been loaded, and in that case leaves the dirty flags
        // alone.
        if (m_cGameSaveData != null)
        { 
            // Flags are cleared when the bytes are produced, so any setter called after this marks
            // its slot as changed again.
            ResetSlotHasChangedSinceLastSaveFlags();

            m_cGameSaveData.PreSerialiseToJSON();

            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(JsonUtility.ToJson(m_cGameSaveData, m_bPrettyPrintJSONForSave));
        }
        return null;
    }

    public void DeserialiseSaveDataFromBytes(byte[] au8LoadedSaveData)
    {
        string strLoadedGameData;
        // Expects UTF-8 JSON in the form the two byte methods above write.
        strLoadedGameData = Encoding.UTF8.GetString(au8LoadedSaveData);
        // Replaces the whole in-memory state, including the current slot number and the key
        // bindings.
        m_cGameSaveData = JsonUtility.FromJson<GameSaveData>(strLoadedGameData);

        // Runs each slot's post-load hook, the counterpart of the PreSerialiseToJSON call made
        // before writing.
        m_cGameSaveData.PostDeserialisedFromJSON();
    }

    #endregion public_access_ultimately_difficult_to_comprehend_but_there_you_are

    #region private_implementation_details_go_here

    private void RememberCurrentSlotHasBeenChangedSinceLastSave()
    {
        // Reads m_uCurrentSlot at the time of the call, so a setter always marks the slot it has
        // just written.
        m_abGameSaveSlotHasChangedSinceLastSave[m_cGameSaveData.m_uCurrentSlot] = true;
    }

    /// <summary>
    /// Serializable so JsonUtility can write and read it; private so only this manager builds or
    /// changes it.
    /// </summary>
    [Serializable]
    private class GameSaveData
    {
        static public GameSaveData MakeDefault()
        {
            GameSaveData cGameSaveData;
            cGameSaveData = new GameSaveData();
            // A default save has exactly k_uMaxSaveSlots slots; a loaded one has however many its
            // JSON holds.
            cGameSaveData.m_acGameSaveSlots = new GameSaveSlot[k_uMaxSaveSlots];
             
            for (int i = 0; i < cGameSaveData.m_acGameSaveSlots.Length; i++ )
            {
                cGameSaveData.m_acGameSaveSlots[i] = GameSaveSlot.CreateDefaultSaveSlot();
            }

            // also add all the PC specific stuff
            cGameSaveData.m_KeyBindings = new PCKeyBindings();

            return cGameSaveData;
        }

        public void PreSerialiseToJSON()
        {
            for (int i = 0; i < m_acGameSaveSlots.Length; i++ )
            {
                m_acGameSaveSlots[i].PreSerialiseToJSON();
            }
        }

        public void PostDeserialisedFromJSON()
        {
            for (int i = 0; i < m_acGameSaveSlots.Length; i++ )
            {
                m_acGameSaveSlots[i].PostDeserialisedFromJSON();
            }
        }

        /// <summary>
        /// Saved with the data, so a default save starts on slot 0 and a load restores the slot
        /// that was current when it was written.
        /// </summary>
        public uint m_uCurrentSlot;
        public GameSaveSlot[] m_acGameSaveSlots;
        public PCKeyBindings m_KeyBindings;

    }

    #endregion private_implementation_details_go_here

}
