/*
 * Drives AI race bikes by physics. At Awake each bike's NavMeshAgent child is detached into the
 * scene, and it paths from checkpoint to checkpoint. FixedUpdate pushes the bike's Rigidbody
 * toward that agent and turns and leans the visible body toward its steering target. Reaching a
 * checkpoint, reported through navPointTriggerEnter, advances the destination and starts a
 * coroutine that steps the agent's speed toward that section's target, so the agent sets the pace
 * and the bike follows it. A sword hit cuts force and turning for three seconds, and
 * BikeAgentAudio maps forward speed to engine pitch.
 */
using UnityEngine;
using System.Collections;

public class BikeAgentAudio : MonoBehaviour {
    public AudioSource pitchingEngineSource;
    public AudioClip [] engineSoundOptions;
    public bool hasSound;
    /// <summary>
    /// Speed at which pitch reaches its maximum; faster speeds are clamped.
    /// </summary>
    float maxSpeedForAudio = 70f;
    float pitchMin = 0.9f;
    float pitchMax = 1.7f;

    void Start () {
        if(engineSoundOptions.Length > 0) {
            // Each bike shifts its pitch range by up to 0.1 at either end and picks a random clip.
            // With no clips, hasSound stays false and setSpeed does nothing.
            pitchMin += Random.Range(-0.1f,0.1f);
            pitchMax += Random.Range(-0.1f,0.1f);
            int idx = Random.Range(0, engineSoundOptions.Length);
            pitchingEngineSource.clip = engineSoundOptions[idx];
            pitchingEngineSource.Play();
            hasSound = true;
        }
    }

    public void setSpeed (float speed) {
        if(hasSound) {
            // Linear map onto the pitch range. With the default 0.9 to 1.7 and speed 35,
            // normalized speed is 0.5 and pitch is 0.9 + 0.5 × 0.8 = 1.3. Negative speeds clamp to
            // pitchMin.
            float normalizedSpeed = speed/maxSpeedForAudio;
            normalizedSpeed = StaticMethods.LimitToRange(normalizedSpeed, 0f,1f);
            float range = pitchMax-pitchMin;
            float modulatedPitch = pitchMin + normalizedSpeed*range;
            pitchingEngineSource.pitch = modulatedPitch;
        }
    }

}

public class M_36_BikeAgent : MonoBehaviour {
    /// <summary>
    /// The pathing agent the bike chases. After Awake it is a sibling of the bike rather than a
    /// child.
    /// </summary>
    NavMeshAgent agent;
    Rigidbody bikeBody;
    [HideInInspector]
    public string riderName;
    public M_36_CheckPointList checkPointParent;
    public M_36_RaceCheckPoint currentCheckPoint;
    /// <summary>
    /// Degrees the body turns per physics step; scaled down while crashed.
    /// </summary>
    public float rotationSpeed;
    bool isRacing;
    /// <summary>
    /// Amount added to or taken from currentSpeed each frame while a speed change runs.
    /// </summary>
    public float speedChangeAmount;
    public float currentSpeed;
    public float followLerpSpeed = 5f;
    public Transform backWheel;
    public Transform bikeBodyTransform;
    Quaternion bikeBodyDefaultRotation;
    public Transform frontSuspensionTransform;
    Quaternion frontSuspensionDefaultRotation;
    public float upRightLerpSpeed = 25f;
    public float handleBarCorrectLerpSpeed = 80f;
    bool inLowDrag;
    public float defaultDrag;
    public float dragInAir;
    public float downForceInAir;
    bool inCrashMode;
    /// <summary>
    /// Multiplies the chase force: 1 normally and 0.3 during a crash.
    /// </summary>
    float crashSpeedModifier = 1f;
    BikeAgentAudio agentAudio;
    public bool debugOn;
    

