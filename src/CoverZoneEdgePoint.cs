using UnityEngine;

/// <summary>
/// A spot at the edge of a CoverZone (a child of it) where one agent hides; peekPoint, when set, is
/// where it steps out to fire.
/// </summary>
public class CoverZoneEdgePoint : MonoBehaviour {

	public GameObject peekPoint;
	[HideInInspector]
	public GameObject agentUsingPoint;
}
