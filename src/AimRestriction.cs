/// <summary>Which axes a WeaponAimLerp turns on to aim.</summary>
public enum AimRestriction
{
	none,
	horizontalOnly,
	VerticalOnly
}
