using UnityEngine;

/// <summary>
/// A coffee machine: a save point on the PlayerInteractOnly layer. Walking up to it saves the
/// game there (CoffeeMachineController); the player respawns at its spawnLocation. Its animator
/// shows its state.
/// </summary>
public class CoffeeMachine : MonoBehaviour
{
	public CoffeeMachineState state = CoffeeMachineState.locked;
	public Transform spawnLocation;
	public Animator anim;

	[HideInInspector]
	public bool hasBeenSpawnedIn;

	public void setState(CoffeeMachineState newState)
	{
		state = newState;
		if (anim != null) {
			anim.SetInteger("state", (int)newState);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject && CoffeeMachineController.controller != null) {
			CoffeeMachineController.controller.playerReachedMachine(this);
		}
	}
}
