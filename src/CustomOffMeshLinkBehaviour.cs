using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Controls the agent's movement along an OffMeshLink.</summary>
public class CustomOffMeshLinkBehaviour : MonoBehaviour {
	/// <summary>
	/// Delays, move method and both curves are overwritten from the link's curve profile each time
	/// one is found, and keep their last values otherwise.
	/// </summary>
	private float				startDelay				=  0;										/// <summary>A delay at the start of the move.</summary>
	private float				endDelay				=  0;										/// <summary>A delay at the end of the move.</summary>
	private OffMeshLinkMoveMethod method				= OffMeshLinkMoveMethod.Parabola;			/// <summary>The move method that will be used.</summary>
	private AnimationCurve		curve					= new AnimationCurve();						/// <summary>The animation curve for the Curve move method.</summary>
	private AnimationCurve		speedCurve				= new AnimationCurve();						/// <summary>The animation curve for the travel speed.</summary>
	public	OffMeshLinkData		data;																/// <summary>OffMeshLink traversal data.</summary>
	public OffMeshLinkAgentType type;																/// <summary>The type of agent that will be traveling the link.</summary>
	/// <summary>
	/// Written each frame of a Parabola or Curve move with the value read from the speed curve;
	/// NormalSpeed leaves it untouched.
	/// </summary>
	[HideInInspector] public float currentSpeed;													/// <summary>Current traversal speed.</summary>

	public virtual void Awake() { }																	/// <summary>Called as soon as possible(Earlier than start) to give us chance to initialize.</summary>
	public virtual void offMeshLinkStarted() { }													/// <summary>Called when the agent has begun to move along a link</summary>
	public virtual void offMeshLinkFinished() { }													/// <summary>Called when the agent has finished moving along a link</summary>
	private void OnEnable() { StartCoroutine(StartRoutine()); }										/// <summary>Start watching the agent for OffMeshLinks.</summary>
	private void OnDisable() { StopAllCoroutines(); }												/// <summary>Cleanup: Stop all coroutines.</summary>

	/// <summary>When an OffMeshLink is encountered, moves the agent along it.</summary>
	IEnumerator StartRoutine() {
		// Cache the navmesh agent and disable auto traverse
		NavMeshAgent agent	= this.GetComponent<NavMeshAgent>();
		// With auto traverse off the agent halts at each link and waits for this routine;
		// CompleteOffMeshLink below is what releases it.
		agent.autoTraverseOffMeshLink = false;

		// Process navmesh agent data till until the script is disabled or destroyed...
		while (true) {
			// Start the custom move when the agent is on an offmeshlink and the link data is valid 
			if (agent.isOnOffMeshLink) {
				// Assigns the public data field as well as testing validity.
				if ((data = agent.currentOffMeshLinkData).valid) {
					// Cache the current link
					OffMeshLink link = data.offMeshLink;
					
					// If the link is valid, start moving along it
					if (link) {
						// Check if there's a CustomLink Component, we will adjust move method, speed and animation curve
						OffMeshLinkCustomCurve custom = link.GetComponent<OffMeshLinkCustomCurve>();
						// A link without OffMeshLinkCustomCurve moves at agent speed. A link with
						// one but no profile for this agent type is completed straight away,
						// without a custom move.
						if (custom) {
							// Cache the current curve data for this type
							CurveProfile curveProf = custom.getCurveForType(type);
							if (curveProf != null) {
								// Cache the data from this curve profile, move method, animation curve, start and endDelay
								method		= curveProf.method;
								curve		= curveProf.curve;
								startDelay	= curveProf.startDelay;
								endDelay	= curveProf.endDelay;

								// Check if we're going uphill or downhill and get the velocity from the appropriate curve
								bool goingDownHill = false;
								if (data.endPos.y < data.startPos.y) { goingDownHill = true; speedCurve = curveProf.downhillSpeedCurve; }
								else { goingDownHill = false; speedCurve = curveProf.uphillSpeedCurve; }

								//Choose move method
								if		(method == OffMeshLinkMoveMethod.NormalSpeed)	yield return StartCoroutine(NormalSpeed(agent));
								else if (method == OffMeshLinkMoveMethod.Parabola)		yield return StartCoroutine(Parabola(agent, 2.0f, 0.5f, goingDownHill));
								else if (method == OffMeshLinkMoveMethod.Curve)			yield return StartCoroutine(Curve(agent, 0.5f, goingDownHill));
							}
						}
						// Otherwise we use basic smoothing
						else yield return StartCoroutine(NormalSpeed(agent));
					}
				}

				// Complete the move
				if (agent && agent.isOnNavMesh) agent.CompleteOffMeshLink();
			}
			// Polls once per frame; the loop ends only when the coroutines are stopped on disable
			// or destroy.
			yield return null;
		}
	}
	private void OnDestroy() { StopAllCoroutines(); }																/// <summary>Cleanup: Stop all coroutines.</summary>

