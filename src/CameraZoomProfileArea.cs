using UnityEngine;

/// <summary>An area of the level with its own camera zoom; PlayerMovement keeps the one it is in.</summary>
public class CameraZoomProfileArea : MonoBehaviour
{
}
