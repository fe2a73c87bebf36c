using UnityEngine;

/// <summary>
/// Marks a group of selectable UI items (e.g. the map's teleport buttons) that controller
/// navigation moves through as one menu.
/// </summary>
public class PLUI_MenuController : MonoBehaviour
{
}
