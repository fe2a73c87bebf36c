using System;
using UnityEngine;

/// <summary>How one kind of agent crosses an off-mesh link: the move, its height curve, its speed up and down hill, and the pauses before and after.</summary>
[Serializable]
public class CurveProfile
{
	public OffMeshLinkAgentType agentType;
	public OffMeshLinkMoveMethod method = OffMeshLinkMoveMethod.Parabola;
	public AnimationCurve curve = new AnimationCurve ();
	public AnimationCurve uphillSpeedCurve = new AnimationCurve ();
	public AnimationCurve downhillSpeedCurve = new AnimationCurve ();
	public float startDelay;
	public float endDelay;
}
