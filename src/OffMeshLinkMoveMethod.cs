/// <summary>How an agent crosses an off-mesh link: at its normal speed, on a jump parabola, or along a set height curve.</summary>
public enum OffMeshLinkMoveMethod
{
	NormalSpeed,
	Parabola,
	Curve
}
