using UnityEngine;

/// <summary>The shared sound samples: a bullet impact plays one of the ricochet samples at random.</summary>
public class SampleRegistry : MonoBehaviour
{
	public static SampleRegistry registry;

	public AudioClip[] ricochetSamples = new AudioClip[0];

	void Awake()
	{
		registry = this;
	}

	public AudioClip sampleForMaterial()
	{
		if (ricochetSamples.Length == 0) {
			return null;
		}
		return ricochetSamples[Random.Range(0, ricochetSamples.Length)];
	}
}
