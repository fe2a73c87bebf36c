using UnityEngine;

/// <summary>
/// Sets an enforcer's Animator parameters. It remembers the running and jumping states so that an
/// Animator switched off (by culling or a mission) gets them back when it is switched on again.
/// </summary>
public class AgentEnforcerAnimationController : MonoBehaviour {

	[HideInInspector]
	public Animator animator;

	private bool isRunning;
	private bool isJumping;

	void Awake(){
		animator = GetComponent<Animator> ();
	}

	public void setRunning(bool running){
		if (running != isRunning) {
			isRunning = running;
			animator.SetBool ("isRunning", running);
		}
	}

	public void setJumping(bool jumping){
		isJumping = jumping;
		animator.SetBool ("isJumping", jumping);
	}

	public void setFireTrigger(){
		animator.SetTrigger ("fire");
	}

	public void setCorrectValuesOnReEnable(){
		animator.SetBool ("isRunning", isRunning);
		animator.SetBool ("isJumping", isJumping);
	}
}