    void Awake () {
        riderName = NameBank.getRandomName();
        bikeBody = GetComponent<Rigidbody>();
        bikeBodyDefaultRotation = bikeBodyTransform.localRotation ;
        frontSuspensionDefaultRotation = frontSuspensionTransform.localRotation;
        agentAudio = GetComponent<BikeAgentAudio>();
        // The nav object is reparented to the bike's parent so the bike no longer carries it
        // along, and its M_36_NavPointCollider is given a reference back to this bike.
        agent = transform.FindChild("NavMeshObj").GetComponent<NavMeshAgent>();
        if(agent != null) {
            agent.transform.SetParent(transform.parent);
            M_36_NavPointCollider childCollider = agent.GetComponent<M_36_NavPointCollider>();
            if(childCollider != null) {
                childCollider.parentAgent = this;
            }
        }
    }

    void Start () {
        
    }

    void FixedUpdate () {
        if (GamePauseController.paused) {
            return;
        }
        // Velocity projected on the body's forward axis, so sliding sideways gives a small value
        // and reversing gives a negative one.
        float currentForwardSpeed = Vector3.Dot(bikeBody.velocity, bikeBodyTransform.forward);
        if(agentAudio != null) {
            agentAudio.setSpeed(currentForwardSpeed);
        }
        if(isRacing) {
            float timeBetweenSteps = 1f;
            Vector3 forceToAdd;
            RaycastHit hit;
            // Grounded means a downward ray from the body hits the WorldCollider layer within 1
            // unit. The distance argument sets the length; the -1.5 factor only sets the
            // direction.
            bool grounded = Physics.Raycast(bikeBodyTransform.position, -1.5f * Vector3.up, 
            out hit, 1f, 1 << LayerMask.NameToLayer("WorldCollider"));
            if(!grounded) {
                // In the air the bike is pushed down, its yaw is frozen and dragInAir applies. No
                // chase force is added.
                bikeBody.AddForce(-1f * downForceInAir * Vector3.up);
                bikeBody.constraints = RigidbodyConstraints.FreezeRotationY;
                bikeBody.drag = dragInAir;
                timeBetweenSteps = 0f;
            }
            else {
                bikeBody.drag = defaultDrag;
                bikeBody.constraints = RigidbodyConstraints.None;
                timeBetweenSteps = 1f;
                // Points from the bike to its nav agent and is normalised below, so its size
                // depends only on the scaling that follows.
                forceToAdd = agent.transform.position - transform.position;
                float distance = (agent.transform.position - transform.position).magnitude;
                if (distance >  50f) {
                    distance = 50f;
                }
                forceToAdd.Normalize();
                float vectorAlignment = Vector3.Dot(forceToAdd, transform.forward);
                if(vectorAlignment > 0) {
                    // When the agent is ahead, the factor blends toward the alignment: 0.5 gives
                    // 0.35 + 0.325 = 0.675, and full alignment gives 1. When the agent is level or
                    // behind, the factor stays 1.
                    timeBetweenSteps = 0.35f * timeBetweenSteps + 0.65f * vectorAlignment;
                }
                //give cycles a slight downward component to make them stick to ground
                forceToAdd = timeBetweenSteps * new Vector3(forceToAdd.x,(forceToAdd.y < 0)? forceToAdd.y:0f,forceToAdd.z);
                // Example: factor 0.675, followLerpSpeed 5 and crash modifier 0.3 give a magnitude
                // of about 1.01 for a flat direction.
                forceToAdd = crashSpeedModifier * followLerpSpeed * forceToAdd;
                if(debugOn) {
                    Debug.Log(forceToAdd.magnitude);    
                }
                
                bikeBody.AddForce(forceToAdd);
            }

                

            // Steering runs in the air too, and aims at the agent's next path corner rather than
            // its final destination.
            Quaternion rotation = Quaternion.LookRotation(agent.steeringTarget - transform.position, Vector3.up);
            adjustHorizontallyToRotation(rotation);
        }
    }

    public void hitBySword () {
        if(inCrashMode == false) {
            // inCrashMode stops a second hit from stacking the slowdown during the three seconds.
            inCrashMode = true;
            crashSpeedModifier = 0.3f;
            rotationSpeed *= crashSpeedModifier;
            bikeBody.AddTorque(new Vector3(0f,2000f,0f));
            StartCoroutine(waitBeforeReturningToNormal());
        }
    }

