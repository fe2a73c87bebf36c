/*
 * Boots the platform layer in its own additive scene with a per-instance temporary save folder,
 * then checks startup registration, the loading overlay, scene load tracking, post-load enabling,
 * splashes, controller input, key bindings, sign-in, menu navigation, message dialogs and
 * localisation. MakePlatformLayer creates the managers in a fixed order, from PL_UpdateFirst to
 * PL_UpdateLast, and MakeSet wakes UI objects only after their fields are assigned, as a loaded
 * scene would. Each test then steps frames through Engine and reads results back through PLManager
 * and its managers. Dispose removes the save folder after the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlatformLayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : EngineTest, IDisposable
{
    /// <summary>
    /// A GUID in the folder name gives each test instance its own save folder, so no two instances
    /// share save files.
    /// </summary>
    readonly string m_saveFolder = Path.Combine(Path.GetTempPath(), "velvelor-platform-" + Guid.NewGuid().ToString("N"));
    PLManager m_plm;
    PLUI_LoadAndSave m_saveUI;
    PLUI_LoadingScreen m_loadingUI;

    /// <summary>
    /// The class lists IDisposable again, so this new Dispose is the one called through the
    /// interface; it runs the base cleanup first and then deletes the save folder with its
    /// contents.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        // Directory.Delete throws if the folder is missing, and tests that never save leave no
        // folder behind.
        if (Directory.Exists(m_saveFolder)) Directory.Delete(m_saveFolder, true);
    }

    /// <summary>An object that is woken only once the test has set its fields, as a scene's object is.</summary>
    static T MakeSet<T>(string name, Action<T> set, params Type[] others) where T : Component
    {
        var o = new GameObject(name);
        // The object is inactive while components are added and set, so their Awake runs only on
        // activation and already sees the assigned fields.
        o.SetActive(false);
        foreach (Type t in others) o.AddComponent(t);
        T c = o.AddComponent<T>();
        set(c);
        o.SetActive(true);
        return c;
    }

    static Text Label(GameObject parent)
    {
        var o = new GameObject("Text");
        o.transform.SetParent(parent.transform);
        return o.AddComponent<Text>();
    }

    static PLUI_Button DialogButton(string name)
    {
        var o = new GameObject(name);
        Label(o);
        return o.AddComponent<PLUI_Button>();
    }

    /// <summary>The message dialog scene: the view, its texts, buttons and its own EventSystem.</summary>
    static PLUI_MessageDialog_View MakeDialogView()
    {
        // The dialog view gets its own EventSystem and input module, separate from any menu's, and
        // the setter passes the module to the view.
        var module = MakeSet<PLUI_InputModule>("DialogEventSystem", m => { }, typeof(EventSystem));
        return MakeSet<PLUI_MessageDialog_View>("MessageDialogUI", v =>
        {
            v.m_UIInputModule = module;
            v.m_Title = new GameObject("Title").AddComponent<Text>();
            v.m_Message = new GameObject("Message").AddComponent<Text>();
            // The Canvas is one of the extra components MakeSet adds before the setter runs, so
            // GetComponent finds it here.
            v.m_DialogUI = v.GetComponent<Canvas>();
            v.m_SingleButtonGroup = new GameObject("Single").AddComponent<CanvasGroup>();
            v.m_DualButtonGroup = new GameObject("Dual").AddComponent<CanvasGroup>();
            v.m_SingleButton = DialogButton("OK");
            v.m_ButtonOne = DialogButton("One");
            v.m_ButtonTwo = DialogButton("Two");
        }, typeof(Canvas));
    }

    /// <summary>The platform layer's scenes, as the booter loads them, with what they hold.</summary>
    void MakePlatformLayer(float safeArea = 1f)
    {
        // LoadScene in additive mode completes on the next frame, so one step runs before the
        // scene can be found by name and made active.
        SceneManager.LoadScene(Constants.k_strScene_00_PlatformLayer, LoadSceneMode.Additive);
        Engine.Step();
        // New GameObjects go into the active scene, so everything Make creates from here on
        // belongs to the platform layer scene.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(Constants.k_strScene_00_PlatformLayer));

        Make<PL_UpdateFirst>();
        m_plm = Make<PLManager>();
        // The safe area ratio feeds the UI scaler;
        // StartUpRegistersTheUIsAndTheLoadingOverlayCoversALoad passes 0.9 and expects a HUD scale
        // of 0.9 on every axis.
        m_plm.m_SystemUISafeAreaRatio = safeArea;
        Make<PL_LocalisationManager>();
        // Saves go to the per-instance temporary folder instead of a real save location.
        Make<VELVELOR_GameSpecific>().m_SaveFolder = m_saveFolder;
        Make<PL_IdentityManager>();
        Make<PLID_ControllerManager>();
        Make<PLID_UserManager>();
        Make<PLID_UserDataManager>();
        Make<PLI_ControllerInputDefinitionManager>();
        Make<PL_InputManager>();
        Make<PLUI_NavigationMode>();
        Make<PL_DialogManager>();
        Make<PL_OnlineManager>();
        Make<PLO_MultiPlayerService>();
        m_saveUI = MakeSet<PLUI_LoadAndSave>("SaveLoadUI", ui =>
        {
            ui.m_LoadAndSaveUICanvas = ui.GetComponent<Canvas>();
            ui.m_AutoSaveMessage = new GameObject("AutoSave").AddComponent<CanvasGroup>();
            ui.m_LoadingUI = new GameObject("Loading").AddComponent<CanvasGroup>();
            ui.m_SavingUI = new GameObject("Saving").AddComponent<CanvasGroup>();
        }, typeof(Canvas));
        m_loadingUI = MakeSet<PLUI_LoadingScreen>("LoadingScreenUI", ui =>
        {
            ui.m_LoadingScreenCanvas = ui.GetComponent<Canvas>();
            ui.m_LoadingScreenCanvasGroup = ui.GetComponent<CanvasGroup>();
            // The loading overlay stays up for at least 0.25 seconds, even when the level loads
            // sooner.
            ui.m_MinimumLoadingScreenDisplayTime = 0.25f;
        }, typeof(Canvas), typeof(CanvasGroup));
        Make<LoadingScreen>();
        Make<PLUI_ButtonHelpBar>();
        Make<PL_UpdateLast>();
    }

    // The platform layer starts, the UIs register with the hub, the safe-area scale applies and
    // the loading overlay covers a level load.
    [Fact]
    public void StartUpRegistersTheUIsAndTheLoadingOverlayCoversALoad()
    {
        MakePlatformLayer(0.9f);
        var hud = new GameObject("HUD");
        hud.AddComponent<RectTransform>();
        hud.AddComponent<PLUI_SystemSafeArea_UIScaler>();
        // One step lets the UIs register with the hub and the scaler apply the safe area before
        // anything is asserted.
        Engine.Step();

        Assert.Same(m_saveUI, m_plm.LoadAndSaveUI);
        Assert.Same(m_loadingUI, m_plm.LoadingScreenUI);
        Assert.NotNull(m_plm.GameSpecific);
        Assert.NotNull(GameSaveManager.Instance);
        Assert.Equal(Vector3.one * 0.9f, hud.transform.localScale);

        m_plm.LoadingScreen.RequestLoadLevel(Constants.k_strScene_02_TitleScreen);
        // One frame after the request the hub reports a load in progress and the overlay is fully
        // opaque.
        Engine.Step();
        Assert.True(m_plm.IsLoading());
        Assert.Equal(1f, m_loadingUI.m_LoadingScreenCanvasGroup.alpha);
        // RunUntil gives up after 100 frames and returns false, failing the assert if the load
        // never ends.
        Assert.True(Engine.RunUntil(() => !m_plm.IsLoading(), 100));
        Assert.Equal(0f, m_loadingUI.m_LoadingScreenCanvasGroup.alpha);
        Assert.Equal(Constants.k_strScene_02_TitleScreen, SceneManager.GetActiveScene().name);
    }

    // The tracker: after a level that the network manager loads, the hub is told of the
    // loading while the level's post-load manager is enabling, and of its end once it has finished.
    [Fact]
    public void TrackerReportsTheNetworkLoadUntilThePostLoadInitHasFinished()
    {
        MakePlatformLayer();
        SceneLoadingTracker tracker = Make<SceneLoadingTracker>();
        NetworkManager_Custom network = Make<NetworkManager_Custom>();
        network.onlineScene = "LEVEL01";
        // Starting the server loads LEVEL01 as the online scene; the tracker is made first so it
        // sees that load.
        network.StartServer();
        Engine.Step();
        var manager = Make<ScenePostLoadInitManager>();
        var waiter = Make<PL_OnScreenLog>();
        // The post-load manager waits for one tick from the waiter, and until that tick the
        // tracker must report Initialising and the hub must report loading.
        manager.addBehaviourToWaitFor(waiter, 1);
        Engine.Step();
        Assert.Equal(SceneLoadingTracker.ESceneLoadingStatus.Initialising, tracker.SceneLoadingStatus);
        Assert.True(m_plm.IsLoading());

        // After the single tick and two frames the tracker must be back to NotLoading and the hub
        // idle.
        manager.setTickForBehaviour(waiter);
        Engine.Run(2);
        Assert.Equal(SceneLoadingTracker.ESceneLoadingStatus.NotLoading, tracker.SceneLoadingStatus);
        Assert.False(m_plm.IsLoading());
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    // The post-load manager switches its scene's DelayedEnablers on and reports
    // completion once the registered behaviours have ticked through.
    [Fact]
    public void PostLoadInitEnablesDelayedObjectsAndCompletesAfterTheTicks()
    {
        var manager = Make<ScenePostLoadInitManager>();
        var enablers = new GameObject[3];
        for (int i = 0; i < enablers.Length; i++)
        {
            enablers[i] = new GameObject("delayed" + i);
            // Each child is inactive before its DelayedEnabler is added, so only the manager's
            // enabling pass can switch it on.
            enablers[i].SetActive(false);
            enablers[i].AddComponent<DelayedEnabler>();
            enablers[i].transform.parent = manager.transform;
        }
        var waiter = Make<PL_OnScreenLog>();
        // The waiter must tick twice before enabling can finish.
        manager.addBehaviourToWaitFor(waiter, 2);

        Engine.Run(2);
        Assert.All(enablers, o => Assert.True(o.activeSelf));
        Assert.False(manager.HasFinishedEnabling());
        // With the children enabled but no tick yet, the reported completion proportion is 0.5 and
        // enabling is not finished.
        Assert.Equal(0.5f, manager.GetInitialisationCompletionProportion());

        manager.setTickForBehaviour(waiter);
        // The second tick meets the count of two, so one more frame reports enabling as finished.
        manager.setTickForBehaviour(waiter);
        Engine.Step();
        Assert.True(manager.HasFinishedEnabling());
    }

    // Each splash fades in with its sprite and clip, then the autosave message shows and the
    // title screen loads through the loading screen.
    [Fact]
    public void SplashesFadeInThenTheAutosaveMessageThenTheTitleScreen()
    {
        MakePlatformLayer();
        var sprites = new[] { new Sprite(), new Sprite() };
        var clips = new[] { new AudioClip(), new AudioClip() };
        MakeSet<PL_SplashScreenContainer>("SplashContainer", c =>
        {
            c.m_SplashItems = new PL_SplashScreenContainer.PL_SplashScreenItem[2];
            // Two splashes, each with its own sprite and clip, shown for 0.5 seconds with fades of
            // 0.25 seconds.
            for (int i = 0; i < 2; i++)
                c.m_SplashItems[i] = new PL_SplashScreenContainer.PL_SplashScreenItem { m_SplashSprite = sprites[i], m_SplashClip = clips[i], m_SplashScreenTime = 0.5f };
            c.m_SplashFadeTime = 0.25f;
            c.m_SplashDefaultDisplayTime = 0.5f;
        });
        var a = new GameObject("A").AddComponent<CanvasGroup>();
        var b = new GameObject("B").AddComponent<CanvasGroup>();
        a.gameObject.AddComponent<Image>();
        b.gameObject.AddComponent<Image>();
        var splashes = MakeSet<PL_SplashScreens>("Splashes", s =>
        {
            s.m_SplashDisplayerA = a;
            s.m_SplashDisplayerB = b;
            s.m_SplashAudioSource = s.GetComponent<AudioSource>();
        }, typeof(AudioSource));

        // The first splash fades in on displayer A with sprite 0 and clip 0; the second then fades
        // in on B with sprite 1.
        Assert.True(Engine.RunUntil(() => a.alpha == 1f, 100));
        Assert.Same(sprites[0], a.GetComponent<Image>().sprite);
        Assert.Same(clips[0], splashes.m_SplashAudioSource.clip);
        Assert.True(Engine.RunUntil(() => b.alpha == 1f, 100));
        Assert.Same(sprites[1], b.GetComponent<Image>().sprite);
        // Within five frames of B reaching full alpha, A must be fully faded out, and clip 1 must
        // be playing.
        Assert.True(Engine.RunUntil(() => a.alpha == 0f, 5));
        Assert.Same(clips[1], splashes.m_SplashAudioSource.clip);

        // After the splashes the autosave message must show, then the title screen loads and the
        // message is hidden again.
        Assert.True(Engine.RunUntil(() => m_saveUI.m_AutoSaveMessage.alpha == 1f, 100));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == Constants.k_strScene_02_TitleScreen, 200));
        Assert.Equal(0f, m_saveUI.m_AutoSaveMessage.alpha);
    }

    // A pad and mouse-and-keys are listed with connect and disconnect events, and the pad's
    // buttons and sticks, the mouse and its wheel read through the input manager.
    [Fact]
    public void ControllersConnectAndReadThroughTheInputManager()
    {
        MakePlatformLayer();
        var controllers = PLManager.Get().IdentityManager.ControllerManager;
        var connected = new List<SPL_ControllerID>();
        var disconnected = new List<SPL_ControllerID>();
        controllers.Event_OnControllerWasConnected += connected.Add;
        controllers.Event_OnControllerWasDisconnected += disconnected.Add;
        // Naming one joystick makes one pad connect on the next step; the connected list shows pad
        // 0 before MouseAndKeys.
        Input.SetJoystickNames("Xbox Pad");
        Engine.Step();
        // Controller index 0 is the pad read through Unity's "joystick 1" input names below.
        var pad = new SPL_ControllerID(0);
        Assert.Equal(new[] { pad, SPL_ControllerID.MouseAndKeys }, connected);
        Assert.Equal("Xbox Pad", controllers.GetConnectedControllerTypeName(pad));

        var input = PLManager.Get().InputManager;
        // Button 0 of joystick 1 reads as Confirm and Joy1Axis1 as the primary stick's x axis,
        // compared to three decimal places.
        Input.SetKey("joystick 1 button 0", true);
        Input.SetAxis("Joy1Axis1", 1f);
        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse ScrollWheel", 0.5f);
        Input.mousePosition = new Vector3(10f, 20f, 0f);
        Engine.Step();
        Assert.True(input.ButtonHasJustBeenPressed(pad, PL_InputManager.EJoyPadButtons.Confirm));
        Assert.Equal(1f, input.GetStick(pad, PL_InputManager.EJoyPadSticks.Primary).x, 3);
        Assert.True(input.MouseButtonIsPressed(PL_InputManager.EMouseButtons.Left));
        Assert.Equal(0.5f, input.GetMouseWheel());
        Assert.Equal(new Vector2(10f, 20f), input.GetMousePosition());

        // Releasing the key counts as just released on the very next step.
        Input.SetKey("joystick 1 button 0", false);
        Engine.Step();
        Assert.True(input.ButtonHasJustBeenReleased(pad, PL_InputManager.EJoyPadButtons.Confirm));

        // Clearing the joystick names disconnects pad 0 only; MouseAndKeys stays connected.
        Input.SetJoystickNames();
        Engine.Step();
        Assert.Equal(new[] { pad }, disconnected);
    }

    // A key is read and rebound by action.
    [Fact]
    public void KeyBindingsGetAndSetTheKeyOfAnAction()
    {
        var bindings = new PCKeyBindings();
        // Space is the default jump key, and setting J replaces it for that action.
        Assert.Equal(KeyCode.Space, bindings.getKeyCodeForAction(VELVELOR_KeyAction.eJump));

        bindings.setKeyCodeForAction(KeyCode.J, VELVELOR_KeyAction.eJump);
        Assert.Equal(KeyCode.J, bindings.getKeyCodeForAction(VELVELOR_KeyAction.eJump));
    }

    // User 0 signs in on the first update with mouse and keys; a sign-in request answers on
    // the next frame; the display name is the Steam persona.
    [Fact]
    public void TheUserSignsInOnTheFirstUpdateAndARequestAnswersNextFrame()
    {
        MakePlatformLayer();
        var users = PLManager.Get().IdentityManager.UserManager;
        var signedIn = new List<SPL_UserID>();
        users.Event_OnUserSignedIn += signedIn.Add;
        // The first step signs in user 0 on MouseAndKeys and makes them the active user and
        // controller.
        Engine.Step();
        Assert.Equal(new[] { new SPL_UserID(0) }, signedIn);
        Assert.Equal(new SPL_UserID(0), m_plm.ActiveUser);
        Assert.Equal(SPL_ControllerID.MouseAndKeys, m_plm.ActiveController);

        SPL_UserID answered = SPL_UserID.Invalid;
        users.RequestSystemUserSignInUIForController(SPL_ControllerID.MouseAndKeys, (c, u) => answered = u, c => { });
        // The sign-in request is Busy until the next frame, when the callback receives user 0 and
        // the status returns to Inactive.
        Assert.Equal(PLID_UserManager.ESystemUserSignInUIStatus.Busy, users.UserSignInWithControllerCheckStatus());
        Engine.Step();
        Assert.Equal(new SPL_UserID(0), answered);
        Assert.Equal(PLID_UserManager.ESystemUserSignInUIStatus.Inactive, users.UserSignInWithControllerCheckStatus());
        Assert.Equal(Steamworks.SteamFriends.GetPersonaName(), users.GetUserDisplayName(answered));
    }

    // The menu's module restores the remembered selection when the pad takes over, repeats a
    // held move after the threshold, submits (cancel wins over confirm), and gives way to a dialog's
    // EventSystem and back.
    [Fact]
    public void MenuNavigationRestoresRepeatsSubmitsAndSwapsTheEventSystem()
    {
        MakePlatformLayer();
        var items = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            items[i] = new GameObject("Item" + i).AddComponent<Button>();
            // The buttons are stacked at y 0, -1 and -2, so a downward move goes from Item0 to
            // Item1 to Item2.
            items[i].transform.position = new Vector3(0f, -i, 0f);
        }
        int presses = 0;
        items[1].onClick.AddListener(() => presses++);
        var menu = MakeSet<PLUI_InputModule>("MenuEventSystem", m =>
        {
            m.m_ParentEventSystemStartsEnabled = true;
            m.GetComponent<EventSystem>().firstSelectedGameObject = items[0].gameObject;
        }, typeof(EventSystem));
        var system = menu.GetComponent<EventSystem>();
        var nav = m_plm.InputManager.UINavigation;
        Engine.Run(2);
        // After two frames the menu is in mouse mode; a vertical axis input switches it to
        // controller mode and selects the first item.
        Assert.True(nav.ModeIs(PLUI_NavigationMode.EMode.Mouse));

        Input.SetAxis("Vertical", -1f);
        Engine.Step();
        Assert.True(nav.ModeIs(PLUI_NavigationMode.EMode.Controller));
        Assert.Same(items[0].gameObject, system.currentSelectedGameObject);
        // The hold start time is recorded so the repeat delay can be measured as at least 0.5
        // seconds.
        float heldFrom = Time.unscaledTime;
        Assert.True(Engine.RunUntil(() => system.currentSelectedGameObject == items[1].gameObject, 60));
        Assert.True(Time.unscaledTime - heldFrom >= 0.5f);
        // After the first repeat, the next one comes within eight frames.
        Assert.True(Engine.RunUntil(() => system.currentSelectedGameObject == items[2].gameObject, 8));

        Input.SetAxis("Vertical", 0f);
        Engine.Step();
        Input.SetAxis("Vertical", 1f);
        Engine.Step();
        // With the axis released for one frame, an upward move from Item2 lands on Item1.
        Assert.Same(items[1].gameObject, system.currentSelectedGameObject);
        Input.SetAxis("Vertical", 0f);
        Input.SetKey("return", true);
        Input.SetKey("escape", true);
        // Return and escape pressed in the same frame give no click, as cancel wins over confirm.
        Engine.Step();
        Assert.Equal(0, presses);
        Input.SetKey("return", false);
        Input.SetKey("escape", false);
        Engine.Step();
        // Both keys were released for a frame, so this return press clicks Item1 once.
        Input.SetKey("return", true);
        Engine.Step();
        Assert.Equal(1, presses);

        var dialog = MakeSet<PLUI_InputModule>("DialogEventSystem", m => { }, typeof(EventSystem));
        // The dialog's module disables the menu's EventSystem and becomes EventSystem.current;
        // stopping it gives both back.
        dialog.StartHandlingInputWithDefaultSelection(items[0].gameObject);
        Assert.False(system.enabled);
        Assert.Same(dialog.GetComponent<EventSystem>(), EventSystem.current);
        dialog.StopHandlingInput();
        Assert.True(system.enabled);
        Assert.Same(system, EventSystem.current);
    }

    // The dialog stack shows each kind through the view with its localised texts; a press, a
    // met condition, the end of a wait or a pad's confirm closes it and the callback gets the result.
    [Fact]
    public void MessageDialogsShowTheirTextsAndCloseOnAPressOrCondition()
    {
        // The pad is named before the platform layer starts, so it is connected when the reacquire
        // dialog is waiting for a confirm.
        Input.SetJoystickNames("Xbox Pad");
        MakePlatformLayer();
        var view = MakeDialogView();
        Engine.Run(2);
        var dialogs = m_plm.DialogManager;
        var results = new List<PLUI_MessageDialog_View.EButtonPressResult>();
        PLD_MessageDialog_Model.delOnDialogClosedCallback closed = (m, r) => results.Add(r);

        // A two-button question whose default button is Two, so Two is selected when the dialog
        // shows.
        var question = new PLD_MessageDialog_Model(closed, "IDTITLE_NOTIFICATION", "IDMSG_AUTOSAVE_ERROR", "ID_OK", "ID_CANCEL", PLD_MessageDialog_Model.EDefaultButton.Two);
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(question);
        Engine.Run(2);
        Assert.Same(question, view.GetCurrentlyDisplayedDialog());
        Assert.Equal("Notification", view.m_Title.text);
        Assert.Equal("The game could not be saved.", view.m_Message.text);
        Assert.Equal("Cancel", view.m_ButtonTwo.GetComponentInChildren<Text>().text);
        Assert.Equal(1f, view.m_DualButtonGroup.alpha);
        Assert.Same(view.m_ButtonTwo.gameObject, EventSystem.current.currentSelectedGameObject);
        // While the dialog is shown, focus belongs to the platform layer rather than the game.
        Assert.True(m_plm.GameFocusManager.PlatformLayerHasFocus());
        // Pressing Two closes the dialog on the next frame, sends ButtonTwo to the callback and
        // disables the dialog canvas.
        view.UIEventCB_OnButtonTwoSelected();
        Engine.Step();
        Assert.Equal(new[] { PLUI_MessageDialog_View.EButtonPressResult.ButtonTwo }, results);
        Assert.False(view.m_DialogUI.enabled);

        var until = new PLD_MsgDlgMdl_DisplayUntilConditionMet(closed, "IDTITLE_NOTIFICATION", "IDMSG_LOADINGSAVE_ERROR");
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(until);
        Engine.Run(3);
        Assert.Same(until, view.GetCurrentlyDisplayedDialog());
        // This kind stays up until ConditionMetStopDisplaying is called; one frame later nothing
        // is displayed.
        until.ConditionMetStopDisplaying();
        Engine.Step();
        Assert.Null(view.GetCurrentlyDisplayedDialog());

        var wait = new PLD_MsgDlgMdl_PleaseWait(closed, "IDTITLE_NOTIFICATION", "IDMSG_AUTOSAVE_ERROR");
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(wait);
        Engine.Step();
        // The please-wait message starts with the localised text followed by a line break.
        Assert.StartsWith("The game could not be saved.\n", view.m_Message.text);
        // An early close request is deferred: the dialog stays up for a frame and closes by itself
        // within 90 frames.
        Assert.Equal(PLD_MsgDlgMdl_PleaseWait.CloseRequestResult.MinimumTimeHasNotPassedWillCloseLater, wait.RequestCloseDialog());
        Engine.Step();
        Assert.Same(wait, view.GetCurrentlyDisplayedDialog());
        Assert.True(Engine.RunUntil(() => view.GetCurrentlyDisplayedDialog() == null, 90));

        var reacquire = new PLD_MsgDlgMdl_ReaquireController(closed, "IDTITLE_NOTIFICATION", "IDMSG_LOADINGSAVE_ERROR");
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(reacquire);
        Engine.Step();
        Input.SetKey("joystick 1 button 0", true);
        // A pad confirm closes the reacquire dialog and records pad 0 as the confirmed controller.
        Assert.True(Engine.RunUntil(() => view.GetCurrentlyDisplayedDialog() == null, 3));
        Assert.Equal(new SPL_ControllerID(0), reacquire.GetConfirmedController());
        // Four dialogs closed, question, condition, wait and reacquire, so the callback ran four
        // times.
        Assert.Equal(4, results.Count);
    }

    // The one-button kinds: updatable text, a cancellable wait, confirm with any pad (space on
    // the keyboard) and no-controllers, which closes once a controller can engage.
    [Fact]
    public void OneButtonDialogsUpdateTheirTextAndCloseOnAPressOrAnyConfirm()
    {
        MakePlatformLayer();
        var view = MakeDialogView();
        Engine.Run(2);
        var dialogs = m_plm.DialogManager;
        var results = new List<PLUI_MessageDialog_View.EButtonPressResult>();
        PLD_MessageDialog_Model.delOnDialogClosedCallback closed = (m, r) => results.Add(r);
        // The single button's label is read from its Text child, made by DialogButton.
        Text buttonText = view.m_SingleButton.GetComponentInChildren<Text>();

        var updatable = new PLD_MsgDlgMdl_ConfirmationWithUpdatableText(closed, "IDTITLE_NOTIFICATION", "IDMSG_AUTOSAVE_ERROR");
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(updatable);
        Engine.Step();
        // The updatable-text confirmation shows one OK button in the single group; its message can
        // be replaced by string ID while it is up.
        Assert.Equal("OK", buttonText.text);
        Assert.Equal(1f, view.m_SingleButtonGroup.alpha);
        updatable.UpdateMessageFromLOCsID("IDMSG_LOADINGSAVE_ERROR");
        Engine.Step();
        Assert.Equal("The save data could not be loaded.", view.m_Message.text);
        view.UIEventCB_OnButtonOneSelected();
        Engine.Step();

        var cancellable = new PLD_MsgDlgMdl_PleaseWaitCancellable(closed, "IDTITLE_NOTIFICATION", "IDMSG_AUTOSAVE_ERROR");
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(cancellable);
        Engine.Step();
        // The cancellable wait labels its one button Cancel, and pressing it reports ButtonOne.
        Assert.Equal("Cancel", buttonText.text);
        view.UIEventCB_OnButtonOneSelected();
        Engine.Step();

        var anyPad = new PLD_MsgDlgMdl_ConfirmWithAnyController(closed, "IDTITLE_NOTIFICATION", "IDMSG_AUTOSAVE_ERROR", "ID_OK");
        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(anyPad);
        Engine.Step();
        // Space counts as the keyboard confirm for the any-controller dialog, which closes and
        // reports None.
        Input.SetKey("space", true);
        Assert.True(Engine.RunUntil(() => view.GetCurrentlyDisplayedDialog() == null, 3));

        dialogs.PushDialogOntoDisplayStackIfNotAlreadyInStack(new PLD_MsgDlgMdl_NoControllers(closed, "IDTITLE_NOTIFICATION", "IDMSG_AUTOSAVE_ERROR"));
        Engine.Step();
        // A controller can already engage, so the no-controllers dialog is gone after one step and
        // reports None.
        Assert.Null(view.GetCurrentlyDisplayedDialog());
        Assert.Equal(new[] { PLUI_MessageDialog_View.EButtonPressResult.ButtonOne, PLUI_MessageDialog_View.EButtonPressResult.ButtonOne,
            PLUI_MessageDialog_View.EButtonPressResult.None, PLUI_MessageDialog_View.EButtonPressResult.None }, results);
    }

    // The language file loads and strings are looked up by id; an id with no text comes back
    // as itself.
    [Fact]
    public void TheLanguageFileLoadsAndStringsAreFoundById()
    {
        MakePlatformLayer();
        Engine.Step();
        var loc = m_plm.LocalisationManager;
        // ID_OK resolves to "OK" and the loaded file holds more than ten strings.
        Assert.Equal("OK", loc.GetLocalisedStringForStringID("ID_OK"));
        Assert.True(loc.GetLocalisedStringCount() > 10);
        // An unknown ID comes back unchanged as its own text.
        Assert.Equal("NO_SUCH_ID", loc.GetLocalisedStringForStringID("NO_SUCH_ID"));
    }

    // Fallback: Steam reports French, which has no file, so English loads.
    [Fact]
    public void ALanguageWithNoFileFallsBackToEnglish()
    {
        // The Steam language is set before SteamInterface and the platform layer are made, so
        // startup reads French.
        Steamworks.SteamHost.gameLanguage = "french";
        Make<SteamInterface>();
        MakePlatformLayer();
        Engine.Step();
        // French is still reported as the system language, the missing resource is logged, and
        // lookups use the English text.
        Assert.Equal(PL_LocalisationManager.ESupportedLanguages.French, m_plm.LocalisationManager.GetSystemLanguage());
        Assert.Contains(log, l => l.Contains("Localisation Text Resource Not Found"));
        Assert.Equal("OK", m_plm.LocalisationManager.GetLocalisedStringForStringID("ID_OK"));
    }
}
