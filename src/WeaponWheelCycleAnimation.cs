/*
 * Relays a segment's cycle animation to the WeaponWheelSegment two levels up: first the halfway
 * image swap and unlock, then the finish.
 */
using UnityEngine;

public class WeaponWheelCycleAnimation : MonoBehaviour {

	public void switchOutWeaponImage()
	{
		this.transform.parent.parent.GetComponent<WeaponWheelSegment> ().switchWeaponImageToWaitingWeapon ();
		this.transform.parent.parent.GetComponent<WeaponWheelSegment> ().cycleAnimationHalfway ();
	}

	public void switchAnimationFinished()
	{
		this.transform.parent.parent.GetComponent<WeaponWheelSegment> ().cycleAnimationFinished ();
	}
}
