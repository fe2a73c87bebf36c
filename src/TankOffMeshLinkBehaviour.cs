/*
 * Plays the jump sound and animation when a tank starts an off-mesh link and the landing ones when
 * it finishes, using components on its "SpiderTank_Strut" child.
 */
using UnityEngine;

public class TankOffMeshLinkBehaviour : CustomOffMeshLinkBehaviour
{
	private TankAnimationController anim;
	private TankAudio tankAudio;
	
	public override void Awake()
	{
		anim = transform.FindChild("SpiderTank_Strut").GetComponent<TankAnimationController>();		
		tankAudio = transform.FindChild("SpiderTank_Strut").GetComponent<TankAudio>();
	}

	public override void offMeshLinkStarted()
	{
		tankAudio.startJump();
		anim.setJump();
	}

	public override void offMeshLinkFinished()
	{
		tankAudio.land();
		anim.setLand();
	}

		
}
