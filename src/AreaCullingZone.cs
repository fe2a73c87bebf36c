using UnityEngine;

/// <summary>
/// Trigger volume that tells the controller which areas to show while the player is inside, and the
/// music which city zone he is in. Needs a BoxCollider on the same object.
/// </summary>
public class AreaCullingZone : MonoBehaviour
{
    public CulledArea[] areasVisibleFromZone;
    public CityZone cityZone;
    bool playerInZone; //use this to make sure we aren't returning back to the same zone we just left - the player can go back and forth quite quickly
    BoxCollider zoneCollider;

    void Awake()
    {
        zoneCollider = GetComponent<BoxCollider>();
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only the current player's collider counts.
        if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject)
        {
            playerInZone = true;

            if (AreaCullingController.shared != null)
            {
                AreaCullingController.shared.playerEnteredZone(this);
            }

            if (SoundLoopController.controller != null)
            {
                SoundLoopController.controller.playerEnteredZone(cityZone);
            }
        }

    }

    public void OnTriggerExit(Collider other)
    {
        if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject)
        {
            // playerInZone stays true while the player's position is still inside the box bounds.
            if (!zoneCollider.bounds.Contains(PlayerMovement.current.transform.position))
            {
                playerInZone = false;
            }
        }
    }
}
