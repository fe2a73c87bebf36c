using UnityEngine;

/// <summary>
/// Makes the player's bike where a mission asks for it.
/// </summary>
public class BikeSpawnManager : MonoBehaviour
{
    public static BikeSpawnManager shared;

    public GameObject bikePrefab;

    void Awake()
    {
        shared = this;
    }

    public BikeMovement spawnBikeAtPosition(Vector3 position, Quaternion rotation)
    {
        GameObject bike = Instantiate(bikePrefab, position, rotation) as GameObject;
        return bike.GetComponentInChildren<BikeMovement>();
    }
}
