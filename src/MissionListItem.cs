/*
 * One mission row in the terminal list. It holds its mission and owning TerminalCanvas, gives its
 * MissionListButton child the list's ScrollRect, and reports a selection back to the canvas along
 * with that button's GameObject.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MissionListItem : MonoBehaviour {
    //Related GameObjects
    [HideInInspector]
    public MissionDetails mission;
    [HideInInspector]
    public TerminalCanvas parentCanvas;

    /// <summary>
    /// The MissionListButton child must exist and carry a ButtonPassEventToScrollRect; if it does
    /// not, the chained lookup throws.
    /// </summary>
    public void setMailScrollForButton(ScrollRect mainScroll) {
        ((ButtonPassEventToScrollRect)this.transform.FindChild("MissionListButton").GetComponent<ButtonPassEventToScrollRect>()).mainScroll = mainScroll;
    }

    public void itemSelected() {
        this.parentCanvas.itemSelected(this.mission, this.transform.FindChild("MissionListButton").gameObject);
    }
}
