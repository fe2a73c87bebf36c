/*
 * Drives the shrinking ring through a list of timed stages. Awake holds the animator at speed
 * zero, and startCircle on the server begins the first stage. Each stage sets the "ringSpeed"
 * float, then waits its timeInStage before moving to the next. The collider's starting world scale
 * is kept as the 100% reference for RoyaleCanvas.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DeathCircleAnimator : MonoBehaviour
{
    public static DeathCircleAnimator shared;
    private Animator circleAnim;
    public DeathCircleStage[] stages;
    public int currentStageIndex = 0;
    private DeathCircleStage currentStage = null;
    [HideInInspector]
    public Transform colliderWrapper;
    [HideInInspector]
    public float startScale = 0;

    private void Awake()
    {
        shared = this;
        circleAnim = GetComponent<Animator>();
        setSpeed(0);
        colliderWrapper = transform.FindChild("CooliderWrapper/RingOfDeath_Collider");
        // Records the collider's starting X scale so later scales can be shown as a percentage of
        // it.
        startScale = colliderWrapper.lossyScale.x;
    }

    public void startCircle()
    {
        if(ApplicationModel.gameType == GameType.server && stages.Length > 0)
        {
            setStage(stages[currentStageIndex]);
        }
    }

    public void setStage(DeathCircleStage stageToSet)
    {
        if(stageToSet != null)
        {
            setSpeed(stageToSet.speedForStage);
            StartCoroutine(waitInStageForTime(stageToSet.timeInStage));
        }
    }

    /// <summary>
    /// After the last stage the index passes stages.Length and no further speed is set, so the ring
    /// keeps the final stage's speed. For example, stages {30 s, 0} then {60 s, 1} hold still for
    /// 30 s, then run at speed 1 from then on.
    /// </summary>
    IEnumerator waitInStageForTime(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);

        currentStageIndex++;
        if(currentStageIndex < stages.Length)
        {
            setStage(stages[currentStageIndex]);
        }
    }

    public void setSpeed(float speed)
    {
        circleAnim.SetFloat("ringSpeed", speed);
    }

}

[System.Serializable]
public class DeathCircleStage
{
    public float timeInStage;
    public float speedForStage;
}