    IEnumerator waitBeforeReturningToNormal () {
        yield return new WaitForSeconds(3.0f);
        // The divide must come before the modifier is reset: rotationSpeed 5 became 1.5 on the hit
        // and returns to 5 here.
        rotationSpeed /= crashSpeedModifier;
        crashSpeedModifier = 1;
        inCrashMode = false;
    }


    public void startRacing () {
        if(agent != null) {
            // Turning is done by adjustHorizontallyToRotation, so the agent must not rotate
            // itself. Racing starts toward the first checkpoint in list order.
            agent.updateRotation = false;
            isRacing = true;
            currentCheckPoint = checkPointParent.raceCheckPoints[0];
            agent.SetDestination(currentCheckPoint.transform.position);
        }
    }

    public void navPointTriggerEnter (Collider other) {
        if(currentCheckPoint != null && other.gameObject == currentCheckPoint.gameObject) {
            // The speed of the checkpoint just reached governs the section after it. The
            // checkpoint is advanced before the coroutine starts, so the coroutine follows the new
            // one and stops once the bike reaches it.
            float speedForSector = currentCheckPoint.speedForSection;
            currentCheckPoint = checkPointParent.getNextCheckPoint(currentCheckPoint);
            StartCoroutine(graduallyChangeSpeedUntilAtTarget(speedForSector));
            agent.SetDestination(currentCheckPoint.transform.position);
        }
    }

