/*
 * Gathers every AgentEnforcerPathing, TargetPathing and NemesisPathing under this object,
 * including inactive ones, into arrays in Awake, and every other method works from those cached
 * arrays. The arrays are used to test whether every tracked character is ragdolling, to record
 * alive flags and positions into a MissionDetails, and to switch agents off and back on. Disabling
 * runs either in one call or one agent per frame through a coroutine, while enabling always runs
 * one agent per frame. shouldEnableAnimatorValues is read by the enable coroutine for a single
 * pass and is cleared when that pass ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionAgentTracker : MonoBehaviour {

    public AgentEnforcerPathing[] agents;
    public TargetPathing[] targets;
    public NemesisPathing[] nemeses;
    /// <summary>
    /// Read by enableAgentsAsync for every agent and reset to false once its loop ends, so setting
    /// it affects only the next enable pass.
    /// </summary>
    [HideInInspector]
    public bool shouldEnableAnimatorValues = false;

    /// <summary>
    /// Every other method loops over these arrays' Length, so they must be filled here before any
    /// of them is called.
    /// </summary>
    void Awake() {
        fillGuardArray();
        fillTargetArray();
        fillNemArray();

    }




    /// <summary>
    /// The true argument includes inactive children, and the search also covers this GameObject.
    /// Calling this again replaces the array, which is the only way children added later get picked
    /// up.
    /// </summary>
    public void fillGuardArray() {
        agents = GetComponentsInChildren<AgentEnforcerPathing>(true);
    }

    public void fillTargetArray() {
        targets = GetComponentsInChildren<TargetPathing>(true);
    }

    public void fillNemArray() {
        nemeses = GetComponentsInChildren<NemesisPathing>(true);
    }

    /// <summary>
    /// Returns false at the first tracked character that is not ragdolling. Destroyed entries are
    /// skipped, so empty arrays, or arrays holding only destroyed objects, give true. Example:
    /// every agent ragdolling but one nemesis standing returns false from the third loop.
    /// </summary>
    public bool checkIfAllAgentsAreDead() {

        for (int i = 0; i < agents.Length; i++) {

            AgentEnforcerPathing tempAgent = agents[i];

            if (tempAgent) {
                if (!tempAgent.isRagdolling) {
                    return false;
                }
            }
        }

        for (int i = 0; i < targets.Length; i++) {

            TargetPathing tempTarget = targets[i];

            if (tempTarget) {

                // A target that also has AgentEnforcerPathing sits in the same hierarchy and is
                // already in agents, so the first loop has judged it.
                if (!tempTarget.GetComponent<AgentEnforcerPathing>()) {
                    if (!tempTarget.isRagdolling) {
                        return false;
                    }
                }
            }
        }

        for (int i = 0; i < nemeses.Length; i++) {

            NemesisPathing tempNem = nemeses[i];

            if (tempNem) {
                if (!tempNem.isRagdolling) {
                    return false;
                }
            }
        }

        return true;
    }


    /// <summary>
    /// With async true this returns at once, and the agents are switched off over the following
    /// frames, not on return.
    /// </summary>
    public void disableAllAgents(bool async) {
        if (async) {
            StartCoroutine(disableAgentsAsync());
        } else {
            disableAgentsNotAsync();
        }
    }

    /// <summary>
    /// A null mission writes nothing. Slot i of both saved arrays corresponds to agents[i], so the
    /// agents array order defines the saved layout.
    /// </summary>
    public void saveAgentStateToMission(MissionDetails mission) {

        if (mission != null) {
            bool[] agentAlive = new bool[agents.Length];
            Vector3[] agentPositions = new Vector3[agents.Length];

            for (int i = 0; i < agents.Length; i++) {

                // With shouldntSaveAgentStates set, every slot is saved as alive and every
                // position keeps its default of Vector3.zero.
                if (!mission.shouldntSaveAgentStates) {

                    AgentEnforcerPathing tempAgent = agents[i];

                    // A destroyed agent leaves its slot at the defaults, which are false for alive
                    // and zero for position.
                    if (tempAgent) {

                        // An agent counts as alive only if it is not ragdolling and is not
                        // markedForRagdoll. An agent without reactions counts as alive. Example:
                        // isRagdolling false with markedForRagdoll true saves false.
                        if (tempAgent.isRagdolling) {
                            agentAlive[i] = false;
                        } else if (tempAgent.reactions != null) {
                            if (tempAgent.reactions.markedForRagdoll) {
                                agentAlive[i] = false;
                            } else {
                                agentAlive[i] = true;
                            }
                        } else {
                            agentAlive[i] = true;
                        }

                        agentPositions[i] = tempAgent.transform.position;
                    }
                } else {
                    agentAlive[i] = true;
                }
            }

            // New arrays replace whatever snapshot the mission held before.
            mission.agentsPositions = agentPositions;
            mission.agentsAliveState = agentAlive;
        }
    }

    /// <summary>
    /// Yields before each agent, so nothing changes on the calling frame and n agents take n
    /// frames. The per-agent steps match disableAgentsNotAsync.
    /// </summary>
    IEnumerator disableAgentsAsync() {

        for (int i = 0; i < agents.Length; i++) {
            yield return null;
            AgentEnforcerPathing tempAgent = agents[i];

            if (tempAgent) {

                AgentEnforcerBallistics tempBal = tempAgent.GetComponent<AgentEnforcerBallistics>();

                if (tempBal) {
                    tempBal.isDisabled = true;

                }

                tempAgent.setDisabled(true);

                // Only an agent that is not ragdolling has its agent component switched off. A
                // ragdolling one keeps that component's current state.
                if (!tempAgent.isRagdolling) {

                    if (tempAgent.agent) {
                        tempAgent.agent.enabled = false;
                    }
                }


                // The ballistics, target and emotion components are all looked up on the same
                // GameObject as the pathing component.
                TargetPathing tempTarget = tempAgent.GetComponent<TargetPathing>();
                if (tempTarget) {
                    tempTarget.isDisabled = true;
                }

                if (tempAgent.animator) {
                    tempAgent.animator.enabled = false;
                }

                if (tempAgent.thisCollider) {
                    tempAgent.thisCollider.enabled = false;

                }

                if (tempAgent.skin) {
                    tempAgent.skin.enabled = false;
                }

                EmotionalController tempemo = tempAgent.GetComponent<EmotionalController>();
                if (tempemo) {

                    if (tempemo.emotionAnim != null) {
                        tempemo.emotionAnim.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the same per-agent steps as disableAgentsAsync, but all agents are handled within this
    /// one call.
    /// </summary>
    public void disableAgentsNotAsync() {

        for (int i = 0; i < agents.Length; i++) {
            AgentEnforcerPathing tempAgent = agents[i];

            if (tempAgent) {

                AgentEnforcerBallistics tempBal = tempAgent.GetComponent<AgentEnforcerBallistics>();

                if (tempBal) {
                    tempBal.isDisabled = true;

                }

                tempAgent.setDisabled(true);


                if (!tempAgent.isRagdolling) {
                    if (tempAgent.agent) {
                        tempAgent.agent.enabled = false;
                    }
                }

                TargetPathing tempTarget = tempAgent.GetComponent<TargetPathing>();
                if (tempTarget) {
                    tempTarget.isDisabled = true;
                }
                if (tempAgent.animator) {
                    tempAgent.animator.enabled = false;
                }

                if (tempAgent.thisCollider) {
                    tempAgent.thisCollider.enabled = false;
                }

                if (tempAgent.skin) {
                    tempAgent.skin.enabled = false;
                }

                EmotionalController tempemo = tempAgent.GetComponent<EmotionalController>();
                if (tempemo) {

                    if (tempemo.emotionAnim != null) {
                        tempemo.emotionAnim.enabled = false;
                    }
                }
            }
        }

    }

    public void enableAllAgents() {
        StartCoroutine(enableAgentsAsync());
    }

    /// <summary>
    /// Yields before each agent, like the disable coroutine.
    /// </summary>
    IEnumerator enableAgentsAsync() {
        for (int i = 0; i < agents.Length; i++) {
            yield return null;
            AgentEnforcerPathing tempAgent = agents[i];

            if (tempAgent) {
                AgentEnforcerBallistics tempBal = tempAgent.GetComponent<AgentEnforcerBallistics>();

                if (tempBal) {
                    tempBal.isDisabled = false;

                }

                // A ragdolling agent keeps its agent, animator, collider and skin off. It still
                // gets setDisabled(false), and its ballistics, target and emotion flags are
                // restored.
                if (!tempAgent.isRagdolling) {
                    if (tempAgent.agent) {
                        tempAgent.agent.enabled = true;

                    }

                    if (tempAgent.animator) {
                        tempAgent.animator.enabled = true;
                    }

                    if (tempAgent.thisCollider) {
                        tempAgent.thisCollider.enabled = true;

                    }

                    if (tempAgent.skin) {
                        tempAgent.skin.enabled = true;
                    }
                }

                tempAgent.setDisabled(false);

                TargetPathing tempTarget = tempAgent.GetComponent<TargetPathing>();
                if (tempTarget) {
                    tempTarget.isDisabled = false;
                }

                EmotionalController tempemo = tempAgent.GetComponent<EmotionalController>();
                if (tempemo) {

                    if (tempemo.emotionAnim != null) {
                        tempemo.emotionAnim.enabled = true;
                    }
                }
                //transform animator values back
                if (shouldEnableAnimatorValues) {
                    tempAgent.anim.setCorrectValuesOnReEnable();
                }
            }
        }

        // Cleared only after the last agent, so every agent in this pass sees the same value.
        shouldEnableAnimatorValues = false;
    }
}
