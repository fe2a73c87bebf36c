using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player's bike (playerBike, the latest spawned). While the player rides it (bikeActive) and
/// it is not frozen, the movement controls steer and drive its body; the player sits at
/// playerPositionNub (PlayerMovement follows it). Getting off takes the bike away.
/// </summary>
public class BikeMovement : MonoBehaviour
{
    public static BikeMovement playerBike;

    public Rigidbody bikeBody;
    public Transform playerPositionNub;
    public BikeInteractTrigger interactTrigger;
    public float maxSpeed = 20f;
    public float turnSpeed = 90f;

    [HideInInspector]
    public Transform bikeBodyTransform;
    [HideInInspector]
    public bool bikeActive;
    [HideInInspector]
    public bool bikeFrozen;

    /// <summary>Runs when the player gets off by their own choice.</summary>
    public UnityAction getOffBikeAction;

    void Awake()
    {
        playerBike = this;
        bikeBodyTransform = bikeBody.transform;
    }

    void OnDestroy()
    {
        if (playerBike == this)
        {
            playerBike = null;
        }
    }

    public void useBike(bool use)
    {
        bikeActive = use;
        if (!use)
        {
            bikeBody.velocity = Vector3.zero;
            Destroy(transform.root.gameObject);
        }
    }

    public void freezeBike()
    {
        bikeFrozen = true;
        bikeBody.velocity = Vector3.zero;
        bikeBody.isKinematic = true;
    }

    public void unFreezeBike()
    {
        bikeFrozen = false;
        bikeBody.isKinematic = false;
    }

    void FixedUpdate()
    {
        if (!bikeActive || bikeFrozen || GamePauseController.paused)
        {
            return;
        }

        float turn = GameControls.controls.getHorizontalAxis();
        float throttle = GameControls.controls.getVerticalAxis();
        bikeBodyTransform.rotation = Quaternion.Euler(0f, turn * turnSpeed * Time.fixedDeltaTime, 0f) * bikeBodyTransform.rotation;
        Vector3 velocity = bikeBodyTransform.forward * throttle * maxSpeed;
        velocity.y = bikeBody.velocity.y;
        bikeBody.velocity = velocity;
    }
}
