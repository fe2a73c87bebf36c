using UnityEngine;

/// <summary>
/// The zone around the player's bike: inside it, interact gets on the bike, or off it (which runs
/// the bike's getOffBikeAction).
/// </summary>
public class BikeInteractTrigger : MonoBehaviour
{
    public BikeMovement bike;

    [HideInInspector]
    public bool playerInZone;

    void Update()
    {
        if (GamePauseController.paused || bike.bikeFrozen)
        {
            return;
        }

        if (playerInZone && GameControls.controls.interactKeyPressed())
        {
            if (bike.bikeActive)
            {
                bike.useBike(false);
                if (bike.getOffBikeAction != null)
                {
                    bike.getOffBikeAction();
                }
            }
            else
            {
                bike.useBike(true);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerInZone = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerInZone = false;
        }
    }
}
