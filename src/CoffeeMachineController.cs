using UnityEngine;

/// <summary>
/// Knows the coffee machine the game was last saved at: reaching a machine (outside a mission that
/// ignores them) makes it the save machine, stores its spawn as the start spawn and saves; a
/// respawn at a machine shows it in its spawned state.
/// </summary>
public class CoffeeMachineController : MonoBehaviour
{
	public static CoffeeMachineController controller;

	[HideInInspector]
	public CoffeeMachine currentSaveMachine;
	[HideInInspector]
	public CoffeeMachine currentSilentSaveMachine;

	void Awake()
	{
		controller = this;
	}

	public void playerReachedMachine(CoffeeMachine machine)
	{
		if (MissionManager.activeMissionDetails != null && MissionManager.activeMissionDetails.shouldIgnoreCoffeeMachines) {
			return;
		}
		if (currentSaveMachine == machine) {
			return;
		}
		if (currentSaveMachine != null) {
			currentSaveMachine.setState(CoffeeMachineState.unlocked);
		}
		currentSaveMachine = machine;
		currentSilentSaveMachine = machine;
		machine.setState(CoffeeMachineState.saved);

		if (GameSaveManager.Instance != null) {
			SpawnPointsStatus spawns = GameSaveManager.Instance.GetSpawnPointsStatus();
			spawns.startSpawn = machine.spawnLocation.position;
			GameSaveManager.Instance.SetSpawnPointsStatus(spawns);
			GameSaveManager.Instance.RequestAutoSave();
		}
	}

	public void showSpawnStateForCoffeeMachine(CoffeeMachine machine)
	{
		machine.hasBeenSpawnedIn = true;
		machine.setState(CoffeeMachineState.saved);
		if (machine.anim != null) {
			machine.anim.SetTrigger("spawn");
		}
	}
}
