using UnityEngine;

/// <summary>
/// Keeps the camera pivot on the player, or on cinematicCameraObject while a cinematic has the
/// camera (cinematicCameraActive set and an object given).
/// </summary>
public class PlayerRotation : MonoBehaviour
{
    public static PlayerRotation current;

    public GameObject cameraPivot;

    [HideInInspector]
    public GameObject cinematicCameraObject;

    [HideInInspector]
    public bool cinematicCameraActive;

    void Awake()
    {
        current = this;
    }

    void LateUpdate()
    {
        if (cameraPivot != null)
        {
            GameObject followed = (cinematicCameraActive && cinematicCameraObject != null) ? cinematicCameraObject : gameObject;
            cameraPivot.transform.position = followed.transform.position;
        }
    }
}
