using UnityEngine;

/// <summary>The tank's engine and leg sounds: start-up, a running loop pitched by speed, jump, landing and shut-down.</summary>
public class TankAudio : MonoBehaviour
{
	public AudioSource engineSource;			// the running loop
	public AudioSource effectSource;			// one-shots
	public AudioClip startUp;
	public AudioClip jump;
	public AudioClip landing;
	public AudioClip shutDownClip;
	public float maxSpeedForPitch = 10f;

	private bool running;

	/// <summary>Plays the start-up clip; the engine loop runs from then on.</summary>
	public void startTank()
	{
		running = true;
		playEffect(startUp);
		engineSource.Play();
	}

	public void shutDown()
	{
		running = false;
		engineSource.Stop();
		playEffect(shutDownClip);
	}

	/// <summary>The engine's pitch rises from 1 to 2 with the speed.</summary>
	public void setSpeed(float speed)
	{
		if (running)
		{
			engineSource.pitch = 1f + Mathf.Clamp01(speed / maxSpeedForPitch);
		}
	}

	public void startJump()
	{
		playEffect(jump);
	}

	public void land()
	{
		playEffect(landing);
	}

	void playEffect(AudioClip clip)
	{
		effectSource.clip = clip;
		effectSource.Play();
	}
}
