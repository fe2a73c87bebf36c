using UnityEngine;

/// <summary>
/// Eases after its target each frame (the camera rig after the camera pivot); uiCam is the camera
/// that draws the in-world UI, which cutscenes switch off.
/// </summary>
public class LerpFollowTarget : MonoBehaviour
{
    public static LerpFollowTarget shared;

    public Transform target;
    public float lerpSpeed = 5f;
    public Camera uiCam;

    void Awake()
    {
        shared = this;
    }

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.position, lerpSpeed * Time.deltaTime);
        }
    }
}
