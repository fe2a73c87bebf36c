/*
 * Sends agents to activity spots in an area and drives their animation while they use one. An
 * ActivityArea is switched on and off through setOnScreen by the frustum culler. While on, it
 * repeatedly searches a sphere around itself for free agents and sends one to each unoccupied
 * CivilianActivity; agents can also be handed to it through assignAgentToActivity. The agent's
 * pathing component keeps a busy flag and a reference to the activity, and the activity records
 * the agent in agentCurrentlyUsing, so both sides are set and cleared together. CivilianActivity
 * sets an Animator float or integer, or a legacy idle clip, through setAgentActivity, and resets
 * it to zero or base idle when the agent leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CivilianActivity
{
    public GameObject activityLocationObject;
    /// <summary>
    /// Set when an agent is sent here; a null value is what marks the activity as free for
    /// searchForAgentNearbyToUseActivity and getAgentInActivityIfAreaIsOccupied.
    /// </summary>
    public GameObject agentCurrentlyUsing;
    public GameObject objectToLookAt;
    /// <summary>
    /// Written by setAgentActivity each time it faces the agent toward objectToLookAt.
    /// </summary>
    public Quaternion rotationForAgent;
    public AnimatorCustomControlObject control;

    /// <summary>
    /// Frees the activity and resets the agent's animation. An Animator takes priority: it gets the
    /// configured float or integer parameter set to 0. If there is no Animator, the legacy
    /// component's base idle is used instead. Nothing is reset when the parameter name for the
    /// chosen type is empty.
    /// </summary>
    public void clearAgentFromActivity(GameObject agent) 
    {
        agentCurrentlyUsing = null;

        // Only the branch matching control.type runs, so the other parameter name is ignored.
        if(control.type == AnimatorControlType.floatType) 
        {
            if(control.animatorFloatName  != string.Empty) 
            {

                Animator anim = agent.GetComponent<Animator>();

                if (anim) 
                {
                    anim.SetFloat(control.animatorFloatName, 0);
                }
                else 
                {
                    CivilianLegacyAnimation legacyAnim = agent.GetComponent<CivilianLegacyAnimation>();

                    if (legacyAnim) 
                    {
                        legacyAnim.setBaseIdle();
                    }
                }

            }
        }
        
        if(control.type == AnimatorControlType.intType) 
        {
            if(control.animatorIntegerName  != string.Empty) 
            {
                Animator anim = agent.GetComponent<Animator>();

                if (anim) 
                {
                    anim.SetInteger(control.animatorIntegerName, 0);
                }
                else 
                {
                    CivilianLegacyAnimation legacyAnim = agent.GetComponent<CivilianLegacyAnimation>();

                    if (legacyAnim) 
                    {
                        legacyAnim.setBaseIdle();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Performs the same animation reset as clearAgentFromActivity but leaves agentCurrentlyUsing
    /// in place, so the activity stays reserved for this agent.
    /// </summary>
    public void cullAgentFromActivity(GameObject agent) 
    {

        if(control.type == AnimatorControlType.floatType) 
        {
            if(control.animatorFloatName  != string.Empty) 
            {

                Animator anim = agent.GetComponent<Animator>();

                if (anim) 
                {
                    anim.SetFloat(control.animatorFloatName, 0);
                }
                else 
                {
                    CivilianLegacyAnimation legacyAnim = agent.GetComponent<CivilianLegacyAnimation>();

                    if (legacyAnim) 
                    {
                        legacyAnim.setBaseIdle();
                    }
                }

            }
        }
        
        if(control.type == AnimatorControlType.intType) 
        {
            if(control.animatorIntegerName  != string.Empty) 
            {
                Animator anim = agent.GetComponent<Animator>();

                if (anim) 
                {
                    anim.SetInteger(control.animatorIntegerName, 0);
                }
                else 
                {
                    CivilianLegacyAnimation legacyAnim = agent.GetComponent<CivilianLegacyAnimation>();

                    if (legacyAnim) 
                    {
                        legacyAnim.setBaseIdle();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Starts the activity pose on the agent. An Animator gets control.floatToUse or
    /// control.intToUse under the matching parameter name. Without an Animator, the legacy idle
    /// named by legacyAnimationName is played, but only if that name is neither null nor empty.
    /// </summary>
    public void setAgentActivity(GameObject agent) 
    {
        if(control.type == AnimatorControlType.floatType) 
        {
            Animator anim = agent.GetComponent<Animator>();

            if (anim) 
            {
                anim.SetFloat(control.animatorFloatName, control.floatToUse);
            }
            else 
            {
                CivilianLegacyAnimation legacyAnim = agent.GetComponent<CivilianLegacyAnimation>();

                if (legacyAnim && control.legacyAnimationName != null && control.legacyAnimationName != string.Empty) 
                {
                    legacyAnim.setIdle(control.legacyAnimationName);
                }
            }
        }
        
        if(control.type == AnimatorControlType.intType) 
        {
            Animator anim = agent.GetComponent<Animator>();

            if (anim) 
            {
                anim.SetInteger(control.animatorIntegerName, control.intToUse);
            }
            else 
            {
                CivilianLegacyAnimation legacyAnim = agent.GetComponent<CivilianLegacyAnimation>();

                if (legacyAnim && control.legacyAnimationName != null && control.legacyAnimationName != string.Empty) 
                {
                    legacyAnim.setIdle(control.legacyAnimationName);
                }
            }
        }

        // The agent is turned only when there is a look target and its NavMeshAgent is on a
        // NavMesh.
        if (objectToLookAt != null && agent != null && agent.GetComponent<NavMeshAgent>().isOnNavMesh) 
        {
            // Setting the destination to the agent's own position stops it from walking on while
            // it performs the activity.
            agent.GetComponent<NavMeshAgent>().SetDestination(agent.transform.position);
            // Flattens the target onto the agent's height so the rotation stays level. For
            // example, a target at (4, 2, 0) and an agent at (1, 0, 0) give (4, 0, 0) + (0, 0, 0)
            // - (1, 0, 0) = (3, 0, 0), a purely horizontal direction.
            Vector3 posDiff = Vector3.Scale(objectToLookAt.transform.position, new Vector3(1, 0, 1)) + new Vector3(0, agent.transform.position.y, 0) - agent.transform.position;
            rotationForAgent = Quaternion.LookRotation(posDiff, Vector3.up);

            agent.transform.rotation = rotationForAgent;
        }
   
    }

  }

public class ActivityArea : MonoBehaviour
{
    /// <summary>
    /// manuallyAssigned areas never run the repeating nearby search. shouldMoveOnFromActivity makes
    /// agents found by that search leave after timeToWaitAtActivity seconds.
    /// </summary>
    public bool manuallyAssigned, shouldMoveOnFromActivity;
    public float radiusOfSearch = 30, timeBetweenSearches = 5, timeToWaitAtActivity;
    public bool debug;
    public CivilianActivity[] activities;
    /// <summary>
    /// Average position of all activity locations, computed in Awake. The frustum culler centres
    /// this area's bounding sphere on it.
    /// </summary>
    public Vector3 meanPosition;
    bool isActive;
    /// <summary>
    /// Set by ActivityAreaFrustumCuller to this area's index in its culling group.
    /// </summary>
    public int sphereIndex;

    /// <summary>
    /// Only activities that have a location object count toward the mean.
    /// </summary>
    void Awake() 
    {
        meanPosition = Vector3.zero;
        int numActivities = 0;

        for(int i =0; i < activities.Length; i++) 
        {
            CivilianActivity activity = activities[i];

            if (activity != null && activity.activityLocationObject != null) 
            {
                meanPosition += activity.activityLocationObject.transform.position;
                numActivities++;
            }
        }

        meanPosition /= numActivities;
    }

    void OnDestroy() 
    {
        CancelInvoke("searchForAgentNearbyToUseActivity");
    }

    /// <summary>
    /// Called from culling events. isActive gates each search, and the repeating search is started
    /// or cancelled only for areas that are not manually assigned.
    /// </summary>
    public void setOnScreen(bool onScreenState) 
    {
        isActive = onScreenState;

        if (onScreenState == true)
        {
            //start search if not manually assigned an enforcer
            if (manuallyAssigned == false)
            {
                // The first search runs 5 seconds after becoming visible, then every
                // timeBetweenSearches seconds.
                InvokeRepeating("searchForAgentNearbyToUseActivity", 5, timeBetweenSearches);
            }
        }
        else 
        {
            //stop search if not manually assigned an enforcer
            if (manuallyAssigned == false)
            {
                CancelInvoke("searchForAgentNearbyToUseActivity");
            }
        }
    }

    /// <summary>
    /// For each free activity, a sphere of radiusOfSearch around the area is queried on the
    /// "Agents" layer and one collider is picked at random. The pick is used only if it has an
    /// AgentPathing that is not already busy, so an empty or busy pick leaves the activity free
    /// until the next search.
    /// </summary>
    public void searchForAgentNearbyToUseActivity()
    {
        if (isActive)
        {
            foreach (CivilianActivity activity in activities)
            {
                //if an agent is not yet set to do this activity
                if (activity.agentCurrentlyUsing == null)
                {
                    //search for any agents nearby
                    LayerMask mask = (LayerMask)(1 << LayerMask.NameToLayer("Agents"));
                    // The mask is one bit shifted to the index of the "Agents" layer, so only
                    // colliders on that layer are returned.
                    Collider[] colliders = Physics.OverlapSphere(transform.position, radiusOfSearch, (int)mask);
                    GameObject foundObject = null;
                    //don't worry about activities not being attached to particular agents
                    if (colliders.Length > 0)
                    {
                        int randomIndex = UnityEngine.Random.Range(0, colliders.Length);
                        foundObject = colliders[randomIndex].gameObject;
                    }
                    //see if an agents foound nearby
                    if (foundObject != null)
                    {
                        if (debug)
                        {
                            Debug.Log("found");
                        }

                        AgentPathing agentActivitySearching = foundObject.GetComponent<AgentPathing>();

                        // Setting busyWithActivity here stops later activities in the same loop
                        // from claiming this agent.
                        if (agentActivitySearching != null && agentActivitySearching.busyWithActivity == false)
                        {
                            activity.agentCurrentlyUsing = foundObject;
                            agentActivitySearching.busyWithActivity = true;
                            agentActivitySearching.activity = activity;
                            agentActivitySearching.goToOtherActivity(activity.activityLocationObject.transform.position);

                            // Only agents found by this search get a timed release;
                            // assignAgentToActivity starts no such timer.
                            if (shouldMoveOnFromActivity) 
                            {
                                StartCoroutine(waitBeforeClearingOutOrganicallyFoundAgent(activity));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks one activity at random, without checking agentCurrentlyUsing, and overwrites its
    /// agent.
    /// </summary>
    public void assignAgentToActivity(GameObject agent)
    {
        if (activities.Length > 0)
        {
            //we might have no agent to assign
            CivilianActivity activity = activities[UnityEngine.Random.Range(0, activities.Length)];
            // An AgentEnforcerPathing is checked first. Only when it is absent are AgentPathing
            // and TrackaCat checked, and they are checked independently, so both apply if both are
            // present.
            AgentEnforcerPathing enforcerAgent = agent.GetComponent<AgentEnforcerPathing>();
            if (enforcerAgent != null)
            {
                activity.agentCurrentlyUsing = agent;
                enforcerAgent.busyWithActivity = true;
                enforcerAgent.activity = activity;
                enforcerAgent.goToOtherActivity(activity.activityLocationObject.transform.position);
            }
            else 
            {
                AgentPathing civilianAgent = agent.GetComponent<AgentPathing>();
                if (civilianAgent != null)
                {
                    activity.agentCurrentlyUsing = agent;
                    civilianAgent.busyWithActivity = true;
                    civilianAgent.activity = activity;
                    civilianAgent.goToOtherActivity(activity.activityLocationObject.transform.position);
                }

                TrackaCat cat = agent.GetComponent<TrackaCat>();
                if (cat) {
                    activity.agentCurrentlyUsing = agent;
                    cat.busyWithActivity = true;
                    cat.activity = activity;
                    cat.goToOtherActivity(activity.activityLocationObject.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// After the wait, the activity's current agent is read again, so it is whichever agent holds
    /// the activity at that moment. The agent is released only if it has an AgentPathing.
    /// </summary>
    IEnumerator waitBeforeClearingOutOrganicallyFoundAgent(CivilianActivity activity) 
    {
        yield return new WaitForSeconds(timeToWaitAtActivity);

        if (debug) 
        {
            Debug.Log("Clear Civ after time");
        }
        // Clearing the animation, the busy flag and the activity reference together, then picking
        // a new random target, returns the agent to normal movement.
        GameObject agentUsing = activity.agentCurrentlyUsing;
        if(agentUsing != null) 
        {
            AgentPathing agentPathing = agentUsing.GetComponent<AgentPathing>();
            if (agentPathing != null) 
            {
                if (agentPathing.activity != null) 
                {
                    agentPathing.activity.clearAgentFromActivity(agentUsing);
                }
                agentPathing.busyWithActivity = false;
                agentPathing.activity = null;
                agentPathing.changeTargetToNewRandom();
            }
        }
    }

    /// <summary>
    /// Returns an agent only when every activity has an agent within 3 units of its location, and
    /// then returns the last one checked. For example, with two activities whose agents are 1 and 2
    /// units away, the second agent is returned. Any free activity, or any agent farther than 3
    /// units, gives null.
    /// </summary>
    public GameObject getAgentInActivityIfAreaIsOccupied()
    {
        GameObject occupyingAgent = null;
        if (activities.Length == 0)
        {
            return null;
        }
        //go through all activities in list
        for (int i = 0; i < activities.Length; i++)
        {
            CivilianActivity activity = activities[i];
            GameObject agentUsing = activity.agentCurrentlyUsing;
            //check if agent is rightfully using the activity
            if (agentUsing != null)
            {
                // Being assigned is not enough; the agent must also have reached the spot.
                float distanceFromActivity = Vector3.Distance(agentUsing.transform.position, activity.activityLocationObject.transform.position);

                if (distanceFromActivity > 3f)
                {
                    //not using activity
                    return null;
                }

                occupyingAgent = agentUsing;

            }
            else
            {
                //attached activity to agent returned false. There are extra activities here so the zone is not occupied
                return null;
            }
        }
        return occupyingAgent;
    }
}
