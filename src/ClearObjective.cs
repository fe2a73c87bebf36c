/*
 * Tracks a group of enemies that must all be cleared to complete one mission objective, held in
 * four lists: targetsToClear, logicMinisToClear, maxLogicsToClear and turretsToClear. Awake can
 * fill the first three from child objects, gives each listed enemy's component a back reference to
 * this object, and attaches a ClearGroupTargetMarker to each listed target. Each set…AsCleared
 * call removes one entry. Once all four lists are empty and clearObjective is set, the parent
 * mission is asked to complete that objective. Agents spawned at run time join through
 * addAgentToBeCleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearObjective :  MonoBehaviour
{
    public bool shouldAddChildrenToGroup;
    public List<GameObject> targetsToClear = new List<GameObject>();
    public List<GameObject> logicMinisToClear = new List<GameObject>();
    public List<GameObject> maxLogicsToClear = new List<GameObject>();
    public List<GameObject> turretsToClear = new List<GameObject>();


    //Internal
    [HideInInspector]
    public MissionObjective clearObjective;

    public void Awake()
    {
        // Each direct child is sorted by its components. An Armature with AgentEnforcerPathing
        // puts it in targetsToClear, an Armature with MiniTankBallistics puts it in
        // logicMinisToClear, and a SpiderTank_Strut with TankBallistics puts it in
        // maxLogicsToClear. A child can land in more than one list, entries already present are
        // not added twice, and turrets come only from the inspector list.
        if (shouldAddChildrenToGroup)
        {
            foreach (Transform child in transform)
            {
              
                Transform armature = child.FindChild("Armature");
                if (armature)
                {
                    AgentEnforcerPathing t = armature.GetComponent<AgentEnforcerPathing>();
                    if (t && targetsToClear.IndexOf(child.gameObject) == -1)
                    {
                        targetsToClear.Add(child.gameObject);
                    }
                    MiniTankBallistics lm = armature.GetComponent<MiniTankBallistics>();
                    if (lm && logicMinisToClear.IndexOf(child.gameObject) == -1)
                    {
                        logicMinisToClear.Add(child.gameObject);
                    }
                }
                Transform strut = child.FindChild("SpiderTank_Strut");
                if (strut)
                {
                    TankBallistics lm = strut.GetComponent<TankBallistics>();
                    if (lm && maxLogicsToClear.IndexOf(child.gameObject) == -1)
                    {
                        maxLogicsToClear.Add(child.gameObject);
                    }
                }
            }
        }
        // TargetPathing and AgentEnforcerPathing each get the back reference where present. The
        // marker goes on Armature/RootJoint, with arm set to the Armature object.
        foreach (GameObject target in  targetsToClear)
        {
            GameObject armatureGo = target.transform.Find("Armature").gameObject;
            if (armatureGo != null)
            {
                TargetPathing tp = armatureGo.GetComponent<TargetPathing>();
                if (tp)
                {
                    tp.clearObjectiveObject = this;
                }

                AgentEnforcerPathing te = armatureGo.GetComponent<AgentEnforcerPathing>();
                if (te)
                {
                    te.clearObjectiveObject = this;
                }

                ClearGroupTargetMarker targetMarker = armatureGo.transform.FindChild("RootJoint").gameObject.AddComponent<ClearGroupTargetMarker>();
                targetMarker.arm = armatureGo;
                targetMarker.parentObj = this;
            }
        }

        foreach (GameObject logic in logicMinisToClear)
        {
            GameObject armatureGo = logic.transform.Find("Armature").gameObject;
            if (armatureGo != null)
            {
                MiniTankBallistics mtb = armatureGo.GetComponent<MiniTankBallistics>();
                if (mtb)
                {
                    mtb.clearObjectiveObject = this;
                }
            }
        }

        foreach (GameObject logic in maxLogicsToClear)
        {
            GameObject tankStrut = logic.transform.Find("SpiderTank_Strut").gameObject;
            if (tankStrut != null)
            {
                TankBallistics mtb = tankStrut.GetComponent<TankBallistics>();
                if (mtb)
                {
                    mtb.clearObjectiveObject = this;
                }
            }
        }

        foreach (GameObject turret in turretsToClear)
        {
            if (turret != null)
            {
                TurretAgent ta = turret.GetComponent<TurretAgent>();
                if (ta)
                {
                    ta.clearObjectiveObject = this;
                }
            }
        }
    }

    /// <summary>
    /// Adds an agent only once. The marker is attached only when Armature/RootJoint exists and has
    /// none yet, and here arm is the RootJoint object. The agent's own back reference is not set
    /// here; ArenaDeathMatch and TeamDeathMatch set clearObjectiveObject themselves.
    /// </summary>
    public void addAgentToBeCleared(GameObject agentToClear)
    {
        if (targetsToClear.IndexOf(agentToClear) == -1)
        {
            targetsToClear.Add(agentToClear);
            Transform targetMarker = agentToClear.transform.FindChild("Armature/RootJoint");
            if (targetMarker != null)
            {
                ClearGroupTargetMarker cgtm = targetMarker.GetComponent<ClearGroupTargetMarker>();
                if (!cgtm)
                {
                    ClearGroupTargetMarker targetMarkerScript = targetMarker.gameObject.AddComponent<ClearGroupTargetMarker>();
                    targetMarkerScript.arm = targetMarker.gameObject;
                    targetMarkerScript.parentObj = this;
                }
                
            }
        }

    }

    /// <summary>
    /// Removes the agent and tells its marker to remove itself. The completion check runs even when
    /// the agent was not listed, so a repeat call after the group is empty asks the mission again.
    /// The result of tryToCompleteObjective is ignored.
    /// </summary>
    public void setAgentAsCleared(GameObject agentToClear)
    {
        if (targetsToClear.IndexOf(agentToClear) != -1)
        {
            targetsToClear.Remove(agentToClear);
            Transform targetMarker = agentToClear.transform.FindChild("Armature/RootJoint");
            if (targetMarker != null)
            {
                ClearGroupTargetMarker cgtm = targetMarker.GetComponent<ClearGroupTargetMarker>();
                if (cgtm)
                {
                    cgtm.triggerRemove();
                }
                
            }
        }

        if (targetsToClear.Count == 0 && logicMinisToClear.Count == 0 && turretsToClear.Count == 0 && maxLogicsToClear.Count == 0 && clearObjective != null)
        {
            MissionActions parent = (MissionActions)clearObjective.parentMission;
            parent.tryToCompleteObjective(clearObjective.objectiveId);

        } 
    }

    /// <summary>
    /// Same completion rule as setAgentAsCleared, for logicMinisToClear; no marker is involved.
    /// </summary>
    public void setLogicAsCleared(GameObject logicToClear)
    {
        if (logicMinisToClear.IndexOf(logicToClear) != -1)
        {
            logicMinisToClear.Remove(logicToClear);
        }

        if (targetsToClear.Count == 0 && logicMinisToClear.Count == 0 && turretsToClear.Count == 0 && maxLogicsToClear.Count == 0 && clearObjective != null)
        {
            MissionActions parent = (MissionActions)clearObjective.parentMission;
            parent.tryToCompleteObjective(clearObjective.objectiveId);
        }
    }

    /// <summary>
    /// Same completion rule, for maxLogicsToClear entries.
    /// </summary>
    public void setmaxLogicAsCleared(GameObject logicToClear)
    {
        if (maxLogicsToClear.IndexOf(logicToClear) != -1)
        {
            maxLogicsToClear.Remove(logicToClear);
        }

        if (targetsToClear.Count == 0 && logicMinisToClear.Count == 0 && turretsToClear.Count == 0 && maxLogicsToClear.Count == 0 && clearObjective != null)
        {
            MissionActions parent = (MissionActions)clearObjective.parentMission;
            parent.tryToCompleteObjective(clearObjective.objectiveId);
        }
    }

    /// <summary>
    /// Same completion rule, for turretsToClear entries.
    /// </summary>
    public void setTurretAsCleared(GameObject turretToClear)
    {
        if (turretsToClear.IndexOf(turretToClear) != -1)
        {
            turretsToClear.Remove(turretToClear);
        }

        if (targetsToClear.Count == 0 && logicMinisToClear.Count == 0 && turretsToClear.Count == 0 && maxLogicsToClear.Count == 0 && clearObjective != null)
        {
            MissionActions parent = (MissionActions)clearObjective.parentMission;
            parent.tryToCompleteObjective(clearObjective.objectiveId);
        }
    }
}
