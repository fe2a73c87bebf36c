/*
 * Checks the save system against the test engine. One test round-trips slot data through bytes in
 * memory. The others build the platform objects, step the engine while the sign-in flow runs, and
 * inspect files in a temporary folder. Each test instance gets its own folder, MakePlatformScenes
 * points the game's save folder at it, and Dispose deletes it. m_userData and m_overlay are set
 * only by MakePlatformScenes, so the tests that use them call it first, directly or through
 * SignInAndLoad.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests : EngineTest, IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps tests from sharing save files; format "N" gives 32 hex digits
    /// without dashes.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "velvelor-save-" + Guid.NewGuid().ToString("N"));
    PLID_UserDataManager m_userData;
    PLUI_LoadAndSave m_overlay;

    string SaveFile { get { return Path.Combine(m_folder, "VELVELOR_Save.json"); } }

    /// <summary>The platform scenes' objects that saving uses, with the save folder pointed at a temporary one.</summary>
    void MakePlatformScenes()
    {
        Make<PL_UpdateFirst>();
        Make<PL_LocalisationManager>();
        Make<PLManager>();
        // Redirects every file the save system writes into this test's temporary folder.
        Make<VELVELOR_GameSpecific>().m_SaveFolder = m_folder;
        Make<PL_IdentityManager>();
        Make<PLID_ControllerManager>();
        Make<PLID_UserManager>();
        m_userData = Make<PLID_UserDataManager>();
        // The overlay object stays inactive while its canvas and three canvas groups are attached
        // and assigned, so Unity runs PLUI_LoadAndSave's Awake and OnEnable only after its fields
        // are set.
        var ui = new GameObject("SaveLoadUI");
        ui.SetActive(false);
        m_overlay = ui.AddComponent<PLUI_LoadAndSave>();
        m_overlay.m_LoadAndSaveUICanvas = ui.AddComponent<Canvas>();
        m_overlay.m_AutoSaveMessage = ui.AddComponent<CanvasGroup>();
        m_overlay.m_LoadingUI = ui.AddComponent<CanvasGroup>();
        m_overlay.m_SavingUI = ui.AddComponent<CanvasGroup>();
        ui.SetActive(true);
    }

    void SignInAndLoad()
    {
        MakePlatformScenes();
        // Steps the engine until the active user has valid data, and fails the test if that does
        // not happen within the limit of 1000.
        Assert.True(Engine.RunUntil(() => m_userData.ActiveUserHasValidData(), 1000));
    }

    /// <summary>
    /// The class restates IDisposable, so disposing through the interface reaches this method. The
    /// base teardown runs first, then the folder and its contents are deleted if a test created it.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
    }

    // Three slots and the key bindings; a setter marks the slot, the bytes clear the flag, and
    // the data goes to JSON and back unchanged.
    [Fact]
    public void SaveSlotsGoToJsonAndBackUnchanged()
    {
        GameSaveManager.CreateInstance();
        var saves = GameSaveManager.Instance;
        saves.DeserialiseSaveDataFromBytes(saves.GetDefaultSaveDataAsBytes());
        Assert.Equal(3u, saves.GetSlotCount());

        saves.SetCurrentSaveSlot(2);
        var status = saves.GetStatusTracker();
        status.missionCompletionCount[14] = 2;
        saves.SetStatusTracker(status);
        // Storing a changed status tracker marks the current slot as changed.
        Assert.True(saves.CurrentSlotHasChangedSinceLastSave());
        saves.SetPurseContents(new PurseContents { cash = 500, reputation = 7 });
        saves.GetPCKeyBindings().setKeyCodeForAction(KeyCode.J, VELVELOR_KeyAction.eJump);

        byte[] bytes = saves.GetCurrentSaveDataAsBytes();
        // Serialising the current data clears the changed flag.
        Assert.False(saves.CurrentSlotHasChangedSinceLastSave());

        // Moving to slot 0 before deserialising shows that the current slot index is restored from
        // the bytes, back to 2.
        saves.SetCurrentSaveSlot(0);
        saves.DeserialiseSaveDataFromBytes(bytes);
        Assert.Equal(2u, saves.GetCurrentSaveSlot());
        Assert.Equal(2, saves.GetStatusTracker().missionCompletionCount[14]);
        Assert.Equal(500, saves.GetPurseContent().cash);
        Assert.Equal(KeyCode.J, saves.GetPCKeyBindings().getKeyCodeForAction(VELVELOR_KeyAction.eJump));
        // Slot 0 was never touched, so it keeps the default completion of 0.
        Assert.Equal(0f, saves.GetProgressForSlot(0).gameCompletionPercentage);
        // Serialising again after the load gives identical JSON text, so nothing is lost in the
        // round trip.
        Assert.Equal(Encoding.UTF8.GetString(bytes), Encoding.UTF8.GetString(saves.GetCurrentSaveDataAsBytes()));
    }

    // The signed-in user's save folder is mounted; the autosave writes the current data with
    // the saving overlay up, and a load finds the file and hands it back through SaveDataWasLoaded.
    [Fact]
    public void AutosaveWritesTheFileAndALoadReadsItBack()
    {
        SignInAndLoad();
        // Signing in leaves a Save.Mount marker in the save folder.
        Assert.True(File.Exists(Path.Combine(m_folder, "Save.Mount")));
        var saves = GameSaveManager.Instance;
        saves.SetPurseContents(new PurseContents { cash = 1234 });

        saves.RequestAutoSave();
        // One step is enough for the autosave to report Saving and for the overlay to show the
        // saving group at full alpha.
        Engine.Step();
        Assert.Equal(GameSaveManager.EAutoSaveStatus.Saving, saves.CheckAutoSaveProgress());
        Assert.Equal(1f, m_overlay.m_SavingUI.alpha);
        Assert.True(Engine.RunUntil(() => saves.CheckAutoSaveProgress() != GameSaveManager.EAutoSaveStatus.Saving, 1000));
        Assert.Equal(GameSaveManager.EAutoSaveStatus.SaveFinished, saves.CheckAutoSaveProgress());
        // The written JSON carries the purse set just before the autosave.
        Assert.Contains("\"cash\":1234", File.ReadAllText(SaveFile));

        // Cash is changed in memory so the load below can be seen restoring the saved 1234.
        saves.SetPurseContents(new PurseContents { cash = 1 });
        bool found = false, loaded = false;
        m_userData.FindExistingSave(u => found = true, u => { });
        Assert.True(Engine.RunUntil(() => found, 100));
        m_userData.RequestLoad((u, data) => loaded = true, u => { });
        Engine.Step();
        Assert.Equal(1f, m_overlay.m_LoadingUI.alpha);
        Assert.True(Engine.RunUntil(() => loaded, 1000));
        Assert.Equal(1234, saves.GetPurseContent().cash);
        // One more step after the load callback lets the overlay disable its canvas.
        Engine.Step();
        Assert.False(m_overlay.m_LoadAndSaveUICanvas.enabled);
    }

    // No save file yet: the sign-in path finds none, writes the defaults and loads them.
    [Fact]
    public void WithNoSaveFileTheDefaultsAreWrittenAndLoaded()
    {
        MakePlatformScenes();
        // Without a file, the flow passes through CreatingDefaultSave before any file is written.
        Assert.True(Engine.RunUntil(() => m_userData.StateIs(PLID_UserDataManager.EState.CreatingDefaultSave), 100));
        Assert.False(File.Exists(SaveFile));

        Assert.True(Engine.RunUntil(() => m_userData.ActiveUserHasValidData(), 1000));
        Assert.True(File.Exists(SaveFile));
        Assert.Equal(3u, GameSaveManager.Instance.GetSlotCount());
        Assert.Equal(0u, GameSaveManager.Instance.GetCurrentSaveSlot());
    }

    // A save file held by another process fails the load, and the data in memory stays.
    [Fact]
    public void ASaveFileThatCannotBeReadFailsTheLoad()
    {
        SignInAndLoad();
        GameSaveManager.Instance.SetPurseContents(new PurseContents { cash = 99 });
        bool failed = false;
        // FileShare.None holds an exclusive handle, so the manager cannot read the save file while
        // this block is open.
        using (new FileStream(SaveFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            m_userData.RequestLoad((u, data) => { }, u => failed = true);
            Assert.True(Engine.RunUntil(() => failed, 1000));
        }
        Assert.True(m_userData.StateIs(PLID_UserDataManager.EState.Error_Load));
        // The failed load leaves the in-memory cash of 99 as it was.
        Assert.Equal(99, GameSaveManager.Instance.GetPurseContent().cash);
    }
}
