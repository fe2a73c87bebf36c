using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the agents that are watching the spot where the player was last seen; a mission clears
/// them all when a new wave comes in, so the new wave does not inherit the old sighting.
/// </summary>
public class LastSeenController : MonoBehaviour
{
    public static LastSeenController controller;

    public List<GameObject> observers = new List<GameObject>();

    void Awake()
    {
        controller = this;
    }

    public void clearAllObservers()
    {
        observers.Clear();
    }
}
