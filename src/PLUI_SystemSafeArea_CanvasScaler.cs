/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;


public class PLUI_SystemSafeArea_CanvasScaler : MonoBehaviour
{

}
