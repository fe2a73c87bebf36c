using UnityEngine;

/// <summary>
/// A fast-travel and respawn point: where the player is put, and the camera position (1 to 8) to
/// turn to on arrival when shouldRotateCamera is set.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    public bool shouldRotateCamera;
    public int cameraRotationInt = 1;

    public Vector3 worldPosition
    {
        get { return transform.position; }
    }
}
