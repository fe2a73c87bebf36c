/*
 * Component that holds a reference to its agent's pathing, set by that pathing in Awake.
 */
using UnityEngine;

public class M_35_AgentRenderer : MonoBehaviour {

	public M_35_AgentPathing pathing;
}
