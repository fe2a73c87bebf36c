using UnityEngine;

/// <summary>
/// The player's bike. useBike(true) makes it the player's bike and puts the player on it
/// (PlayerMovement then keeps the player on playerPositionNub); while ridden and not frozen the
/// movement axes drive and steer it. Getting off runs getOffBikeAction, which a mission may set.
/// </summary>
public class BikeMovement : MonoBehaviour
{
	public static BikeMovement playerBike;

	public bool bikeActive;
	public Rigidbody bikeBody;
	public Transform bikeBodyTransform;
	public Transform playerPositionNub;
	public BikeInteractTrigger interactTrigger;
	public float driveForce = 40f;
	public float turnSpeed = 120f;

	public System.Action getOffBikeAction;

	bool frozen;

	void Awake()
	{
		if (bikeBody == null) {
			bikeBody = GetComponent<Rigidbody>();
		}
		if (bikeBodyTransform == null) {
			bikeBodyTransform = bikeBody != null ? bikeBody.transform : transform;
		}
	}

	public void useBike(bool use)
	{
		if (use) {
			playerBike = this;
			bikeActive = true;
		} else if (bikeActive) {
			bikeActive = false;
			bikeBody.velocity = Vector3.zero;
			if (getOffBikeAction != null) {
				getOffBikeAction();
			}
		}
	}

	public void freezeBike()
	{
		frozen = true;
		bikeBody.velocity = Vector3.zero;
		bikeBody.isKinematic = true;
	}

	public void unFreezeBike()
	{
		frozen = false;
		bikeBody.isKinematic = false;
	}

	void FixedUpdate()
	{
		if (!bikeActive || frozen || GamePauseController.paused) {
			return;
		}
		bikeBodyTransform.Rotate(0f, GameControls.controls.getHorizontalAxis() * turnSpeed * Time.fixedDeltaTime, 0f);
		bikeBody.AddForce(bikeBodyTransform.forward * GameControls.controls.getVerticalAxis() * driveForce);
	}
}
