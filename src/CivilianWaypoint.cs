using UnityEngine;

/// <summary>
/// A place civilians walk to (tagged CivilianWaypoint). Waypoints of a closed area (a courtyard, a
/// building) are only used by civilians spawned in that area; the open city's are area 0.
/// </summary>
public class CivilianWaypoint : MonoBehaviour {

	public bool inClosedArea;
	public int areaId;
}
