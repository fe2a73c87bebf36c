using UnityEngine;

/// <summary>
/// The level's spawn points (its SpawnPoint children) and the start spawn stored in the save,
/// zero when none is stored.
/// </summary>
public class SpawnPointController : MonoBehaviour
{
    public static SpawnPointController controller;

    [HideInInspector]
    public Vector3 storedStartSpawn;

    void Awake()
    {
        controller = this;
        if (GameSaveManager.Instance != null && GameSaveManager.Instance.GetSpawnPointsStatus() != null)
        {
            storedStartSpawn = GameSaveManager.Instance.GetSpawnPointsStatus().startSpawn;
        }
    }

    public SpawnPoint[] spawnPointObjects()
    {
        return GetComponentsInChildren<SpawnPoint>();
    }

    public SpawnPoint getRandomSpawnPoint()
    {
        SpawnPoint[] points = spawnPointObjects();
        return points[Random.Range(0, points.Length)];
    }

    public SpawnPoint getSpawnPointClosestToPosition(Vector3 position)
    {
        SpawnPoint closest = null;
        float closestDistance = float.MaxValue;
        foreach (SpawnPoint point in spawnPointObjects())
        {
            float distance = Vector3.Distance(point.worldPosition, position);
            if (distance < closestDistance)
            {
                closest = point;
                closestDistance = distance;
            }
        }
        return closest;
    }
}
