using UnityEngine;

/// <summary>
/// One-shot zone: wakes every listed swarm and turret on the player's first entry, then deactivates
/// itself.
/// </summary>
public class SwarmTrigger : MonoBehaviour {

    // Ariable
    public SwarmMovement[] swarms;
    public TurretAgent[] turretAgents;

    // Methods
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerMovement.current.gameObject) // If hit by player, enable swarm
        {
            foreach (SwarmMovement swarm in swarms)
            {
                if (swarm != null)
                {
                    swarm.setHunting(PlayerMovement.current.transform); // Sets the swarm to hunt down the player
                }
            }
            foreach (TurretAgent agent in turretAgents)
            {
                if (agent != null)
                {
                    agent.setTarget(PlayerMovement.current.transform); // Sets swarm to hunt down the player
                }
            }
            // Disabling stops further entries from re-targeting.
            gameObject.SetActive(false);
        }
    }
}
