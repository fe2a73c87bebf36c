/// <summary>
/// Defines shared enumerations and a few small interfaces used across the game: agent moods and
/// behaviours, factions, lobby and network states, mission objectives, UI markers, shop items,
/// input actions and controller buttons. Most enums take implicit values counting up from zero, so
/// the first member is also what a default or uninitialised field holds. A few enums set explicit
/// or repeated values, and code that casts these to integers, saves them, or uses them as indices
/// depends on those numbers.
/// </summary>
public enum EmotionState
{
    /// <summary>
    /// Value 0, so a freshly created EmotionState field reads as chill until it is assigned.
    /// </summary>
    chill,
    searching,
    aggro,
    protective,
    spotting,
    scanning,
    dead
}

public enum EnemyType
{
    player, nemesis, logicMini, enforcer, civilian,
}

public enum Faction
{
    /// <summary>
    /// Unlisted members count up from the previous explicit value: FactoryGoons is 2 and Bikers is
    /// 8.
    /// </summary>
    Civilian = 0,
    Suits = 1,
    FactoryGoons,
    Punks,
    Commandos,
    MiniGolfers,
    SortOfNaked,
    YakuzaMonks,
    Bikers,
    /// <summary>
    /// Special and Police jump to 99 and 100, leaving a gap above the numbered gang factions.
    /// </summary>
    Special = 99,
    Police = 100,
}

public enum GuardBehaviourState
{
    passive,
    searchingNoTarget,
    searchingForTarget,
    engagingFromCover,
    engagingDirectly,
    dead
}

public enum GameType
{
    singlePlayer, server, client
}
public enum GroupTactics
{
    normal, defensive, aggressive
}
public enum GuardPostState
{
    fresh,
    changed,
    cleared
}
public interface IPLI_UIInputsMessageDialog
{
    bool ControllerInputIsActive();
    bool ControllerMovementInputHasJustMovedFromRest();
    UnityEngine.Vector2 GetControllerMovementVector();
    bool ControllerConfirmButtonPressed();
    bool ControllerCancelButtonPressed();
    /// <summary>
    /// Returns the controller that pressed confirm, so a dialog can tell which pad answered it.
    /// </summary>
    PlatformLayer.SPL_ControllerID GetControllerID_IfButtonHasJustBeenPressed_Confirm();
}
public interface IUpdateable
{
    /// <summary>
    /// Both methods take the elapsed time dt, so implementers can scale their work by it.
    /// </summary>
    void OnUpdate(float dt);
    void OnFastUpdate(float dt);
}
public enum InputState
{
    MouseKeyboard, Controller
}
public enum KillObjectiveType
{
    anyWeaponKill,
    meleeKill,
    bulletKill,
    explosionKill
}

public enum LobbyGameStatus
{
    inLobby, inLobbyFull, inGame, closed
}

public enum LobbyType
{
    host, client, lanHost, lanClient
}

public enum LoopState
{
    normal,
    action,
    transition
}
public enum MPListType
{
    /// <summary>
    /// Declared out of numeric order. online is 0, so it is the default value, not lan.
    /// </summary>
    lan = 1,
    online = 0,
}
public enum MapCode
{
    market, tears, autoshow, looksLikeAQuadrocopter, MainArea,
    hrbrt
}
public enum MeshToUseType
{
    /// <summary>
    /// Fixed numbers keep stored or serialized choices stable if members are reordered.
    /// </summary>
    regularMeshes = 0,
    debonedCivilians = 1,
    debonedBodyGuards = 2
}

public enum MissionType
{
    bespoke,
    parkourGeneric,
    runnerTakeDownGeneric,
    nuBabaClear
}
public enum MultiplayerGameType
{
    /// <summary>
    /// arraySize is 2, the count of real modes before it, so it can size an array indexed by mode.
    /// </summary>
    deathMatch, royale, arraySize
}

