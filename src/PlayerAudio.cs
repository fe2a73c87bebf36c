using UnityEngine;
using System.Collections;

/// <summary>
/// Footsteps play on one of two sources, walking or running, and only while moving with no jump,
/// air or landing flag set. Clearing the last of those three flags restarts the steps.
/// </summary>
public class PlayerAudio : MonoBehaviour {
    
    // Define the sounds
    public AudioClip[] walkSteps;
    public AudioClip[] runSteps;
	
	// Define volumes
	public float walkVolume;
	public float runVolume;
	
	// References to other systems
	private AudioSource walkingSteps;
	private AudioSource runningSteps;
	private AudioSource jumpUpSource;
	private AudioSource jumpLandSource;
	
	// Flags to help logic checks
	[HideInInspector]
	public bool isMoving;
	[HideInInspector]
	public bool isRunning;
	[HideInInspector]
	public bool isInAir;
	[HideInInspector]
	public bool isJumping;
	[HideInInspector]
	public bool isLanding;
	private bool playingWalk;
	private bool playingRun;
	
	// Keep track of the step that's currently playing
	private int walkStepIndex;
	private int runStepIndex;
	
	// Reference player movement systems
	private PlayerMovement movement;
	
	/// <summary>
	/// Each child path must exist under this object, or the lookup gives null and GetComponent
	/// throws.
	/// </summary>
	void Awake () {
		
		// Get the audio sources
		walkingSteps = transform.FindChild("PlayerSounds/WalkingFeet").GetComponent<AudioSource>();
		runningSteps = transform.FindChild("PlayerSounds/RunningFeet").GetComponent<AudioSource>();
		jumpUpSource = transform.FindChild("PlayerSounds/JumpUp").GetComponent<AudioSource>();
		jumpLandSource = transform.FindChild("PlayerSounds/JumpLand").GetComponent<AudioSource>();
		movement = GetComponent<PlayerMovement>();
		
	}
	
	/// <summary>
	/// Steps start only on the change from not moving to moving. A true call while in the air or
	/// jumping takes the stop branch instead.
	/// </summary>
	public void setMoving (bool moving) {
		
		// If we're going to start playing audio
		if (moving == true && !isInAir && !isJumping) {
			
			// If we were not previously moving
			if (!isMoving) {
				
				// Set moving to true
				isMoving = true;
				
				// If we're on the bike, don't do anything
				if(movement.onBike) {
					//do nothing
				}
				// Else if we're running, start running
				else if (isRunning) {
					
					// Call the run function
					startRun();
				}
				// Else if we're walking, start walking
				else {
					
					// Call the walk function
					startWalk ();
					
				}
			}
			
		}
		// Else if we're going to stop playing audio
		else {
			
			// And we were previously moving
			if(isMoving) {
				
				// Set moving to false
				isMoving = false;
				
				// Stop the walking and running functions
				stopWalk();
				stopRun();
				
			}
			
		}
		
	}
	
	public void setRunning (bool running) {
		
		// Set the flag
		isRunning = running;
		
		// If we're moving, and we toggled the run...
		if (isMoving 
			&& !isInAir 
			&& !isJumping) {
			
			// If the running variable is true...
			if (running) {
				
				// Stop walking, start running
				stopWalk();
				// Walking stops first so only one step source is heard at a time.
				startRun();
		
			}
			// Else if it's false...
			else
			{
				
				// Stop running, start walking
				stopRun();
				startWalk();
			
			}
			
		}
		
	}
	
	/// <summary>
	/// walkSteps must not be empty. The integer Random.Range excludes its upper bound, so with 4
	/// clips the index is 0 to 3.
	/// </summary>
	public void startWalk () {
		
		// Set the flag
		playingWalk = true;
		
		// Start the walking source at 0 volume
		walkingSteps.volume = 0;
		
		// Set a random clip
		walkingSteps.clip = walkSteps[Random.Range(0, walkSteps.Length)];
		
		// Play the source
		walkingSteps.Play();
		
		// Fade the walking source in
		StartCoroutine(StaticMethods.VolumeFade(walkingSteps, walkVolume, .2f, null));
		
		// And start looping
		StartCoroutine(loopWalking());
		
	}
	
	public void stopWalk () {
		
		// Set the flag
		playingWalk = false;
		
		// Stop the audio source
		if (walkingSteps.isPlaying) {
			
			// Set the volume to 0
			walkingSteps.volume = 0;
			
			// Stop the steps
			walkingSteps.Stop();
			
		}
		
	}
	
	public void startRun () {
		
		// Set the flag
		playingRun = true;
		
		// Start the running source at 0 volume
		runningSteps.volume = 0;
		
		// Set a random clip
		runningSteps.clip = runSteps[Random.Range(0, runSteps.Length)];
		
		// Play the source
		runningSteps.Play();
		
		// Fade the running source in
		StartCoroutine(StaticMethods.VolumeFade(runningSteps, runVolume, .2f, null));
		
		// And start looping
		StartCoroutine(loopRunning());
		
	}
	
