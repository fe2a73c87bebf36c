/*
 * Counts hits on a mini tank: each numberOfBulletsPerLife bullet hits cost one life, while
 * explosions and rear hits cost one at once. Losing the last life plays the explosion and calls
 * MiniTankBallistics.setDead.
 */
using UnityEngine;

public class MiniTankDamage : MonoBehaviour {
	private MiniTankAnimationController anim;
	private MiniTankBehaviour behaviour;
	private MiniTankBallistics ballistics;
	private Animator dmgAnimator;
	
	public int numberOfBulletsPerLife;
	private int currentLifeBulletStatus;
	public int lives;
	
	private void Awake() {
		dmgAnimator = transform.FindChild("SmokeWrapper/Smoke").GetComponent<Animator>();
		anim = GetComponent<MiniTankAnimationController>();
		behaviour = GetComponent<MiniTankBehaviour>();
		currentLifeBulletStatus = numberOfBulletsPerLife;
		
		ballistics = GetComponent<MiniTankBallistics>();
	}
	
	
	
	public void rearHit() {
		anim.setHitAtAngle(0);
		loseLife();
		
	}
	
	public void hitFromAngle(float hitAngle, bool isExplosion) {
		anim.setHitAtAngle(hitAngle);
		
		if (!isExplosion) {
			currentLifeBulletStatus--;
		
			// With numberOfBulletsPerLife at 3, the third bullet costs a life and refills the
			// counter to 3.
			if (currentLifeBulletStatus <= 0) {
				currentLifeBulletStatus = numberOfBulletsPerLife;
				
				loseLife();
			}
		} else {
			currentLifeBulletStatus = numberOfBulletsPerLife;
			loseLife();
		}
	}
	
	public void loseLife() {
		lives--;
		// Death fires only when lives reaches exactly zero; the smoke level trigger fires on every
		// call.
		if (lives == 0) {
			anim.setExplode();
			dmgAnimator.SetTrigger("reset");
			ballistics.setDead();
		}
		dmgAnimator.SetTrigger("level");
	}
}
