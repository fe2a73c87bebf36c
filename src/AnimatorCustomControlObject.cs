using System;

/// <summary>
/// An idle pose to put an agent in (at an activity, a guard post, in a crowd): the Animator parameter
/// and value to set, or the legacy clip to play on agents without an Animator.
/// </summary>
[Serializable]
public class AnimatorCustomControlObject
{
	public AnimatorControlType type;
	public string animatorFloatName = string.Empty;
	public float floatToUse;
	public string animatorIntegerName = string.Empty;
	public int intToUse;
	public string legacyAnimationName = string.Empty;
}
