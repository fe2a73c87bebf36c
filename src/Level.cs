using UnityEngine;

/// <summary>
/// Base of the single-player and multiplayer levels: where the player spawns and whether the
/// level starts its music by itself.
/// </summary>
public class Level : MonoBehaviour
{
    public GameObject playerSpawn;

    public bool shouldAutoStartMusic = true;

    public virtual void Awake()
    {
    }
}
