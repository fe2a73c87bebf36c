/*
 * Component holding a radius and a link to its parent CulledArea.
 */
using UnityEngine;

public class AreaCullingBoundSphere : MonoBehaviour
{
	[HideInInspector]
	public CulledArea parentArea;

	public float radius;
}
