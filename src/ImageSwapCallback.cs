/*
 * Relays imgHidden calls to the linked SkinSelectButton's switchImages, and does nothing if none
 * is linked.
 */
using UnityEngine;

public class ImageSwapCallback : MonoBehaviour {
    public SkinSelectButton parentScript;

    public void imgHidden() {
        if (this.parentScript != null) {
            this.parentScript.switchImages();
        }
    }
}