	/// <summary>Moves the agent to the end of the link at the default speed.</summary>
	IEnumerator NormalSpeed(NavMeshAgent agent) {
		// Let everyone know the link has started
		offMeshLinkStarted();

		// Wait at the start if there is a delay
		if (startDelay != 0) yield return new WaitForSeconds(startDelay);
		// Cache link data and the endpoint
		OffMeshLinkData data	= agent.currentOffMeshLinkData;
		// baseOffset lifts the target to the height the agent keeps above the navmesh.
		Vector3 endPos			= data.endPos + (Vector3.up * agent.baseOffset);
		// Start moving the agent along the link to the end point at the default navmesh agent speed
		while (agent.transform.position != endPos) {
			// MoveTowards lands exactly on endPos on the last step, which is what ends the loop;
			// an agent speed of zero never gets there.
			agent.transform.position = Vector3.MoveTowards(agent.transform.position, endPos, agent.speed * Time.deltaTime);
			yield return null;
		}
		// Let everyone know the link has ended
		offMeshLinkFinished();

		// Wait at the end if there is a delay
		if (endDelay != 0) yield return new WaitForSeconds(endDelay);
	}																												

	/// <summary>Moves the agent to the end of the link over the duration</summary>
	/// <param name="agent">The nav mesh agent</param>
	/// <param name="height">The height of the arc</param>
	/// <param name="duration">How long it should take to complete the move</param>
	/// <param name="inverseSpeed">True: Speed is inversed(Start Slow : End Fast)</param>
	IEnumerator Parabola(NavMeshAgent agent, float height, float duration, bool inverseSpeed) {
		// Let everyone know the link has started
		offMeshLinkStarted();

		// Wait at the start if there is a delay
		if (startDelay != 0) yield return new WaitForSeconds(startDelay);
		// Cache the data and the start & end poisitions
		OffMeshLinkData data	= agent.currentOffMeshLinkData;
		// Starting from the current transform rather than data.startPos avoids a jump on the first
		// frame. The arc is added on top of a straight lerp: yOffset is 4·h·(t−t²), zero at both
		// ends and peaking at h when t is 0.5 (2 units with the height of 2 passed in).
		Vector3 startPos		= agent.transform.position;
		Vector3 endPos			= data.endPos + (Vector3.up * agent.baseOffset);

		// Move agent along a parabola to the end position
		var normalizedTime = 0.0f; 
		// While the normalizedTime hasn't reached 1 keep moving
		while (normalizedTime < 1.0f) {
			// Calculate the offset in y the agent should use for the parabola effect
			float yOffset = height * 4.0f * (normalizedTime - normalizedTime * normalizedTime);
			// Get the speed from the curve, and apply some multipliers
			float speed = speedCurve.Evaluate(inverseSpeed? 1 - normalizedTime : normalizedTime);

			// Move the agent along a parabola
			agent.transform.position =  Vector3.Lerp(startPos, endPos, normalizedTime) + (yOffset * Vector3.up);
			// Progress per frame is deltaTime / duration × speed. With duration 0.5 and a curve
			// value of 1 the move takes 0.5 s, and with 2 it takes 0.25 s. The speed curve must
			// stay above zero over 0..1 or the loop never ends.
			normalizedTime += Time.deltaTime / duration * speed;
			currentSpeed = speed;
			yield return null;
		}
		// Snap to the end position  as we're moving at variable speed and may overshoot the end, especially with acceleration
		agent.transform.position = endPos;
		// Let everyone know the link has ended
		offMeshLinkFinished();

		// Wait at the end if there is a delay
		if (endDelay != 0) yield return new WaitForSeconds(endDelay);
	}															

	/// <summary>Moves the agent space to LinkEnd over a duration using an animation curve.</summary>
	/// <param name="agent">The nav mesh agent</param>
	/// <param name="duration">How long it should take to complete the move</param>
	/// <param name="inverseSpeed">True: Speed is inversed(Start Slow : End Fast)</param>
	IEnumerator Curve(NavMeshAgent agent, float duration, bool inverseSpeed) {
		// Let everyone know the link has started
		offMeshLinkStarted();

		// Wait at the start if there is a delay
		if (startDelay != 0) yield return new WaitForSeconds(startDelay);
		// Cache the link data and calculate the start and endposition
		OffMeshLinkData data	= agent.currentOffMeshLinkData;
		// Same straight-line base as Parabola, but the added height comes from curve, sampled
		// reversed when inverseSpeed is set; the speed curve is sampled forward here.
		Vector3 startPos		= agent.transform.position;
		Vector3 endPos			= data.endPos + (Vector3.up * agent.baseOffset);

		var normalizedTime	= 0.0f; 
		// While the normalizedTime hasn't reached 1 keep moving
		while (normalizedTime < 1.0f) {
			// Calculate the offset in y the agent should use, by evaluating the animation cure
			float yOffset = curve.Evaluate(inverseSpeed? 1 - normalizedTime : normalizedTime);
			// Get the speed from the curve, and apply some multipliers
			float speed = speedCurve.Evaluate(normalizedTime);
			
			// Move it along the curve
			agent.transform.position =  Vector3.Lerp(startPos, endPos, normalizedTime) + (yOffset * Vector3.up);
			// Same timing rule as Parabola, deltaTime / duration × speed per frame, so the speed
			// curve must stay above zero.
			normalizedTime += Time.deltaTime / duration * speed;
			currentSpeed = speed;
			yield return null;
		}
		// Snap to the end position  as we're moving at variable speed and may overshoot the end, especially with acceleration
		agent.transform.position = endPos;
		// Let everyone know the link has ended
		offMeshLinkFinished();

		// Wait at the end if there is a delay
		if (endDelay != 0) yield return new WaitForSeconds(endDelay);
	}
}
