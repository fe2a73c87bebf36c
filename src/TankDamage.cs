using UnityEngine;

/// <summary>
/// The spider tank is armoured except at the rear: a hit on its rear plate (TankPoopPlate) or an
/// explosion arriving within rearArc degrees of straight behind (angle 0) costs a life. At no lives
/// left it is dead.
/// </summary>
public class TankDamage : MonoBehaviour
{
	public int lives = 3;
	public float rearArc = 45f;

	private TankBehaviour behaviour;
	private Animator anim;

	void Awake()
	{
		behaviour = GetComponent<TankBehaviour>();
		anim = GetComponent<Animator>();
	}

	public void rearHit()
	{
		loseLife();
	}

	/// <summary>angle: 0..360, 0 being straight behind the tank.</summary>
	public void hitFromAngle(float angle)
	{
		if (angle <= rearArc || angle >= 360f - rearArc)
		{
			loseLife();
		}
	}

	void loseLife()
	{
		if (lives <= 0)
		{
			return;
		}
		lives--;
		if (lives == 0)
		{
			if (behaviour)
			{
				behaviour.currentBehaviour = TankBehaviourState.dead;
			}
			if (anim)
			{
				anim.SetTrigger("destroy");
			}
		}
	}
}