public enum NemesisBehaviour
{
    stealth, waiting, engaging, escape, dead
}
public enum NemesisType
{
    melee, sniper, assault
}


public enum ObjectiveMarkerType
{
    standard, speaker, target, search, timed, cashIn, terminal
}
public enum ObjectiveState
{
    undiscovered,
    notStarted,
    inProgress,
    complete,
    failed,
    skipped
}
public enum ObjectiveType
{
    custom,
    trigger,
    locate,
    kill,
    clear
}
public enum OffMeshLinkAgentType
{
    maxLogic, logicMini, regularAgent, cat
}
public enum OnlineConnectionState
{
    idle,
    joining,
    creating
}
public enum OnScreenMarkerType
{
    miniTarget, nemesis, player, bike,
    guardPost, refillStation, shop, agentEmotion,
    mission, cat, logicMini, maxLogic,
    protectTarget, nemesisAlly, nuBabaAgentType,
    secret, activeTerminal, cash, secretButton
}

public interface PLUI_IDynamicSelectableChild
{
    UnityEngine.UI.Selectable GetSelectable();
    void SetDynamicParent(PLUI_ControlledMenu_DynamicSelectableParent cParent);
    PLUI_ControlledMenu_DynamicSelectableParent GetDynamicParent();
}
public enum PeekState
{
    none,
    startPeek,
    waitingToPeek,
    peeking
}

public enum RaceCheckPointType
{
    normal, timeCheck, finishLine
}
public enum RespawnType
{
    restart, chooseSpawn, cancel
}
public enum ShopItemType
{
    weapon,
    grenade,
    tracka,
    outfit,
    ammo,
    skin
}
public enum SecretDoorType
{
    button, target
}

public enum SideQuestType
{
    /// <summary>
    /// fran and illy share bart's value of 2, so the three compare equal and cannot be told apart
    /// once stored.
    /// </summary>
    tiffany, tycho, bart, fran = bart, illy = bart
}
public enum SkinType
{
    weapon,
    cat,
    coat
}
public enum SpecialSegmentType
{
    none, grenade, clothing, pet
}
public enum SpeakerMood
{
    Normal,
    Happy,
    Sad,
    Angry,
    Psycho,
    Determined,
    Suspicious,
    Guilty,
    Desperate,
    Content,
    Surprised,
    Bored,
    Concerned,
    Terrified,
    FineWithIt,
    Amused,
    Appalled,
    Injured
}

public enum StagePosition { left, right }

public enum T42ErrorCodes
{
    SteamNotInitialised,
    SteamLobbyCreationFailed,
    SteamLobbyJoinFailed,
    SteamInviteDialogFailed,
    UNETJoinFailed,
    UNETCreateFailed
}

public enum VELVELOR_KeyAction
{
    eLeft, eRight, eUp, eDown, eJump, eCrouch, eCCSpin, eCSpin, eSkin, eRun, eUse,
    eWeaponWheel, eCoat, eMap, eCat, eClothing
}
public enum TankBehaviourState
{
    chill, tracking, engaging, dead
}
public enum TrackaCatEmotionState
{
    chill,
    spotting,
    scanning,
    scared
}
public enum TrackaCatState
{
    following, stopped, locating
}
public enum WeaponType
{
    unarmed,
    melee,
    pistol,
    rifle,
    sniper,
    special,
    grenade
}

public enum XboxPcButtonMap
{
    /// <summary>
    /// Each value minus 330 gives a button index: aButton is 0, bButton 1, xButton 2, yButton 3, up
    /// to r3Button at 9.
    /// </summary>
    aButton = 330, // the "A" button
    xButton = 332, // the "X" button
    yButton = 333, // the "Y" button
    bButton = 331, // the "B" button
    rbButton = 334, // the "RB" button
    lbButton = 335, // the "LB" button
    r3Button = 339, // the "RS" button
    l3Button = 338, // the "LS" button
    selectButton = 336, // the "select" button
    startButton = 337, // the "start" button
}
