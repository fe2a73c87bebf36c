/*
 * One shop row. It holds its ShopItem and owning ShopCanvas, gives its ItemListButton child the
 * list's ScrollRect, and reports a selection back to the canvas with that button's GameObject.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopListItem : MonoBehaviour {
    //Related GameObjects
    [HideInInspector]
    public ShopItem item;
    [HideInInspector]
    public ShopCanvas parentCanvas;

    /// <summary>
    /// The ItemListButton child must exist and carry a ButtonPassEventToScrollRect, or the lookup
    /// throws.
    /// </summary>
    public void setMailScrollForButton(ScrollRect mainScroll) {
        ((ButtonPassEventToScrollRect)this.transform.FindChild("ItemListButton").GetComponent<ButtonPassEventToScrollRect>()).mainScroll = mainScroll;
    }

    public void itemSelected() {
        this.parentCanvas.itemSelected(this.item, this.transform.FindChild("ItemListButton").gameObject);
    }
}
