using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Sits on a list row's button and hands the wheel scroll that lands on the button to the list's
/// ScrollRect, so the list scrolls under the pointer. The list sets mainScroll when it adds the row.
/// </summary>
public class ButtonPassEventToScrollRect : MonoBehaviour, IScrollHandler
{
    public ScrollRect mainScroll;

    public void OnScroll(PointerEventData eventData)
    {
        if (mainScroll != null)
        {
            mainScroll.OnScroll(eventData);
        }
    }
}
