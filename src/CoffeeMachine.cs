using UnityEngine;

/// <summary>
/// A coffee machine, the single player's save point: the player respawns at its spawnLocation
/// once it is the current save machine. Its state shows on its Animator.
/// </summary>
public class CoffeeMachine : MonoBehaviour
{
    public Transform spawnLocation;

    [HideInInspector]
    public CoffeeMachineState state;
    [HideInInspector]
    public bool hasBeenSpawnedIn;

    public void setState(CoffeeMachineState newState)
    {
        state = newState;
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetInteger("state", (int)newState);
        }
    }
}
