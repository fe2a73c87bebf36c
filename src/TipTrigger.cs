/*
 * Shows a tip while the player is inside this trigger. Entering asks TipsController to show
 * tipToShow, and leaving or disabling hides it through TipsCanvas; hiding only takes effect if
 * that tip is still the one on screen.
 */
using UnityEngine;

public class TipTrigger : MonoBehaviour {

    public float tipToShow;
    private bool playerInZone = false;
    private bool isShowing = false;

    // Bounds checker
    private Collider collider;

    void Awake()
    {
        collider = GetComponent<Collider>();
    }

    void OnDisable()
    {
        if (TipsCanvas.shared != null)
        {
            TipsCanvas.shared.hideTip(tipToShow);
        }
    }

    public void OnTriggerEnter( Collider other)
    {
        if ((PlayerMovement.current != null) && (other.gameObject == PlayerMovement.current.gameObject))
        {
            playerInZone = true;
            TipsController.controller.showTipForId(tipToShow);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // An exit is ignored while the player's position still lies inside this convex collider,
        // so the tip only hides once the player's position is actually outside.
        if ((PlayerMovement.current != null) && (other.gameObject == PlayerMovement.current.gameObject)
            && !StaticMethods.IsInsideConvex(collider, PlayerMovement.current.transform.position))
        {
            playerInZone = false;
            TipsCanvas.shared.hideTip(tipToShow);
        }
    }
}
