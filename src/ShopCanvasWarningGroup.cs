/*
 * Relays idleReached to ShopCanvas.shared, which must already be set.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopCanvasWarningGroup : MonoBehaviour {
    public void idleReached() {
        ShopCanvas.shared.idleReached();
    }
}
