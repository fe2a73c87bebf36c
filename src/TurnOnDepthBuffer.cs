/*
 * Makes the attached camera render a depth texture, in edit mode too.
 */
using UnityEngine;



[ExecuteInEditMode]
public class TurnOnDepthBuffer : MonoBehaviour
{
    Camera cam;

	void Start ()
    {
        cam = GetComponent<Camera>();
        cam.depthTextureMode = DepthTextureMode.Depth;
	}
	

}
