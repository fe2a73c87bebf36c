using UnityEngine;

/// <summary>
/// The parent of a menu's selectables that are made at run time (PLUI_IDynamicSelectableChild): the
/// children point back at it.
/// </summary>
public class PLUI_ControlledMenu_DynamicSelectableParent : MonoBehaviour
{
}
