/*
 * Chooses which music loop, stealth layer, crowd bed and one-shot sound plays, and fades the audio
 * between them as gameplay, cutscenes, menus and city zones change. Zone soundscapes are indexed
 * once in Awake, and every lookup of a zone's ambient or action clips goes through that
 * dictionary. Loop changes run through fadeMainToClipViaClip, which fades the main source out,
 * swaps the clip and fades it back in, optionally under a transition clip. Cutscene music sets
 * inCutSceneMusic, which blocks state and stealth changes until a wait coroutine or
 * exitCinematicMusic clears it. Mixer fades are held one per channel, so a new fade stops the
 * previous one on that channel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.Events;

/**
 * Manages the currently playing loop; transition in it's whole or with a transition clip.
 * Should only manage which loop is to be played, controlling the audio sources after that is done by other classes.
 */
public class SoundLoopController : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so other scripts can reach the last enabled instance through this static
	/// field.
	/// </summary>
	public static SoundLoopController controller; //Make this a singleton
	/// <summary>
	/// While true, transitionToState and setStealth do nothing, and the escape menu pauses and
	/// resumes music at once instead of fading it.
	/// </summary>
	public bool inCutSceneMusic;

	public AudioMixer mainMixer;
	public AudioMixer crowdMixer;

	/// <summary>
	/// Copied into cityZoneDictionary in Awake; a zone missing here makes the getters below throw
	/// KeyNotFoundException.
	/// </summary>
	public CityZoneSoundScape[] cityZoneSoundScapes;			// for each City Zone in the game, a list of loops to play during at certain times

	public AudioClip stealthLoop; 								// loop for when in stealth, heard above every other sound

	public AudioClip arrivalCineShortest;						// the intro to his time in the area. For all people, whole game
	public AudioClip arrivalCineLong;							// the intro to this time in the area, an extended version
	public AudioClip apartmentLoop;								// the loop of music that plays at the start of his day
	public AudioClip apartmentStartAction;						// transition into apartment escape (players early)
	public AudioClip apartmentStartActionLong;					// transition into apartment escape (if nuba gets to end of first runthrough)
	public AudioClip apartmentEscapeAction;						// the loop of music that plays during his escape
	public AudioClip endEscapeTransition;						// the end of the aggro theme
	public AudioClip bikeRaceMusic;								// the music during the motorcycle race
	public AudioClip factoryRevealMusic;						// when you reach the factory, the shadow arrives
	public AudioClip wingBattleMusic;							// when the wings are summoned, a fight approaches
	public AudioClip finalBattleMusic;							// fighting Dr. Halsey
	public AudioClip protocol42Intro;							// the transition period between dr halsey fight and the end cutscene
	public AudioClip protocol42Loop;							// what plays under his message to gamers
	public AudioClip creditsMusic;								// the credits music
	public AudioClip[] itemBoughtSounds;

	public LoopState state = LoopState.normal; //Set the state to normal by default.
	public bool isInStealth = false;

	public AudioSource mainLoopPlayer;
	public AudioSource transitionPlayer;
	public AudioSource stealthPlayer;
	public AudioSource crowdPlayer;
	public AudioSource crowdPanicPlayer;
	public AudioSource nemesisSpawnPlayer;
	public AudioSource smallSuccessPlayer;
	public AudioSource largeSuccessPlayer;
	public AudioSource largeSuccessPlayer2;
	public AudioSource failurePlayer;
	public AudioSource menuClickPlayer;
	public AudioSource itemBoughtPlayer;

	public AudioSource endSequencePlayer;
	[HideInInspector] public bool crowdsInitialised = false;

	/// <summary>
	/// Must be a key of cityZoneDictionary, because the getters index it directly.
	/// </summary>
	public CityZone currentZone; 								// The type of zone the player is currently in; is written from the AreaCullingZone the player enters
	/// <summary>
	/// Compared with currentZone when leaving action, to decide whether the ambient loop resumes at
	/// clipTimeAtTimeOfAggro or from 0.
	/// </summary>
	public CityZone zoneAtTimeOfAggro; 							// Which action loop we're currently in, in case we got aggro'd near the edge
	public float clipTimeAtTimeOfAggro;							// Clip time of the loop we were in when we got aggro'd, so we can go back to it if the player went in and out the same zone fast
	public bool cityZoneChangesIgnored = false; 				// When there's a cutscene happening, don't react to the player entering a new city zone

	public bool debugCivSettingCall = false;

	/// <summary>
	/// Holds whichever fade is running on mainLoopPlayer, so a new transition can stop it before
	/// starting its own; fadeMainToClipViaClip replaces it mid-chain with the fade-in routine.
	/// </summary>
	public IEnumerator currentMainLoopRoutine;
	public IEnumerator currentStealthLoopRoutine;
	/// <summary>
	/// Only one cutscene wait runs at a time; each cinematic method stops the previous wait before
	/// starting a new one.
	/// </summary>
	public IEnumerator currentCinematicWaitRoutine;
	public Dictionary<CityZone, CityZoneSoundScape> cityZoneDictionary = new Dictionary<CityZone, CityZoneSoundScape>();

	private bool crowdsPaused = false;
	private float currentPanicRatio = 0f;
	private int busyFadingPanicVolumesCount = 0;
	/// <summary>
	/// Distinct objects that currently see the player; stealth music stays on while the list is
	/// non-empty.
	/// </summary>
	[HideInInspector] public List<GameObject> spottingList = new List<GameObject>();

	/// <summary>
	/// Zone entries only trigger a loop change once this is true, so entering zones before
	/// startAmbient leaves the music alone.
	/// </summary>
	public bool readyForAmbient = false;

	private IEnumerator MusicVolumeRoutine;
	private IEnumerator SFXVolumeRoutine;
	private IEnumerator CrowdVolumeRoutine;
	private IEnumerator MapVolumeRoutine;

	private bool escapeMenuShowing;
	private bool mapShowing;

	/// <summary>
	/// Runs before any Start, so the singleton and the zone lookup exist before other scripts call
	/// in.
	/// </summary>
	void Awake() {
		controller = this;
		
		for (int i = 0; i < cityZoneSoundScapes.Length; i++) {
			CityZoneSoundScape cz = cityZoneSoundScapes[i];
			// Indexer assignment, so a zone listed twice keeps its last soundscape instead of
			// throwing on a duplicate key.
			cityZoneDictionary[cz.zone] = cz;
		}
	}

	/// <summary>
	/// Sets the menu and map channels back to 0 dB, so muting left by an open menu does not persist
	/// after this component is disabled.
	/// </summary>
	public void OnDisable() {
		mainMixer.SetFloat("EscapeMenuChannelSFX", 0);
		crowdMixer.SetFloat("EscapeMenuChannelCrowd", 0);
		mainMixer.SetFloat("MapChannelVolume", 0);

		mainMixer.SetFloat("EscapeMenuChannelMusic", 0);
		mainMixer.SetFloat("MenuMusicVolume", 0);
	}

	/// <summary>
	/// The clip is assigned before the fade coroutine starts and before Play; readyForAmbient then
	/// lets playerEnteredZone switch loops, and initCrowd starts the crowd bed muted.
	/// </summary>
	public void startAmbient() {
		mainLoopPlayer.clip = getLoopForCityZone(currentZone);
		StartCoroutine(fadeInMainLoop(false));
		mainLoopPlayer.Play();
		readyForAmbient = true;
		initCrowd();
	}

	/// <summary>
	/// Adding is skipped when obj is already present and removal is skipped when it is absent, so
	/// repeated calls with the same flag leave the list unchanged; stealth follows whether the list
	/// is empty.
	/// </summary>
	public void setSpotter(GameObject obj, bool spotting) {
		if (spotting) {
			if (spottingList.IndexOf(obj) == -1) {
				spottingList.Add(obj);
			}
		}
		else {
			if (spottingList.IndexOf(obj) > -1) {
				spottingList.Remove(obj);
			}
		}

		if (spottingList.Count > 0) {
			if (!isInStealth) {
				setStealth(true);
			}
		}
		else {
			if (isInStealth) {
				setStealth(false);
			}
		}
	}

	/// <summary>
	/// The isInStealth comparison makes repeated calls no-ops, so the stealth fade only restarts on
	/// a real change. During cutscene music the request is dropped, and the next setSpotter call
	/// will try again.
	/// </summary>
	public void setStealth(bool isStealth) {
		if (!inCutSceneMusic && isInStealth != isStealth) {
			isInStealth = isStealth;
			if (isInStealth) {
				// Stops a half-finished fade in the other direction so the two never write
				// StealthLoopVolume at the same time.
				if (currentStealthLoopRoutine != null) { StopCoroutine(currentStealthLoopRoutine); }
				currentStealthLoopRoutine = fadeIntoStealth();
			}
			else {
				// Leaving stealth forgets every spotter, so objects that never reported losing the
				// player do not keep stealth on.
				spottingList.Clear();
				if (currentStealthLoopRoutine != null) { StopCoroutine(currentStealthLoopRoutine); }
				currentStealthLoopRoutine = fadeOutOfStealth();
			}

			StartCoroutine(currentStealthLoopRoutine);
		}
	}

	/// <summary>
	/// CrowdVolume starts at -80 before both players start, so the crowd is silent until
	/// setCivilianScreenCount raises it; crowdsInitialised gates both count setters.
	/// </summary>
	public void initCrowd() {
		crowdMixer.SetFloat ("CrowdVolume", -80);
		crowdPlayer.Play ();
		crowdPanicPlayer.Play ();
		crowdsInitialised = true;
	}
	/// <summary>
	/// Only sets a flag; setCivilianScreenCount then steers CrowdVolume toward -80 on each call.
	/// </summary>
	public void pauseCrowd () {
		crowdsPaused = true;
	}
	public void resumeCrowd () {
		crowdsPaused = false;
	}

	/// <summary>
	/// When the menu closes during a cutscene, each channel snaps back to 0 dB with a zero duration
	/// and the music resumes at once. Otherwise the channels fade back over 0.5 s and the main loop
	/// resumes only when the music fade finishes. SFX and crowd stay muted while the map is still
	/// open.
	/// </summary>
	public void setEscapeMenuShowing (bool isShowing) {
		escapeMenuShowing = isShowing;
		if (!isShowing) {
			if (inCutSceneMusic) {
				if (!mapShowing) {
					setNewSFXVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelSFX", 0f, 0f, null));
					setNewCrowdVolumeRoutine (StaticMethods.lerpMixerVariableToValue (crowdMixer, "EscapeMenuChannelCrowd", 0, 0f, null));

				}
				setNewMapVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "MapChannelVolume", 0f, 0f, null));

				mainLoopPlayer.Play();
				setNewMusicVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelMusic", 0f, 0f, null));
			} else {
				if (!mapShowing) {
					setNewSFXVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelSFX", 0f, 0.5f, null));
					setNewCrowdVolumeRoutine (StaticMethods.lerpMixerVariableToValue (crowdMixer, "EscapeMenuChannelCrowd", 0, 0.5f, null));

				}
				setNewMapVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "MapChannelVolume", 0f, 0.5f, null));
				setNewMusicVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelMusic", 0f, 0.5f, () => {
					mainLoopPlayer.Play();
				}));
			}
		} else {
			setNewSFXVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelSFX", -80f, 1f, null));
			setNewCrowdVolumeRoutine (StaticMethods.lerpMixerVariableToValue (crowdMixer, "EscapeMenuChannelCrowd", -80f, 1f, null));
			setNewMapVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "MapChannelVolume", -80f, 1f, null));

			if (inCutSceneMusic) {
				mainLoopPlayer.Pause();
				setNewMusicVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelMusic", -80f, 0.5f, null));
			} else {
				setNewMusicVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelMusic", -80f, 1f, () => {
					mainLoopPlayer.Pause();
				}));
			}
		}
	}

	/// <summary>
	/// SFX and crowd come back only when neither the map nor the escape menu is open; otherwise
	/// they are faded to -80 dB over 1 s.
	/// </summary>
	public void setMapMenuShowing (bool isShowing) {
		mapShowing = isShowing;

		if (!isShowing && !escapeMenuShowing) {
			setNewSFXVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelSFX", 0f, 1f, null));
			setNewCrowdVolumeRoutine (StaticMethods.lerpMixerVariableToValue (crowdMixer, "EscapeMenuChannelCrowd", 0, 1f, null));
		}
		else {
			setNewSFXVolumeRoutine (StaticMethods.lerpMixerVariableToValue (mainMixer, "EscapeMenuChannelSFX", -80f, 1f, null));
			setNewCrowdVolumeRoutine (StaticMethods.lerpMixerVariableToValue (crowdMixer, "EscapeMenuChannelCrowd", -80, 1f, null));
		}
	}

	/// <summary>
	/// Each of these setters stops the running fade on its channel first, so two fades never fight
	/// over one mixer parameter; passing null just stops the current fade.
	/// </summary>
	public void setNewSFXVolumeRoutine (IEnumerator nextRoutine) {
		if (SFXVolumeRoutine != null) {
			StopCoroutine(SFXVolumeRoutine);
		}
		
		if (nextRoutine != null) {
			SFXVolumeRoutine = nextRoutine;
			StartCoroutine(SFXVolumeRoutine);
		}
	}

	public void setNewCrowdVolumeRoutine (IEnumerator nextRoutine) {
		if (CrowdVolumeRoutine != null) {
			StopCoroutine(CrowdVolumeRoutine);
		}
		
		if (nextRoutine != null) {
			CrowdVolumeRoutine = nextRoutine;
			StartCoroutine(CrowdVolumeRoutine);
		}
	}

	public void setNewMapVolumeRoutine (IEnumerator nextRoutine) {
		if (MapVolumeRoutine != null) {
			StopCoroutine(MapVolumeRoutine);
		}
		
		if (nextRoutine != null) {
			MapVolumeRoutine = nextRoutine;
			StartCoroutine(MapVolumeRoutine);
		}
	}

	public void setNewMusicVolumeRoutine (IEnumerator nextRoutine) {
		if (MusicVolumeRoutine != null) {
			StopCoroutine(MusicVolumeRoutine);
		}
		
		if (nextRoutine != null) {
			MusicVolumeRoutine = nextRoutine;
			StartCoroutine(MusicVolumeRoutine);
		}
	}

	public void setNewMainLoopRoutine (IEnumerator nextRoutine) {
		if (currentMainLoopRoutine != null) {
			StopCoroutine(currentMainLoopRoutine);
		}
		
		if (nextRoutine != null) {
			currentMainLoopRoutine = nextRoutine;
			StartCoroutine(currentMainLoopRoutine);
		}
	}

	/// <summary>
	/// Maps the on-screen civilian count linearly onto -33..-16 dB, then moves CrowdVolume halfway
	/// toward that goal on each call, so the volume eases in over repeated calls. Example: n=15
	/// gives ratio 0.5 and goal -33 + 0.5 * 17 = -24.5; from a current -33 the new value is -28.75.
	/// </summary>
	public void setCivilianScreenCount(int n) {
		if (debugCivSettingCall) { Debug.Log("Setting number of visible civs:" + n); }
		// While the map is open the crowd volume is left unchanged.
		if (crowdsInitialised && !mapShowing) {
			float qSize = 30; // this means if there's 30 or more civs on screen the volume should be as high as possible
			float audioMaxVol = -16;
			float audioLowVol = -33;
			// qSize is a float, so this is float division; n=60 gives ratio 2 and a raw goal of +1
			// dB before LimitToRange with bounds -33 and -16.
			float changeRatio = (n / qSize);
			float goalVolume = audioLowVol + (changeRatio * (audioMaxVol - audioLowVol));
			float currentVolume;
			crowdMixer.GetFloat ("CrowdVolume", out currentVolume);
			goalVolume = StaticMethods.LimitToRange (goalVolume, audioLowVol, audioMaxVol);

			// Paused crowds skip the count and ease toward silence, still halfway per call.
			if (crowdsPaused) { goalVolume = -80; }

			currentVolume = Mathf.Lerp (currentVolume, goalVolume, 0.5f);
			crowdMixer.SetFloat ("CrowdVolume", currentVolume);

		}
	}

	/// <summary>
	/// Raises the crowd low-pass cutoff with the number of nearby civilians and moves 70% of the
	/// way to the goal on each call. Example: n=5 gives ratio 0.5 and goal 22000 - 0.5 * 7000 =
	/// 18500 Hz; n=0 gives 15000 Hz.
	/// </summary>
	public void setCivilianProximityCount (int n) {
		if (crowdsInitialised) {
			float qSize = 10; // this means if there's 10 or more civs near the player the low pass should be as close to max as possible
			float audioClose = 22000;
			float audioFar = 15000;
			float changeRatio = (n / qSize);
			float goalLowPass = audioClose - ((1 - changeRatio) * (audioClose - audioFar));
			float currentLowPass;
			crowdMixer.GetFloat ("CrowdLowPass", out currentLowPass);
			goalLowPass = StaticMethods.LimitToRange (goalLowPass, audioFar, audioClose);
			currentLowPass = Mathf.Lerp (currentLowPass, goalLowPass, 0.7f);
			crowdMixer.SetFloat ("CrowdLowPass", currentLowPass);
		}
	}

	/// <summary>
	/// The ratio goes straight to the panic source volume, and is applied only while
	/// busyFadingPanicVolumesCount is zero.
	/// </summary>
	public void setCivilianPanicRatio (float ratio) {
		if (busyFadingPanicVolumesCount == 0) {
			currentPanicRatio = ratio;
			crowdPanicPlayer.volume = ratio;
		}
	}

	//--------------------

	public void playHomeApartmentLoop() {
		if (apartmentLoop != null) {
			inCutSceneMusic = true;
			mainLoopPlayer.clip = apartmentLoop;
			mainLoopPlayer.loop = true;
			mainLoopPlayer.Play();
		}
	}

	/// <summary>
	/// Stops any running main-loop fade so it cannot change the volume set here. The transition
	/// sting plays now and the escape loop is scheduled on the DSP clock to start 0.05 s after the
	/// sting ends, e.g. 3.05 s later for a 3 s sting.
	/// </summary>
	public void startApartmentAction(bool isLong) {
		if (apartmentLoop != null) {

			if (currentMainLoopRoutine != null) {
				StopCoroutine(currentMainLoopRoutine);
			}

			transitionPlayer.clip = !isLong ? apartmentStartAction : apartmentStartActionLong;
			transitionPlayer.Play();

			mainLoopPlayer.Stop();
			mainLoopPlayer.time = 0f;
			mainLoopPlayer.volume = 1f;
			mainLoopPlayer.clip = apartmentEscapeAction;
			mainLoopPlayer.PlayScheduled(AudioSettings.dspTime + transitionPlayer.clip.length + 0.05f);
		}
	}

	/// <summary>
	/// Each cinematic method fades the main loop out over 0.5 s, swaps in the clip and fades it in
	/// over 0.5 s. It then turns looping off and starts a wait that returns to zone music when the
	/// clip ends.
	/// </summary>
	public void playRaceCinematic() {
		if (bikeRaceMusic != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			// No transition clip here, so both fades use the 0.5 s times.
			fadeMainToClipViaClip(bikeRaceMusic, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	public void playEarlyCutScene() {
		if (arrivalCineShortest != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			// With endEscapeTransition as the via clip, both the fade-out and the fade-in last
			// half that clip's length instead of 0.5 s.
			fadeMainToClipViaClip(arrivalCineShortest, false, 0f, endEscapeTransition, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	public void playNuBabaCutScene() {
		if (arrivalCineLong != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			fadeMainToClipViaClip(arrivalCineLong, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	public void playFactoryRevealCinematic() {
		if (factoryRevealMusic != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			fadeMainToClipViaClip(factoryRevealMusic, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	public void playWingFightCinematic() {
		if (wingBattleMusic != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			fadeMainToClipViaClip(wingBattleMusic, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	public void playFinalFightCinematic() {
		if (finalBattleMusic != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			fadeMainToClipViaClip(finalBattleMusic, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	/// <summary>
	/// Stopping first makes a repeat call restart the sequence from the beginning instead of being
	/// ignored while it plays.
	/// </summary>
	public void playEndSequence() {
		if (endSequencePlayer.isPlaying) {
			endSequencePlayer.Stop();
		}

		endSequencePlayer.Play();
	}

	public void playCreditsSong() {
		if (creditsMusic != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}

			fadeMainToClipViaClip(creditsMusic, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	/// <summary>
	/// The current music fades out over 2 s first. The intro then plays on the transition source
	/// and the looping clip is scheduled on the DSP clock to start exactly when the intro ends.
	/// </summary>
	public void playIntoProtocol42Loop() {
		stopMusic(2f, () => { 
			inCutSceneMusic = true;

			if (transitionPlayer.isPlaying) {
				transitionPlayer.Stop();
			}

			transitionPlayer.volume = 1f;
			transitionPlayer.clip = protocol42Intro;
			transitionPlayer.Play();

			mainLoopPlayer.Stop();
			mainLoopPlayer.volume = 1;
			mainLoopPlayer.clip = protocol42Loop;
			mainLoopPlayer.loop = true;
			mainLoopPlayer.PlayScheduled(AudioSettings.dspTime + transitionPlayer.clip.length);
		});
	}

	public void playClipAsCinematic(AudioClip cinematicClip) {
		if (cinematicClip != null) {
			inCutSceneMusic = true;

			if (currentCinematicWaitRoutine != null) {
				StopCoroutine(currentCinematicWaitRoutine);
			}
			
			fadeMainToClipViaClip(cinematicClip, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = false;
				currentCinematicWaitRoutine = waitUntilCutSceneFinishedBeforeGoingBackToNormal();
				StartCoroutine(currentCinematicWaitRoutine);
			});
		}
	}

	/// <summary>
	/// Unlike playClipAsCinematic, no wait coroutine is started and the clip loops, so
	/// inCutSceneMusic stays set until exitCinematicMusic or another caller clears it.
	/// </summary>
	public void playClipAsCinematicLoop(AudioClip cinematicClip) {
		if (cinematicClip != null) {
			inCutSceneMusic = true;

			fadeMainToClipViaClip(cinematicClip, false, 0f, null, 0.5f, 0.5f, () => {
				mainLoopPlayer.loop = true;
			});
		}
	}

	/// <summary>
	/// Goes through setNewMainLoopRoutine, so any fade already running on the main loop is stopped;
	/// post runs when this fade completes.
	/// </summary>
	public void stopMusic(float time, UnityAction post) {
		setNewMainLoopRoutine (StaticMethods.VolumeFade (mainLoopPlayer, 0f, time, post));
	}

	public void setLoopToWaitForCinematicOver() {
		StartCoroutine(waitUntilCutSceneFinishedBeforeGoingBackToNormal());
	}

	/// <summary>
	/// With a positive fadeTime the flag clears only after the fade and Stop complete. With zero or
	/// less it clears at once and the source keeps playing. This fade is not stored in
	/// currentMainLoopRoutine, so setNewMainLoopRoutine cannot stop it.
	/// </summary>
	public void exitCinematicMusic(float fadeTime) {
		if (inCutSceneMusic) {
			if (fadeTime > 0f) {
				StartCoroutine(StaticMethods.VolumeFade(mainLoopPlayer, 0f, fadeTime, () => { 
					mainLoopPlayer.Stop(); 
					inCutSceneMusic = false;
				}));
			}
			else {
				inCutSceneMusic = false;
			}
		}
	}

	/// <summary>
	/// Mission id 1 is the apartment wake-up mission, per the comment below; respawning there
	/// restarts the short escape transition and loop.
	/// </summary>
	public void playerDidRespawn() {
		if (MissionManager.manager != null && MissionManager.activeMissionDetails != null) {
			if (MissionManager.activeMissionDetails.missionId == 1) { // If during the apartment wake up mission
				startApartmentAction(false);
			}
		}
	}

	/// <summary>
	/// In mission 1 the net effect is that the main loop fades to silence over 0.5 s while
	/// endEscapeTransition plays from the start at full volume on the transition source.
	/// </summary>
	public void playerDidDie() {
		if (MissionManager.manager != null && MissionManager.activeMissionDetails != null) {
			if (MissionManager.activeMissionDetails.missionId == 1) { // If during the apartment wake up mission
				// A null toClip makes fadeMainToClipViaClip only fade out and start the via clip,
				// without starting any new loop.
				fadeMainToClipViaClip(null, false, 0f, endEscapeTransition, 0.5f, 0.5f, null);
				
				if (currentMainLoopRoutine != null) {
					StopCoroutine(currentMainLoopRoutine);
				}
				
				currentMainLoopRoutine = StaticMethods.VolumeFade(mainLoopPlayer, 0f, 0.5f, null);
				StartCoroutine(currentMainLoopRoutine);
				
				transitionPlayer.clip = endEscapeTransition;
				transitionPlayer.volume = 1f;
				transitionPlayer.Play();
			}
		}
	}

	/**
	 * A method for transitioning into a new state.
	 * Does nothing if the state isn't any different from the current state.
	 * */
	public void transitionToState(LoopState nextState) {
		// Only the pairs normal to action, action to normal and transition to normal change music;
		// any other pair only updates state. The state is still written when an inner case breaks
		// early to play a first-entry cinematic.
		if (!inCutSceneMusic) {
			if (nextState != state) { //Does nothing otherwise.
				switch (state) { //Switch first state in transition
					case LoopState.normal: //If the state was normal
						switch (nextState) {
							case LoopState.action:

								setStealth(false);

								zoneAtTimeOfAggro = currentZone;
								// Saved so that escaping back into the same zone resumes the
								// ambient loop where it was, not from the start.
								clipTimeAtTimeOfAggro = mainLoopPlayer.time;

								AudioClip alertClip = getAlertLoopForCityZone(currentZone); //Get the alert music for the current zone
								
								// A zone with no action loop keeps its ambient loop playing
								// through the aggro.
								if (alertClip != null) {
									
									AudioClip alertStart = getAlertStartForCityZone(currentZone);
									fadeMainToClipViaClip(alertClip, false, 0f, alertStart, 0.25f, 0.25f, null);
								}
								break;
						}
						break;
					case LoopState.action: //If the state was action
						switch (nextState) {
							case LoopState.normal:

								setStealth(false); // make sure we don't get stolen aggros and player made noise then escape -> still stealth bug
							
								AudioClip normalClip = getLoopForCityZone(currentZone); //Get the main ambient loop for the current zone
								
								// This reads the current zone's action loop, despite the variable
								// name.
								bool didPreviousZoneHaveSoundScape = getAlertLoopForCityZone(currentZone) != null;
								bool didPlayerEscapeOutSameZone = zoneAtTimeOfAggro == currentZone;
								float timeToUse = !(didPlayerEscapeOutSameZone) ? 0 : clipTimeAtTimeOfAggro;

								// Equivalent to "zone has an action loop, or the player changed
								// zones". Only a same-zone escape from a zone without an action
								// loop skips the fade, because its ambient loop was never
								// replaced.
								if (didPreviousZoneHaveSoundScape || (!didPreviousZoneHaveSoundScape && !didPlayerEscapeOutSameZone)) {

									// The first return to a zone plays its entry cinematic if it
									// has one. The cutscene wait then re-enters this method
									// through the transition state with the zone marked entered.
									bool hasMainLoopPlayed = cityZoneDictionary[currentZone].hasBeenEnteredOnce;
									if (!hasMainLoopPlayed) {
										cityZoneDictionary[currentZone].hasBeenEnteredOnce = true;

										if (cityZoneDictionary[currentZone].firstEntryCinematicSample != null) {
											playClipAsCinematic(cityZoneDictionary[currentZone].firstEntryCinematicSample);
											// Leaves only the inner switch; the outer break
											// follows and state is still set to normal.
											break;
										}
									}

									AudioClip alertEnd = getAlertEndForCityZone(currentZone);
									
									// hasMainLoopPlayed is true from the second entry on, so the
									// resume time is ignored and the clip starts at a random
									// position.
									fadeMainToClipViaClip(normalClip, hasMainLoopPlayed, timeToUse, alertEnd, 0.25f, 0.25f, null);

								}
								break;
						}
						break;
					case LoopState.transition: //If the state was transition
						switch (nextState) {
							case LoopState.normal:

								// Reached only after playerEnteredZone or the cutscene wait set
								// the state to transition.
								bool hasMainLoopPlayed = cityZoneDictionary[currentZone].hasBeenEnteredOnce;
								if (!hasMainLoopPlayed) {
									cityZoneDictionary[currentZone].hasBeenEnteredOnce = true;

									if (cityZoneDictionary[currentZone].firstEntryCinematicSample != null) {
										playClipAsCinematic(cityZoneDictionary[currentZone].firstEntryCinematicSample);
										break;
									}
								}

								AudioClip normalClip = getLoopForCityZone(currentZone); //Get the main ambient loop for the current zone
								// Zone changes use a slow 5 s fade-out and a 0.25 s fade-in; the
								// start position is random once the zone has been entered before,
								// else 0.
								fadeMainToClipViaClip(normalClip, hasMainLoopPlayed, 0f, null, 5f, 0.25f, null);

								break;
						}
						break;
				}
				state = nextState; //Change (outer) state to next state.
			}
		}
	}
	
	/**
	 * A method for transitioning into a new 
	 * state.
	 * Does nothing if the zone is the same.
	 * Note: can't assume the vars passed in are correct, (e.g. the current zone)
	 * */
	public void playerEnteredZone(CityZone zone) {
		// Zone changes are ignored while cityZoneChangesIgnored is set, and ignored for music
		// unless the state is normal and ambient has started; currentZone is still updated in the
		// second case.
		if (!cityZoneChangesIgnored) {
			if (zone != currentZone) { //Does nothing otherwise.

				currentZone = zone; //Change current zone to entered zone.
				
				if (state == LoopState.normal && readyForAmbient) { //We can't transition out of transition state.
					// Forcing the transition state makes transitionToState take its
					// transition-to-normal branch, which loads the new zone's ambient loop.
					state = LoopState.transition; //Put it in transition state.
					transitionToState(LoopState.normal); //Transition back to normal.
				}
			}
		}
	}
	
	/// <summary>
	/// These getters index the dictionary directly, so an unknown zone throws KeyNotFoundException,
	/// and a soundscape with no clip returns null.
	/// </summary>
	public AudioClip getLoopForCityZone(CityZone zone) {
		AudioClip myClip = cityZoneDictionary[zone].ambientLoop;
		return myClip;
	}

	public AudioClip getAlertStartForCityZone(CityZone zone) {
		AudioClip myClip = cityZoneDictionary[zone].actionLoopTransitionIn;
		return myClip;
	}

	public AudioClip getAlertLoopForCityZone(CityZone zone) {
		AudioClip myClip = cityZoneDictionary[zone].actionLoop;
		return myClip;
	}

	public AudioClip getAlertEndForCityZone(CityZone zone) {
		AudioClip myClip = cityZoneDictionary[zone].actionLoopTransitionOut;
		return myClip;
	}

	/// <summary>
	/// Returns null when loopIndex is past the end; a negative index passes the length check and
	/// throws.
	/// </summary>
	public AudioClip getAdditionalCinematicLoopForZone(int loopIndex, CityZone zone) {
		if (cityZoneDictionary[zone].additionalCinematicLoops.Length > loopIndex) {
			return cityZoneDictionary[zone].additionalCinematicLoops[loopIndex];
		}
		return null;
	}

	private IEnumerator waitUntilCutSceneFinishedBeforeGoingBackToNormal() {
		// && binds before ||, so an open escape menu keeps this waiting even after the clip ends.
		// That matters because the menu pauses the source and isPlaying is then false.
		while (inCutSceneMusic && mainLoopPlayer.isPlaying || escapeMenuShowing == true) {
			yield return null;
		}

		inCutSceneMusic = false;

		readyForAmbient = true;

		// Brings the volume back to 1 over 1 s, then re-enables looping and reloads the zone's
		// ambient loop through the transition state.
		StartCoroutine (StaticMethods.VolumeFade (mainLoopPlayer, 1f, 1f, () => {
			mainLoopPlayer.loop = true;
			state = LoopState.transition; //Put it in transition state.
			transitionToState(LoopState.normal);
		}));
	}

	/// <summary>
	/// Fades MainLoopVolume from -40 dB toward 0 dB over one second of real time, so a timeScale of
	/// 0 does not stall it. Example: halfway, timer 0.5 sets -20 dB.
	/// </summary>
	private IEnumerator fadeInMainLoop(bool shouldStartRandom) {
		if (shouldStartRandom) {
			// Needs a clip already assigned, since the random start is drawn from its length.
			mainLoopPlayer.time = Random.Range(0f, mainLoopPlayer.clip.length);
		}
		
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0f;
		float time = 1f;
		while (timer < time) {
			mainMixer.SetFloat("MainLoopVolume", 0f - (40f * (1f - (timer / time)))); //Fade the main loop volume in from min audible to normal volume.
			timer += Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
	}
	
	/**
	 * Fade from current clip or transition clip to main loop clip.
	 */
	public void fadeMainToClipViaClip(AudioClip toClip, bool shuffleStartPosition, float specificClipTimeToUse, AudioClip viaClip, float fadeOutTime, float fadeInTime, UnityAction postFadeEvent) {

		if (currentMainLoopRoutine != null) {
			StopCoroutine(currentMainLoopRoutine);
		}
		float transitionTime = fadeOutTime;
		if (viaClip != null) {
			transitionPlayer.clip = viaClip;
			transitionPlayer.Play();

			transitionTime = transitionPlayer.clip.length / 2f;
		}

		// The fade-in routine is created inside this callback and stored in
		// currentMainLoopRoutine, so a later transition stops whichever half is running.
		currentMainLoopRoutine = StaticMethods.VolumeFade(mainLoopPlayer, 0f, transitionTime, () => {
									
			// With a null toClip the method ends after fading out, leaving the old clip silent.
			if (toClip != null) {

				mainLoopPlayer.clip = toClip;
				
				if (shuffleStartPosition) {
					mainLoopPlayer.time = Random.Range(0f, mainLoopPlayer.clip.length);
				}
				else {
					mainLoopPlayer.time = specificClipTimeToUse;
				}
				
				mainLoopPlayer.Play();

				if (viaClip == null) {
					transitionTime = fadeInTime;
				}
				currentMainLoopRoutine = StaticMethods.VolumeFade(mainLoopPlayer, 1f, transitionTime, () => {
					if (postFadeEvent != null)
						postFadeEvent();
				});
				
				StartCoroutine(currentMainLoopRoutine);
			}

		});

		StartCoroutine(currentMainLoopRoutine);
	}

	/// <summary>
	/// Sets StealthLoopVolume low before Play, then ramps it from -40 dB to 0 dB over 0.4 s of real
	/// time.
	/// </summary>
	private IEnumerator fadeIntoStealth() {
		mainMixer.SetFloat("StealthLoopVolume", -60);
		
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0f;
		float time = 0.4f;
		
		stealthPlayer.Play();
		
		while (timer < time) {
			mainMixer.SetFloat("StealthLoopVolume", 0f - (40f * (1f - (timer / time))));
			timer += Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
	}

	/// <summary>
	/// Ramps StealthLoopVolume from 0 dB to -40 dB over 0.4 s of real time, then stops the stealth
	/// source.
	/// </summary>
	private IEnumerator fadeOutOfStealth() {
		mainMixer.SetFloat("StealthLoopVolume", -60);
		
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0f;
		float time = 0.4f;
		
		while (timer < time) {
			mainMixer.SetFloat("StealthLoopVolume", 0f - (40f * (timer / time)));
			timer += Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
		stealthPlayer.Stop();
	}

	/// <summary>
	/// The one-shot players below stop and rewind before Play, so a rapid repeat call restarts the
	/// sound from the beginning instead of being lost.
	/// </summary>
	public void nemesisSpawned() {
		if (nemesisSpawnPlayer.isPlaying) {
			nemesisSpawnPlayer.Stop();
			nemesisSpawnPlayer.time = 0f;
		}

		nemesisSpawnPlayer.Play();
	}

	public void secretDoorButtonSuccess() {
		if (smallSuccessPlayer.isPlaying) {
			smallSuccessPlayer.Stop();
			smallSuccessPlayer.time = 0f;
		}

		smallSuccessPlayer.Play();
	}

	public void secretDoorOpenSuccess(bool isVariant) {
		if (isVariant) {
			if (largeSuccessPlayer2.isPlaying) {
				largeSuccessPlayer2.Stop();
				largeSuccessPlayer2.time = 0f;
			}
			
			largeSuccessPlayer2.Play();
		}
		else {
			if (largeSuccessPlayer.isPlaying) {
				largeSuccessPlayer.Stop();
				largeSuccessPlayer.time = 0f;
			}
			
			largeSuccessPlayer.Play();
		}
	}

	public void secretDoorButtonFailure() {
		if (failurePlayer.isPlaying) {
			failurePlayer.Stop();
			failurePlayer.time = 0f;
		}

		failurePlayer.Play();
	}

	public void menuClickSound() {
		if (menuClickPlayer.isPlaying) {
			menuClickPlayer.Stop();
		}

		menuClickPlayer.Play();
	}
	/// <summary>
	/// Random.Range with ints excludes the maximum, so the index is 0 to Length-1. An empty array
	/// or a null entry plays nothing and leaves any current item sound playing.
	/// </summary>
	public void itemBought() {
		if (itemBoughtSounds.Length > 0) {
			int which = Random.Range(0, itemBoughtSounds.Length);
			AudioClip itemSFX = itemBoughtSounds[which];
			if (itemSFX != null) {
				if (itemBoughtPlayer.isPlaying) {
					itemBoughtPlayer.Stop();
				}

				itemBoughtPlayer.clip = itemSFX;
				itemBoughtPlayer.Play();
			}
		}

	}
	

}
