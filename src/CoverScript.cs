/*
 * Runs an agent's cover behaviour: it picks a cover zone that shields it from threatPosition,
 * moves there, reaches an edge point, then cycles between hiding and peeking. interactWithCover is
 * the entry point and returns a destination. It searches when no zone is held, returns peek
 * positions once atEdgePoint is set, and returns movement targets otherwise. Entering the zone's
 * trigger, or calling enterCover, registers the agent with the CoverZone. peekState moves forward
 * through triggers, distance checks and two coroutines. comeOutOfCover resets the cover flags and
 * gives the freed edge point to agents still in the zone, and the empty virtual hooks let
 * subclasses add crouching and animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CoverScript : MonoBehaviour {
	/// <summary>
	/// When true and availableCoverZones has entries, both the cover search and the spherecast
	/// consider only the listed zones.
	/// </summary>
	public bool shouldOnlyUseSelectedCoverZones;
	public List<GameObject> availableCoverZones = new List<GameObject> ();
	public LayerMask coverSeekLayers;
	[HideInInspector]
	public bool inCover;
	[HideInInspector]
	public bool seekingCover;
	[HideInInspector]
	public bool atEdgePoint;
	[HideInInspector]
	public bool firstPeek = true;

	//specifics put into cover zones.
	public List<GameObject> priorityCoverZones = new List<GameObject> ();

	/// <summary>
	/// A zone shields the agent when the angle between its fireDirection and the vector from the
	/// zone to the threat, with the threat's height zeroed, is under this many degrees; 30 degrees
	/// passes and 60 fails.
	/// </summary>
	[HideInInspector]
	public float codeDefiniedCoverSafetyAngle = 50.0f;
	[HideInInspector]
	public float codeDefinedCoverUseRadius = 60.0f;

	/// <summary>
	/// These bounds go to the int overload of Random.Range, so waits are whole seconds with the
	/// maximum left out: 1 and 5 give 1 to 4 seconds.
	/// </summary>
	public int waitBeforePeekMin = 1;
	public int waitBeforePeekMax = 5;
	public int waitBeforeHideMin = 2;
	public int waitBeforeHideMax = 6;
	[HideInInspector]
	public PeekState peekState;
	[HideInInspector]
	public GameObject coverObjectToUse;
	[HideInInspector]
	public GameObject coverZoneEdgePoint;

	[HideInInspector]
	public Vector3 threatPosition;

	NavMeshAgent agent;
	/// <summary>
	/// Stops standingToPeek from starting a second hide timer while one is still running.
	/// </summary>
	bool hideTimerRunning;

	public virtual void Awake(){
		agent = GetComponent<NavMeshAgent>();
	}

	public virtual Vector3 findClosestCover(float coverDistanceThreshold){
		// The search runs only when no zone is held; a held zone goes straight to working out the
		// destination.
		if (coverObjectToUse == null) {
			seekingCover = true;
			//if to use cover zones from the availableCoverZones list:
			if (shouldOnlyUseSelectedCoverZones && availableCoverZones.Count > 0) {
				//move to these ones.
				//get the ones that do not face us ( ha!). //pursuit and cover...
				List<GameObject> czsToRest = new List<GameObject>();
				foreach (GameObject cover in availableCoverZones) {

					CoverZone cZone = cover.GetComponent<CoverZone>();
					if (cZone) {
						Vector3 getDist = Vector3.Scale (threatPosition, new Vector3 (1.0f, 0.0f, 1.0f)) - cZone.transform.position;
						if (Vector3.Angle (cZone.fireDirection, getDist) < codeDefiniedCoverSafetyAngle) {
							//we have a sutible covering zone. ( aka these are our possible decisions.)
							czsToRest.Add (cover);
						}
					}
				}
				if (czsToRest.Count > 0) {
					//now choose from the restricted list - so we'll have some variety.
					int getZoneToUse = Random.Range (0, czsToRest.Count);
					coverObjectToUse = czsToRest [getZoneToUse];
				} else {
					// If no listed zone passes the angle test, a listed zone is still picked at
					// random, so the agent always commits to one.
					coverObjectToUse = availableCoverZones[Random.Range(0,availableCoverZones.Count)].gameObject;
				}
				if(coverObjectToUse != null){
					CoverZone cs = coverObjectToUse.GetComponent<CoverZone> ();
					if(cs != null){
						coverZoneEdgePoint = cs.getEdgePointForAgent (gameObject);
					}
				}
			} else {
				//our priorities for some cover.
				if (priorityCoverZones.Count > 0) {
					// Priority zones are tried in list order, and the first whose CoverZone hands
					// out an edge point is used; no angle test is applied.
					for (int i = 0; i < priorityCoverZones.Count; i++) {
						if (priorityCoverZones [i] != null) {
							CoverZone cs = priorityCoverZones [i].GetComponent<CoverZone> ();
							if (cs) {
								coverZoneEdgePoint = cs.getEdgePointForAgent (gameObject);
								if (coverZoneEdgePoint != null) {
									coverObjectToUse = priorityCoverZones [i].gameObject;
									break;
								}
							}
						}
					}
				}

				//did we find anything above.
				if (coverObjectToUse == null) {
					//find all of the cover zones:
					Collider[] cols = Physics.OverlapSphere (transform.position, coverDistanceThreshold, coverSeekLayers);
					List<GameObject> czsToRest = new List<GameObject>();
					List<Collider> colsFound = cols.ToList ();
					// Shuffling means the first acceptable zone differs between calls, so agents
					// spread across nearby cover.
					StaticMethods.Shuffle (colsFound);
					// With no colliders in range the loop does not run, coverObjectToUse stays
					// null, and the agent's own position is returned.
					for (int i = 0; i < colsFound.Count; i++) {
						CoverZone cZone = colsFound [i].GetComponent<CoverZone> ();
						if (cZone) {
							//preferential... we've got a good zone.
							Vector3 getDist = Vector3.Scale (threatPosition, new Vector3 (1.0f, 0.0f, 1.0f)) - cZone.transform.position;
							if (Vector3.Angle (cZone.fireDirection, getDist) < codeDefiniedCoverSafetyAngle) {
								//only use cover zones on roughly the same level as the threat.
								float difference = cZone.transform.position.y;
								// The zone must sit above threat y minus 4 and below threat y plus
								// 20; a threat at y 10 accepts zones strictly between 6 and 30.
								if(difference >threatPosition.y - 4.0f && difference < threatPosition.y+20.0f){
									//we have the same level..
									czsToRest.Add (cZone.gameObject);
									// A zone that passes both tests but has no free edge point
									// stays in czsToRest as a fallback for the last iteration.
									coverZoneEdgePoint = cZone.getEdgePointForAgent (gameObject);
									if (coverZoneEdgePoint != null) {
										//we've got a candidate.
										coverObjectToUse = colsFound [i].gameObject;
										break;
									}
								}
							}
							//check if last - we're not breaking from the loop... so no cover.
							if (i == colsFound.Count - 1) {
								//we've not found any cover as yet... pick one.
								if (czsToRest.Count > 0) {
									int getZoneToUse = Random.Range (0, czsToRest.Count);
									coverObjectToUse = czsToRest [getZoneToUse];
								} else {
									// With no fallback zone, any collider that was hit is taken,
									// including one without a CoverZone.
									coverObjectToUse = colsFound [Random.Range (0, colsFound.Count)].gameObject;
								}
							}
						}else if(i == colsFound.Count-1){
							//we've not found any cover as yet... pick one.
							if (czsToRest.Count > 0) {
								int getZoneToUse = Random.Range (0, czsToRest.Count);
								coverObjectToUse = czsToRest [getZoneToUse];
							} else {
								coverObjectToUse = colsFound [Random.Range (0, colsFound.Count)].gameObject;
							}
						}
					}
				}
			}
		}
		if (coverObjectToUse != null) {
			// The target is the zone's position plus its BoxCollider centre, moved to the nearest
			// navmesh edge in the agent's area mask; the raw point is used if no edge is found.
			Vector3 dest = coverObjectToUse.transform.position + coverObjectToUse.GetComponent<BoxCollider> ().center;
			NavMeshHit hit;
			if (NavMesh.FindClosestEdge (dest, out hit, agent.areaMask)) {
				return hit.position;
			} else {
				return dest;
			}
		} else {
			// No zone means the agent stays where it is.
			return transform.position;
		}
	}

	public virtual Vector3 interactWithCover(){
		// The order matters: a search with no zone, then peeking once the edge point is reached,
		// and otherwise moving to it.
		if (!inCover && coverObjectToUse == null) {
			return findClosestCover (codeDefinedCoverUseRadius);
		} else if (atEdgePoint) {
			return peekFromCover ();
		} else {
			return moveInCover ();
		}
	}

	public virtual Vector3 peekFromCover(){
		//look up cover zone.
		if (coverZoneEdgePoint != null) {
			CoverZoneEdgePoint cs = coverZoneEdgePoint.GetComponent<CoverZoneEdgePoint> ();
			//get the best path to peek...
			if (cs) {
				// startPeek sets the pose and wait; only the agent's first peek starts at once,
				// because comeOutOfCover does not reset firstPeek.
				if (peekState == PeekState.startPeek) {
					//aimingOverride
					GetComponent<AgentEnforcerBallistics>().aimingOverride = false;
					//reset the peek from cover
					float getWaitTime = Random.Range (waitBeforePeekMin, waitBeforePeekMax);
					peekState = PeekState.waitingToPeek;
					if (firstPeek) {
						peekState = PeekState.peeking;
						firstPeek = false;
					} else {
						StartCoroutine (waitBeforePeek (getWaitTime));
					}
					//crouchcover
					if (coverObjectToUse.GetComponent<CoverZone> ().isCrouchCover) {
						startCrouchingInCover ();
					}
					return cs.transform.position;
				} else if (peekState == PeekState.waitingToPeek) {
					//stand at the position while waiting.
					return cs.transform.position;
				} else if (peekState == PeekState.peeking) {
					//peek portion:
					if (cs.peekPoint != null) {
						// Arrival at the peek point is detected in OnTriggerEnter, which starts
						// the timer back to startPeek.
						movingToPeek ();
						return cs.peekPoint.transform.position;
					} else {
						//crouchcover
						if (coverObjectToUse.GetComponent<CoverZone> ().isCrouchCover && !hideTimerRunning) {
							// With no peek point, crouch-cover agents stand in place to peek, and
							// the flag blocks more timers until waitBeforeGoBackIntoCover clears
							// it.
							hideTimerRunning = true;
							standingToPeek ();
						}
						return cs.transform.position;
					}
				}
			}
		}
		// Reached when there is no edge point or CoverZoneEdgePoint, or when peekState is none.
		return transform.position;
	}

	public virtual Vector3 moveInCover(){
		//move to any cover...
		if (coverZoneEdgePoint != null) {
			// Coming within 0.5 units counts as arrival, with the same result as touching the edge
			// point's trigger.
			if (Vector3.Distance (transform.position, coverZoneEdgePoint.transform.position) < 0.5f) {
				atEdgePoint = true;
				peekState = PeekState.startPeek;
			}
			return coverZoneEdgePoint.transform.position;
		}else if(coverObjectToUse == null){
			// With neither an edge point nor a zone, the flags are reset so the next
			// interactWithCover call searches again.
			comeOutOfCover ();
			return transform.position;
		}else {
			Vector3 dest = coverObjectToUse.transform.position + coverObjectToUse.GetComponent<BoxCollider>().center;
			NavMeshHit hit;
			if (NavMesh.FindClosestEdge(dest, out hit, agent.areaMask)) {
				// Once in cover without an edge point, the agent holds its position instead of
				// heading back to the zone centre.
				if (coverObjectToUse != null && !inCover) {
					return hit.position;
				} else {
					return transform.position;
				}
			} else {
				if (coverObjectToUse != null && !inCover) {
					return dest;
				} else {
					return transform.position;
				}
			}
		}
	}

	/// <summary>
	/// Unlike trigger entry, this leaves seekingCover set and does not call didEnterCover or start
	/// crouching.
	/// </summary>
	public virtual void enterCover(CoverZone zone){
		inCover = true;
		coverObjectToUse = zone.gameObject;
		//find a cover connection point
		coverZoneEdgePoint = zone.getEdgePointForAgent(gameObject);
		coverObjectToUse.GetComponent<CoverZone>().addAgentIntoCover(gameObject);
	}

	public virtual void movingToPeek(){}

	public virtual void standingToPeek(){
		stopCrouchingInCover ();
		//wait 2-6 seconds before peeking
		float getWaitTime = Random.Range (waitBeforeHideMin,waitBeforeHideMax);
		StartCoroutine (waitBeforeGoBackIntoCover (getWaitTime));
	}

	public virtual void startCrouchingInCover(){}
	public virtual void stopCrouchingInCover(){}
	public virtual void justReachedPeekPoint(){}

	public IEnumerator waitBeforePeek(float timeToWait){
		yield return new WaitForSeconds (timeToWait);
		// Ends waitingToPeek, so the next peekFromCover call heads for the peek point.
		peekState = PeekState.peeking;
	}
	public IEnumerator waitBeforeGoBackIntoCover(float timeToPeekFor){
		yield return new WaitForSeconds (timeToPeekFor);
		hideTimerRunning = false;
		// Returns to startPeek, so the next peekFromCover call crouches again and starts a new
		// random wait.
		peekState = PeekState.startPeek;
	}

	public virtual void OnTriggerEnter(Collider other){
		// The !inCover guard stops the zone from registering the agent again each time it
		// re-enters the trigger.
		if (other.gameObject == coverObjectToUse && !inCover) {
			//not in sight so so cover!
			coverObjectToUse.GetComponent<CoverZone> ().addAgentIntoCover (gameObject);
			//find a cover connection point
			if (coverZoneEdgePoint == null) {
				coverZoneEdgePoint = coverObjectToUse.GetComponent<CoverZone> ().getEdgePointForAgent(gameObject);
			}
			if(coverObjectToUse.GetComponent<CoverZone>().isCrouchCover){
				startCrouchingInCover ();
			}
			seekingCover = false;
			inCover = true;
			didEnterCover ();
		}
		if (other.gameObject == coverZoneEdgePoint && inCover) {
			//get the cover point...
			atEdgePoint = true;
			peekState = PeekState.startPeek;
		}
		//check if we've arrived at the cover point... another collider:
		if (coverZoneEdgePoint != null) {
			CoverZoneEdgePoint cs = coverZoneEdgePoint.GetComponent<CoverZoneEdgePoint> ();
			if (cs.peekPoint != null) {
				// Arrival at the peek point counts when its trigger fires during peeking or when
				// the agent is within 0.5 units on any trigger entry; either starts the hide
				// timer.
				if ((other.gameObject == cs.peekPoint && peekState == PeekState.peeking)|| Vector3.Distance(transform.position, cs.peekPoint.transform.position) < 0.5f) {
					//in the cover zone... do some other stuff...
					justReachedPeekPoint ();
					//wait 2-6 seconds before peeking
					float getWaitTime = Random.Range (waitBeforeHideMin,waitBeforeHideMax);
					StartCoroutine (waitBeforeGoBackIntoCover (getWaitTime));
				}
			}
		}
	}
	public virtual void didEnterCover(){}

	public virtual bool moveTowardTargetInCover(){
		// A 5-unit sphere starts 5 units toward the threat and sweeps the full distance to it,
		// finding zones between the agent and the threat.
		float getSR = 5.0f;
		Vector3 refinedThreatPos = Vector3.Scale(threatPosition - transform.position, new Vector3(1.0f,0.0f,1.0f));
		Vector3 normalisedPos =  refinedThreatPos;
		normalisedPos.Normalize ();
		//priorityCoverZones we don't use this for updating
		if (priorityCoverZones.Count > 0) {
			if (coverObjectToUse != null) {
				// A priority zone is kept with no sweep, and true is returned at once.
				if (priorityCoverZones.IndexOf (coverObjectToUse) != -1) {
					return true;
				}
			}
		}
		//spherecast
		RaycastHit[] hits = Physics.SphereCastAll(transform.position + Vector3.Scale(normalisedPos, new Vector3(getSR,0f,getSR)), getSR, refinedThreatPos, (threatPosition-transform.position).magnitude, coverSeekLayers);

		for(int j = 0; j < hits.Length; j++){

			if (shouldOnlyUseSelectedCoverZones && availableCoverZones.Count > 0) {
				//only use these ones...
				if (availableCoverZones.IndexOf (hits [j].collider.gameObject) == -1) {
					continue;
				}
			}

			if (hits [j].collider.gameObject != coverObjectToUse) {
				CoverZone cs = hits [j].collider.gameObject.GetComponent<CoverZone> ();
				if (cs) {
					Vector3 getDist = Vector3.Scale (threatPosition, new Vector3 (1.0f, 0.0f, 1.0f)) - cs.transform.position;
					if (Vector3.Angle (cs.fireDirection, getDist) < codeDefiniedCoverSafetyAngle) {
						// The old zone is released first, then the new one is set, so the next
						// findClosestCover call skips the search and goes to it.
						comeOutOfCover (); //can use this to try go to next point.
						coverObjectToUse = hits[j].collider.gameObject;
						return true;
					}
				}
			}
		}

		// When restricted to selected zones, true is returned even if no better zone was found;
		// false comes only from an unrestricted sweep with no match.
		if (shouldOnlyUseSelectedCoverZones && availableCoverZones.Count > 0) {

			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same angle test as the search; a zone that fails it is left, unless it is a
	/// priority zone.
	/// </summary>
	public virtual void checkIfCoverStillWorks(){
		if (coverObjectToUse != null) {
			CoverZone cs = coverObjectToUse.GetComponent<CoverZone> ();
			if (cs) {
				if (priorityCoverZones.Count > 0) {
					if (coverObjectToUse != null) {
						if (priorityCoverZones.IndexOf (coverObjectToUse) != -1) {
							return;
						}
					}
				}
				Vector3 getDist = Vector3.Scale (threatPosition, new Vector3 (1.0f, 0.0f, 1.0f)) - coverObjectToUse.transform.position;
				if (Vector3.Angle (cs.fireDirection, getDist) < codeDefiniedCoverSafetyAngle) {
					//ok we're fine.
				}else{
					comeOutOfCover ();
				}
			}
		}
	}

	public virtual void comeOutOfCover(){
		inCover = false;
		seekingCover = false;
		atEdgePoint = false;
		stopCrouchingInCover ();
		peekState = PeekState.none;
		hideTimerRunning = false;

		// Clearing agentUsingPoint frees the edge point for other agents.
		if (coverZoneEdgePoint != null) {
			coverZoneEdgePoint.GetComponent<CoverZoneEdgePoint> ().agentUsingPoint = null;
			coverZoneEdgePoint = null;
		}

		if (coverObjectToUse != null) {
			CoverZone coverZone = coverObjectToUse.GetComponent<CoverZone> ();
			coverZone.removeAgentFromCover (gameObject);
			//give this agent's coverZonePoint to the guys left there:
			for(int n=0;n<coverZone.agentsInCover.Count;n++){
				GameObject otherAgent = coverZone.agentsInCover [n];
				if (otherAgent != null) {
					CoverScript otherScript = otherAgent.GetComponent<CoverScript> ();
					if (otherScript) {
						if (otherScript.coverZoneEdgePoint == null) {
							otherScript.coverZoneEdgePoint = coverZone.getEdgePointForAgent (otherScript.gameObject);
						}
					}
				}
			}
			coverObjectToUse = null;
		}
	}

	/// <summary>
	/// Unlike comeOutOfCover, this leaves this agent's own fields and flags set, and removes every
	/// agent from the zone.
	/// </summary>
	public virtual void clearCoverObjects(){
		if (coverZoneEdgePoint != null) {
			coverZoneEdgePoint.GetComponent<CoverZoneEdgePoint> ().agentUsingPoint = null;
		}
		if (coverObjectToUse != null) {
			CoverZone coverZone = coverObjectToUse.GetComponent<CoverZone> ();
			coverZone.clearOutAllAgents ();
		}
	}
}
