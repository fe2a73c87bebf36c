using System;
using UnityEngine;

/// <summary>The loops that SoundLoopController plays for one city zone, set in the inspector.</summary>
[Serializable]
public class CityZoneSoundScape
{
	public CityZone zone;
	public AudioClip ambientLoop;
	public AudioClip actionLoopTransitionIn;
	public AudioClip actionLoop;
	public AudioClip actionLoopTransitionOut;
	public AudioClip firstEntryCinematicSample;				// played as a cinematic the first time the zone is entered
	public AudioClip[] additionalCinematicLoops = new AudioClip[0];

	[NonSerialized]
	public bool hasBeenEnteredOnce;
}
