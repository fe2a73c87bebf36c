using UnityEngine;
using PlatformLayer;

/// <summary>
/// Hands the input manager the input names for each controller: a pad gets the Xbox pad template
/// made for its joystick number, mouse and keys get the keyboard template. Entries follow the order
/// of PL_InputManager's enums. Axis names are those of the project's input settings.
/// </summary>
public class PLI_ControllerInputDefinitionManager : MonoBehaviour
{
    const float k_fStickDeadzone = 0.2f;
    const float k_fAxisDeadzone = 0.2f;
    const float k_fAxisButtonThreshold = 0.5f;

    PLI_ControllerInputDefinitionTemplate m_cPadTemplate;
    PLI_ControllerInputDefinitionTemplate m_cMouseAndKeysTemplate;

    public PLI_ControllerInputDefinition GetControllerInputDefinitionForControllerID(SPL_ControllerID sController)
    {
        return (sController.IsMouseAndKeys() ? m_cMouseAndKeysTemplate : m_cPadTemplate).InstantiateForController(sController);
    }

    void Awake()
    {
        if (this.CreateSingletonOrDestroyIfDuplicate())
        {
            m_cPadTemplate = MakePadTemplate();
            m_cMouseAndKeysTemplate = MakeMouseAndKeysTemplate();
        }
    }

    void OnDestroy()
    {
        if (this == Singleton<PLI_ControllerInputDefinitionManager>.Instance)
        {
            Singleton<PLI_ControllerInputDefinitionManager>.DestroyBySettingToNull();
        }
    }

    static SPLI_InputButtonDefinition Key(string strName)
    {
        return new SPLI_InputButtonDefinition(strName, EPLI_ButtonType.Button, 0.0f, 1.0f, k_fAxisButtonThreshold);
    }

    static SPLI_InputButtonDefinition AxisButton(string strAxis, float fFullyDisplaced)
    {
        return new SPLI_InputButtonDefinition(strAxis, EPLI_ButtonType.Axis, 0.0f, fFullyDisplaced, k_fAxisButtonThreshold);
    }

    /// <summary>
    /// Buttons as the game's XboxPcButtonMap numbers them; the left stick's Y axis reads down as
    /// positive, so the sticks flip it.
    /// </summary>
    static PLI_ControllerInputDefinitionTemplate MakePadTemplate()
    {
        const string k_strButton = "joystick {0} button ";
        const string k_strAxis = "Joy{0}Axis";
        SPLI_InputButtonDefinition[] asButtons =
        {
            Key(k_strButton + "6"),                 // Home
            Key(k_strButton + "0"),                 // Confirm
            Key(k_strButton + "1"),                 // Cancel
            Key(k_strButton + "7"),                 // Start
            Key(k_strButton + "6"),                 // Select
            Key(k_strButton + "7"),                 // Pause
            Key(k_strButton + "0"),                 // Face_Bottom
            Key(k_strButton + "3"),                 // Face_Top
            Key(k_strButton + "2"),                 // Face_Left
            Key(k_strButton + "1"),                 // Face_Right
            Key(k_strButton + "5"),                 // Shoulder_Left_Top
            Key(k_strButton + "4"),                 // Shoulder_Right_Top
            Key(k_strButton + "8"),                 // StickClick_Left
            Key(k_strButton + "9"),                 // StickClick_Right
            AxisButton(k_strAxis + "9", 1.0f),      // Shoulder_Left_Bottom
            AxisButton(k_strAxis + "10", 1.0f),     // Shoulder_Right_Bottom
            AxisButton(k_strAxis + "7", -1.0f),     // Dpad_Down
            AxisButton(k_strAxis + "7", 1.0f),      // Dpad_Up
            AxisButton(k_strAxis + "6", -1.0f),     // Dpad_Left
            AxisButton(k_strAxis + "6", 1.0f),      // Dpad_Right
            AxisButton(k_strAxis + "2", 1.0f),      // Primary_Down
            AxisButton(k_strAxis + "2", -1.0f),     // Primary_Up
            AxisButton(k_strAxis + "1", -1.0f),     // Primary_Left
            AxisButton(k_strAxis + "1", 1.0f),      // Primary_Right
            AxisButton(k_strAxis + "5", 1.0f),      // Secondary_Down
            AxisButton(k_strAxis + "5", -1.0f),     // Secondary_Up
            AxisButton(k_strAxis + "4", -1.0f),     // Secondary_Left
            AxisButton(k_strAxis + "4", 1.0f),      // Secondary_Right
        };
        SPLI_InputAxisDefinition[] asAxes =
        {
            new SPLI_InputAxisDefinition(k_strAxis + "2", true, k_fAxisDeadzone),     // Primary_DownUp
            new SPLI_InputAxisDefinition(k_strAxis + "1", false, k_fAxisDeadzone),    // Primary_LeftRight
            new SPLI_InputAxisDefinition(k_strAxis + "5", true, k_fAxisDeadzone),     // Secondary_DownUp
            new SPLI_InputAxisDefinition(k_strAxis + "4", false, k_fAxisDeadzone),    // Secondary_LeftRight
            new SPLI_InputAxisDefinition(k_strAxis + "7", false, k_fAxisDeadzone),    // Dpad_DownUp
            new SPLI_InputAxisDefinition(k_strAxis + "6", false, k_fAxisDeadzone),    // Dpad_LeftRight
            new SPLI_InputAxisDefinition(k_strAxis + "9", k_fAxisDeadzone, 0f, 1f, 0f, 1f),   // Trigger_Left
            new SPLI_InputAxisDefinition(k_strAxis + "10", k_fAxisDeadzone, 0f, 1f, 0f, 1f),  // Trigger_Right
        };
        SPLI_InputStickDefinition[] asSticks =
        {
            new SPLI_InputStickDefinition(k_strAxis + "1", 1f, k_strAxis + "2", -1f, k_fStickDeadzone),   // Primary
            new SPLI_InputStickDefinition(k_strAxis + "4", 1f, k_strAxis + "5", -1f, k_fStickDeadzone),   // Secondary
            new SPLI_InputStickDefinition(k_strAxis + "6", 1f, k_strAxis + "7", 1f, k_fStickDeadzone),    // Dpad
        };
        return new PLI_ControllerInputDefinitionTemplate("Xbox Pad", asButtons, asAxes, asSticks);
    }

