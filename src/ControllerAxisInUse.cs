/// <summary>The pad stick that points at the weapon wheel: the movement stick or the aim stick.</summary>
public enum ControllerAxisInUse
{
	movementAxis,
	aimAxis
}
