using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The map view. It sits on the map's pivot, which moveMapToLocation pans; toggleMapScreen shows
/// or hides the map canvas through its ChildCanvasEnabler and the map camera with it. The map
/// turns with the game camera (positions 1 to 8). objToSelect, when set while the map is shown,
/// is selected on the next update.
/// </summary>
public class MapCameraController : MonoBehaviour
{
    public static MapCameraController controller;

    public ChildCanvasEnabler mapCanvasEnabler;
    public Camera mapCam;

    [HideInInspector]
    public bool mapShown;
    [HideInInspector]
    public GameObject objToSelect;
    [HideInInspector]
    public int cameraInteger = 1;
    [HideInInspector]
    public bool cameraIsAntiClockwise;

    void Awake()
    {
        controller = this;
    }

    void Update()
    {
        if (mapShown && objToSelect != null && EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(objToSelect);
            objToSelect = null;
        }
    }

    void LateUpdate()
    {
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, (cameraInteger - 1) * 45f, angles.z);
    }

    public void toggleMapScreen()
    {
        mapShown = !mapShown;
        if (mapCanvasEnabler != null)
        {
            mapCanvasEnabler.setShouldShow(mapShown);
        }
        if (mapCam != null)
        {
            mapCam.enabled = mapShown;
        }
        if (SoundLoopController.controller != null)
        {
            SoundLoopController.controller.setMapMenuShowing(mapShown);
        }
    }

    /// <summary>
    /// Pans to the point's x and z; the pivot keeps its height.
    /// </summary>
    public void moveMapToLocation(Vector3 location)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);
    }

    public void setCameraInteger(int camInt)
    {
        cameraInteger = camInt;
    }

    public void setCameraClockWise(bool isAntiClockwise)
    {
        cameraIsAntiClockwise = isAntiClockwise;
    }

    public void autoSwivelToCorrectRotation(int camInt)
    {
        setCameraInteger(camInt);
    }
}
