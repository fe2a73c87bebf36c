using UnityEngine;

/// <summary>
/// Knows the coffee machine the game was last saved at (currentSaveMachine) and the one of the
/// last silent save; the player respawns at the current one.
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

    /// <summary>
    /// The machine the player respawned at shows as saved.
    /// </summary>
    public void showSpawnStateForCoffeeMachine(CoffeeMachine machine)
    {
        machine.setState(CoffeeMachineState.saved);
        machine.hasBeenSpawnedIn = true;
    }
}
