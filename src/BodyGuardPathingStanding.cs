using UnityEngine;

/// <summary>
/// Holds a post and facing until threatened, then uses the escort logic without the shield branch.
/// </summary>
public class BodyGuardPathingStanding : BodyGuardPathing {

	//this body guard stands at a post until a threat is encountered

	[HideInInspector]
	public Vector3 standingPost;
	public Quaternion facingRotation;
	public AnimatorCustomControlObject control;
	public bool shouldUseControl;

	public bool atPost;

	public override void pathingStart(){
		if (shouldAddSelfToArray) {
			target.GetComponent<TargetPathing> ().addBodyGuardToOtherArray (this);
		}
		// A zero post or identity rotation counts as unset, and the spawn pose is taken instead.
		if (standingPost == Vector3.zero) {
			standingPost = transform.position;
		}
		if (facingRotation == Quaternion.identity) {
			facingRotation = transform.rotation;
		}


		atPost = true;

		if (shouldUseControl) {
			if(control.type == AnimatorControlType.floatType){
				animator.SetFloat(control.animatorFloatName, control.floatToUse);
			}
			if(control.type == AnimatorControlType.intType){
				animator.SetInteger(control.animatorIntegerName, control.intToUse);
			}
		}

		base.pathingStart ();


	}


	
	//different find position method
	//go back to the post and face the set direction until threatened
	public override Vector3 findPosition(){
		if (threatDetected) {
			// atPost guards this block so the animator control is reset to 0 only once per switch
			// to threatened.
			if(atPost){ //do these only once, at the transition from not threatened to threatened
				if(shouldUseControl){
					if(control.type == AnimatorControlType.floatType){
						animator.SetFloat(control.animatorFloatName, 0);
					}
					if(control.type == AnimatorControlType.intType){
						animator.SetInteger(control.animatorIntegerName, 0);
					}
				}
				atPost = false;
			}

			
			if(targetNeedsShield){
				targetNeedsShield = false;
			}
			return base.findPosition ();
		} else {

			// Within 0.5 units counts as arrived. Returning the current position then keeps the
			// guard still.
			if(((standingPost - transform.position).magnitude > 0.5f)){
				if (shouldUseControl) {
					if(control.type == AnimatorControlType.floatType){
						animator.SetFloat(control.animatorFloatName, control.floatToUse);
					}
					if(control.type == AnimatorControlType.intType){
						animator.SetInteger(control.animatorIntegerName, control.intToUse);
					}
				}
	
				return standingPost;
			}else{ //if he is at the spot, he is not at the correct facing direction either, lets flix this

				// The facing is snapped in one step, not turned gradually.
				if(transform.rotation != facingRotation){
					atPost = true;
					transform.rotation = facingRotation;
				}
				return transform.position;
			}



			
			
			
		}



		
	}

	public override void protectFromDanger (GameObject threat, bool overrideReaction)
	{
		atPost = true;
		base.protectFromDanger (threat, overrideReaction);
	}
}
