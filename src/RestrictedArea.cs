using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// A guarded area (a trigger tagged "RestrictedArea"). Agents of a faction not allowed in it
/// panic when they enter; the player inside it counts as restricted (no fast travel). Its guards
/// are listed, and each gang boss guarding it records whether its guards were alerted. When a
/// boss's guards spot the player, playerSpottedAction runs.
/// </summary>
public class RestrictedArea : MonoBehaviour
{
    public Faction[] allowedFactions = new Faction[0];

    public List<GameObject> guards = new List<GameObject>();

    [HideInInspector]
    public Dictionary<TargetPathing, bool> guardsAlertedPerBoss = new Dictionary<TargetPathing, bool>();

    [HideInInspector]
    public UnityAction playerSpottedAction;

    public bool checkIfFactionIsAllowed(Faction faction)
    {
        return System.Array.IndexOf(allowedFactions, faction) != -1;
    }

    public void addGuardToArea(GameObject guard)
    {
        if (guards.IndexOf(guard) == -1)
        {
            guards.Add(guard);
        }
    }

    /// <summary>A guard of the boss saw the player: BodyGuardPathing calls this once per alert of the boss.</summary>
    public void playerSpotted(TargetPathing boss)
    {
        if (playerSpottedAction != null)
        {
            playerSpottedAction();
        }
    }

    /// <summary>guard: the dead guard's root object; he no longer guards the area.</summary>
    public void guardDidDie(GameObject guard)
    {
        guards.Remove(guard);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (PlayerReactions.current != null)
            {
                PlayerReactions.current.isInRestrictedArea = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (PlayerReactions.current != null)
            {
                PlayerReactions.current.isInRestrictedArea = false;
            }
        }
    }
}