    /// <summary>
    /// Keys for the buttons; the primary stick is the movement keys (Unity's Horizontal and
    /// Vertical axes), the secondary the mouse, the dpad the arrow keys.
    /// </summary>
    static PLI_ControllerInputDefinitionTemplate MakeMouseAndKeysTemplate()
    {
        SPLI_InputButtonDefinition[] asButtons =
        {
            Key("home"), Key("return"), Key("escape"), Key("return"), Key("tab"), Key("escape"),
            Key("space"), Key("e"), Key("q"), Key("f"),
            Key("left shift"), Key("left ctrl"), Key("c"), Key("v"), Key("z"), Key("x"),
            Key("down"), Key("up"), Key("left"), Key("right"),
            Key("s"), Key("w"), Key("a"), Key("d"),
            Key("k"), Key("i"), Key("j"), Key("l"),
        };
        SPLI_InputAxisDefinition[] asAxes =
        {
            new SPLI_InputAxisDefinition("Vertical", false, k_fAxisDeadzone),
            new SPLI_InputAxisDefinition("Horizontal", false, k_fAxisDeadzone),
            new SPLI_InputAxisDefinition("Mouse Y", false, 0.0f),
            new SPLI_InputAxisDefinition("Mouse X", false, 0.0f),
            new SPLI_InputAxisDefinition("KeysDpadVertical", false, 0.0f),
            new SPLI_InputAxisDefinition("KeysDpadHorizontal", false, 0.0f),
            new SPLI_InputAxisDefinition("Fire2", 0.0f, 0f, 1f, 0f, 1f),
            new SPLI_InputAxisDefinition("Fire1", 0.0f, 0f, 1f, 0f, 1f),
        };
        SPLI_InputStickDefinition[] asSticks =
        {
            new SPLI_InputStickDefinition("Horizontal", 1f, "Vertical", 1f, k_fStickDeadzone),
            new SPLI_InputStickDefinition("Mouse X", 1f, "Mouse Y", 1f, 0.0f),
            new SPLI_InputStickDefinition("KeysDpadHorizontal", 1f, "KeysDpadVertical", 1f, 0.0f),
        };
        return new PLI_ControllerInputDefinitionTemplate("Mouse and Keys", asButtons, asAxes, asSticks);
    }
}
