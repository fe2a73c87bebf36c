/*
 * Each enable plays the ricochet sound, using the registry's clip when one is returned and the
 * current clip otherwise.
 */
using UnityEngine;

public class BulletImpact : MonoBehaviour {

	public AudioSource ricochetPlayer;

	void OnEnable(){
		if(ricochetPlayer != null){
			AudioClip ricochetClip = SampleRegistry.registry.sampleForMaterial();
			if(ricochetClip != null){
				ricochetPlayer.clip = ricochetClip;
			}
			ricochetPlayer.Play();
		}
	}

}
