/*
 * Makes stopping crouching in cover do nothing for this target.
 */
using UnityEngine;
using UnityEngine.Networking;

public class M_15_TargetCover : TargetCover {

	public override void stopCrouchingInCover ()
	{
	}

}
