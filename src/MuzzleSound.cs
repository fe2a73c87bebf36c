/*
 * Plays a random muzzle clip on its AudioSource when enabled with shouldPlayOnEnable set, or
 * whenever playRandom is called.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MuzzleSound : MonoBehaviour {

	public AudioClip[] muzzleOptions;
	public AudioSource source;
	public bool shouldPlayOnEnable;

	void Awake(){
		source = GetComponent<AudioSource> ();
	}

	void OnEnable () {
		if(shouldPlayOnEnable){
			playRandom();
		}
	}

	public void playRandom(){
		if (muzzleOptions.Length > 0) {
			// The integer Random.Range excludes its upper bound, so every index is valid.
			source.clip = muzzleOptions [Random.Range (0, muzzleOptions.Length)];
			source.Play ();
		}
	}

}
