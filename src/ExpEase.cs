using UnityEngine;

/// <summary>
/// Exponential easing: each call moves a value part of the way to its target, the part set by a
/// negative coefficient per second (more negative is faster) and the frame time.
/// </summary>
public static class ExpEase
{
	public static float Out(float current, float target, float coeff)
	{
		return target + (current - target) * Mathf.Exp(coeff * Time.deltaTime);
	}
}
