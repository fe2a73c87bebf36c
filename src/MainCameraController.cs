using UnityEngine;

/// <summary>
/// The game camera's rig: one of eight positions round the player (1 to 8, 45 degrees apart), a
/// zoom factor on the camera's normal size and a far plane that missions may push out.
/// </summary>
public class MainCameraController : MonoBehaviour
{
    public static MainCameraController controller;

    public Camera mainCam;
    public Camera uiCam;

    [HideInInspector]
    public int cameraInteger = 1;
    [HideInInspector]
    public bool cameraIsAntiClockwise;
    [HideInInspector]
    public float zoomFactor = 1f;

    private float normalSize;
    private float normalFarPlane;

    void Awake()
    {
        controller = this;
        if (mainCam != null)
        {
            normalSize = mainCam.orthographicSize;
            normalFarPlane = mainCam.farClipPlane;
        }
    }

    void LateUpdate()
    {
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, (cameraInteger - 1) * 45f, angles.z);
    }

    public void setCameraInteger(int camInt)
    {
        cameraInteger = camInt;
    }

    public void setCameraClockWise(bool isAntiClockwise)
    {
        cameraIsAntiClockwise = isAntiClockwise;
    }

    /// <summary>
    /// Turns the rig to the given position, e.g. after a teleport or for a cinematic; the player's
    /// movement directions follow at once.
    /// </summary>
    public void autoSwivelToCorrectRotation(int camInt)
    {
        setCameraInteger(camInt);
        if (PlayerMovement.current != null)
        {
            PlayerMovement.current.setCameraPos(camInt);
        }
    }

    /// <summary>
    /// 0.5 halves the view, 1 is the normal zoom.
    /// </summary>
    public void changeCameraZoomToFactor(float factor)
    {
        zoomFactor = factor;
        if (mainCam != null)
        {
            mainCam.orthographicSize = normalSize * factor;
        }
    }

    public void changeCameraZoomLevelBackToNormal()
    {
        changeCameraZoomToFactor(1f);
    }

    public void changeCameraFarPlane(float farPlane)
    {
        if (mainCam != null)
        {
            mainCam.farClipPlane = farPlane;
        }
    }

    public void changeCameraFarPlaneBackToNormal()
    {
        changeCameraFarPlane(normalFarPlane);
    }
}