    IEnumerator graduallyChangeSpeedUntilAtTarget (float targetSpeed) {
        //so racers aren't all exactly the same
        targetSpeed += Random.Range(-1.5f,1.5f);
        M_36_RaceCheckPoint pointToFollow = currentCheckPoint;
        // Ends once within one step of the target or when another checkpoint is reached. Example:
        // speed 10, target 20 and step 1 take about ten frames of +1.
        while(Mathf.Abs(currentSpeed - targetSpeed) > speedChangeAmount && pointToFollow == currentCheckPoint) {
            if (currentSpeed > targetSpeed) {
                currentSpeed = currentSpeed - speedChangeAmount;
            }
            else if(currentSpeed < targetSpeed) {
                currentSpeed = currentSpeed + speedChangeAmount;
            }
            // While the nav object reports being cut off, its speed is left unchanged, but
            // currentSpeed keeps moving so the next write catches up.
            if(!(agent.GetComponent<M_36_NavPointCollider>().beingCutOff)) {
                agent.speed = currentSpeed;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Turns the body by rotationSpeed degrees per call. Turning one way leans roll 25 below
    /// default with handlebars at 220, the other way 25 above with handlebars at 140, and within
    /// rotationSpeed of the target it eases upright with handlebars at 180.
    /// </summary>
    void adjustHorizontallyToRotation(Quaternion rotationToTurnToward) {
        Transform mainBody = bikeBodyTransform;
        float newRotationValue;

        // if the angle between the new rotation and the old rotation is big enough
        if(Mathf.Abs(transform.rotation.eulerAngles.y - rotationToTurnToward.eulerAngles.y) > rotationSpeed) {
            newRotationValue = 0f;
            //get true if Z is to be inverted
            bool goingRightInOpposingAxis = false;
            // Example: body at 350 and target at 10. The target is below 350 − 180 = 170, so yaw
            // increases and wraps through 360 to 0.
            if(mainBody.rotation.eulerAngles.y > 180f && rotationToTurnToward.eulerAngles.y < 180f) {
                // rotation wraps at 0/360-ish, so special case required
                if(rotationToTurnToward.eulerAngles.y < mainBody.rotation.eulerAngles.y - 180f) {
                    newRotationValue = mainBody.localRotation.eulerAngles.y + rotationSpeed;

                }
                else {
                    goingRightInOpposingAxis = true;
                    newRotationValue = mainBody.localRotation.eulerAngles.y - rotationSpeed;
                }
            }
            else if(mainBody.rotation.eulerAngles.y < 180f && rotationToTurnToward.eulerAngles.y > 180f) {
                // rotation wraps at 0/360-ish, so special case required
                if(mainBody.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y - 180f) {
                    goingRightInOpposingAxis = true;
                    newRotationValue = mainBody.localRotation.eulerAngles.y - rotationSpeed;
                }
                else {
                    newRotationValue = mainBody.localRotation.eulerAngles.y + rotationSpeed;
                }
            }
            else {
                if (mainBody.rotation.eulerAngles.y > rotationToTurnToward.eulerAngles.y) {
                    goingRightInOpposingAxis = true;
                    newRotationValue = mainBody.localRotation.eulerAngles.y - rotationSpeed;
                }
                if (mainBody.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y) {
                    newRotationValue = mainBody.localRotation.eulerAngles.y + rotationSpeed;

                }
            }

            mainBody.localRotation = Quaternion.Euler(mainBody.localRotation.eulerAngles.x,newRotationValue,mainBody.localRotation.eulerAngles.z);
            if(goingRightInOpposingAxis == false) {
                Vector3 upRightRotation = new Vector3(bikeBodyDefaultRotation.eulerAngles.x, mainBody.localRotation.eulerAngles.y, bikeBodyDefaultRotation.eulerAngles.z - 25f);
                mainBody.localRotation = Quaternion.Lerp(mainBody.localRotation, Quaternion.Euler(upRightRotation), upRightLerpSpeed * Time.fixedDeltaTime / StaticMethods.getFixedRateModifier());
                Vector3 upRightHandlebarRotation = new Vector3(frontSuspensionDefaultRotation.eulerAngles.x, frontSuspensionDefaultRotation.eulerAngles.y, 220f);
                frontSuspensionTransform.localRotation = Quaternion.Lerp(frontSuspensionTransform.localRotation, Quaternion.Euler(upRightHandlebarRotation), handleBarCorrectLerpSpeed * Time.fixedDeltaTime / StaticMethods.getFixedRateModifier());
            }
            else {
                // upright rotation order is opposing if going right
                Vector3 opposingRightRotation = new Vector3(bikeBodyDefaultRotation.eulerAngles.x, mainBody.localRotation.eulerAngles.y,  bikeBodyDefaultRotation.eulerAngles.z+ 25f);
                mainBody.localRotation = Quaternion.Lerp(mainBody.localRotation, Quaternion.Euler(opposingRightRotation), upRightLerpSpeed * Time.fixedDeltaTime / StaticMethods.getFixedRateModifier());
                Vector3 rightHandlebarRotation = new Vector3(frontSuspensionDefaultRotation.eulerAngles.x, frontSuspensionDefaultRotation.eulerAngles.y, 140f);
                frontSuspensionTransform.localRotation = Quaternion.Lerp(frontSuspensionTransform.localRotation, Quaternion.Euler(rightHandlebarRotation), handleBarCorrectLerpSpeed * Time.fixedDeltaTime / StaticMethods.getFixedRateModifier());
            }
        }
        //angle between new rotation and old rotation is small enough; don't rotate
        //still check to see if you're going straight
        else {
                // Close enough: keep the yaw, ease the roll back to its default and centre the
                // handlebars.
                Vector3 uprightRotation = new Vector3(bikeBodyDefaultRotation.eulerAngles.x, mainBody.localRotation.eulerAngles.y , bikeBodyDefaultRotation.eulerAngles.z);
                mainBody.localRotation = Quaternion.Lerp(mainBody.localRotation, Quaternion.Euler(uprightRotation), upRightLerpSpeed * Time.fixedDeltaTime / StaticMethods.getFixedRateModifier());
                Vector3 upRightHandlebarRotation = new Vector3(frontSuspensionDefaultRotation.eulerAngles.x, frontSuspensionDefaultRotation.eulerAngles.y, 180f);
                frontSuspensionTransform.localRotation = Quaternion.Lerp(frontSuspensionTransform.localRotation, Quaternion.Euler(upRightHandlebarRotation), handleBarCorrectLerpSpeed * Time.fixedDeltaTime / StaticMethods.getFixedRateModifier());
        }

    }
}
