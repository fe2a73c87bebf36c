/*
 * Tracks whether the local player is inside the ring's trigger and tells RoyaleCanvas on each
 * change. Ragdolling players and other objects are ignored.
 */
using UnityEngine;

public class DeathCircleCollider : MonoBehaviour
{
    public GameObject localPlayerObject;
    public bool playerInZone = false;
    private Collider thisCollider;

    private void Awake()
    {
        thisCollider = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // playerInZone blocks repeat entries, so setInZone(true) is called once per transition.
        if(PlayerMovement.current != null && !PlayerMovement.current.isRagdolling && !playerInZone &&  other.gameObject == PlayerMovement.current.gameObject)
        {
            if (RoyaleCanvas.shared != null)
            {
                RoyaleCanvas.shared.setInZone(true);
            }

            playerInZone = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // An exit only counts when IsInsideConvex finds the player's position is no longer inside
        // this collider.
        if(playerInZone && PlayerMovement.current != null && !PlayerMovement.current.isRagdolling && !StaticMethods.IsInsideConvex(thisCollider, PlayerMovement.current.transform.position))
        {
            if (RoyaleCanvas.shared != null)
            {
                RoyaleCanvas.shared.setInZone(false);
            }

            playerInZone = false;
        }
    }
}
