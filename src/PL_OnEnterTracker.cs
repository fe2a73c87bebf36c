/*
 * Receives pointer-enter events from the event system for this component's object through
 * IPointerEnterHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PL_OnEnterTracker : MonoBehaviour, IPointerEnterHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
    }
}
