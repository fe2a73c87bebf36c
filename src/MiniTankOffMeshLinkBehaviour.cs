/*
 * Plays the jump sound and animation when the tank starts an off-mesh link and the landing ones
 * when it finishes, using components on the Armature child.
 */
using UnityEngine;

public class MiniTankOffMeshLinkBehaviour : CustomOffMeshLinkBehaviour {

	
	private MiniTankAnimationController anim;
	private TankAudio tankAudio;
	
	public override void Awake() {
		anim = transform.FindChild("Armature").GetComponent<MiniTankAnimationController>();
		tankAudio = transform.FindChild("Armature").GetComponent<TankAudio>();
	}
	
	public override void offMeshLinkStarted () {
		tankAudio.startJump();
		anim.setJump();
	}

	public override void offMeshLinkFinished() {
		tankAudio.land();
		anim.setLand();
	}
	

	
}