	public void stopRun () {
		
		// Set the flag
		playingRun = false;
		
		// Stop the audio source
		if (runningSteps.isPlaying) {
			
			// Set the volume to 0
			runningSteps.volume = 0;
			
			// Stop the steps
			runningSteps.Stop();
			
		}
		
	}
	
	/// <summary>
	/// This waits until the current clip ends, then plays a new step and starts a fresh copy of
	/// itself, which gives one coroutine per step. The redraw loop needs at least two clips,
	/// because with only one clip it could never find a new index.
	/// </summary>
	IEnumerator loopWalking () {
		
		// While stepping is in progress...
		while (walkingSteps.isPlaying) {
			
			// If the flag is false, stop
			if (!playingWalk) {
				yield break;
			}
			
			// If we haven't stopped, yield
			yield return true;
			
		}
		
		// If the flag is false, stop
		if (!playingWalk) {
			yield break;
		}
		
		// Get a random index for the sound
		int stepIndex = Random.Range(0, walkSteps.Length);
		
		// Loop until we have a new value
		while (walkSteps.Length > 1 && stepIndex == walkStepIndex) {
			
			// Generate random step
			stepIndex = Random.Range(0, walkSteps.Length);
			
		}
		
		// Set the step index
		walkStepIndex = stepIndex;
		
		// Set a random clip
		walkingSteps.clip = walkSteps[walkStepIndex];
		
		// Play the source
		walkingSteps.Play();
			
		// And start looping
		StartCoroutine(loopWalking());
		
	}
	
	/// <summary>
	/// Same as loopWalking, for the running clips and runStepIndex.
	/// </summary>
	IEnumerator loopRunning () {
		
		// While stepping is in progress...
		while (runningSteps.isPlaying) {
			
			// If the flag is false, stop
			if (!playingRun) {
				yield break;
			}
			
			// If we haven't stopped, yield
			yield return true;
			
		}
		
		// If the flag is false, stop
		if (!playingRun) {
			yield break;
		}
		
		// Get a random index for the sound
		int stepIndex = Random.Range(0, runSteps.Length);
		
		// Loop until we have a new value
		while (runSteps.Length > 1 && stepIndex == runStepIndex) {
			
			// Generate random step
			stepIndex = Random.Range(0, runSteps.Length);
			
		}
		
		// Set the step index
		runStepIndex = stepIndex;
		
		// Set a random clip
		runningSteps.clip = runSteps[runStepIndex];
		
		// Play the source
		runningSteps.Play();
			
		// And start looping
		StartCoroutine(loopRunning());
		
	}
	
	public void setJumping (bool jumping) {
		
		// Set the flag
		isJumping = jumping;
		
		// if we're jumping...
		if (jumping) {
			
			// Stop walking and running
			if (isMoving) {
				// Both are stopped because either source may be the one playing.
				stopWalk();
				stopRun();
			}
			
			// Play the jump up source
			jumpUpSource.Play();
			
		}
		// Else if we're done jumping
		else {
		
			// If still moving and not landing or in the air...
			if (isMoving 
				&& !isLanding
				&& !isInAir) {
				
				// Start the player's movement according to runnning status
				if(isRunning) startRun();
				else startWalk();
			
			}
		
		}
		
	}
	
	/// <summary>
	/// Entering the air silences the steps. Leaving it resumes them only if no jump or landing is
	/// still flagged.
	/// </summary>
	public void setInAir (bool inAir) {
		
		// Set the flag
		isInAir = inAir;
		
		// If we entered the air
		if (inAir) {
			
			// Stop walking and running
			if (isMoving) {
				stopWalk();
				stopRun();
			}
			
		}
		// Else if we landed
		else {
			
			// If still moving and not landing or jumping...
			if (isMoving 
				&& !isJumping
				&& !isLanding) {
				
				// Start the player's movement according to runnning status
				if(isRunning) startRun();
				else startWalk();
			
			}
			
		}
		
	}
	
	public void setLanding (bool landing) {
		
		// Set the flag
		isLanding = landing;
		
		// If we're landing
		if (landing) {
			
			// Stop walking and running
			if (isMoving) {
				stopWalk();
				stopRun();
			}
			
			// Play the landing audio
			jumpLandSource.Play();
			
		}
		// Else if we're done landing
		else {
		
			// If still moving and not jumping or in the air...
			if (isMoving 
				&& !isJumping
				&& !isInAir) {
				
				// Start the player's movement according to runnning status
				if(isRunning) startRun();
				else startWalk();
			
			}
		
		}
		
	}
	
}
