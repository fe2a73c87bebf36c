/*
 * Holds inspector settings for a checkpoint: its mission, spawn spot, restricted-area requirement
 * and agent-state saving.
 */
using UnityEngine;

public class CheckPointTrigger :  MonoBehaviour
{
    public MissionDetails parentMission;
    public GameObject spawnPosition;
    public bool shouldRequireRestrictedAreaPeaceful;
    public RestrictedArea restrictedArea;

    public bool shouldSaveAgentState = false;

}
