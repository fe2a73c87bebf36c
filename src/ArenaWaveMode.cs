/*
 * Runs an arena made of successive waves, one GameObject per objective. After a fade and a
 * three-second countdown, or at once when restarting, it activates the first wave or the wave
 * after the active checkpoint's objective. Each objective the base mission accepts as complete
 * activates the next wave, so waves[n] follows objective n - 1. A wave is switched on, and one
 * second later its targets are told to protect against the player and its mini tanks aggro the
 * player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaWaveMode :  MissionActions
{
    public GameObject[] waves;
    public GameObject playerSpawn;

    [HideInInspector]
    public bool shouldHoldStartingEvent = false;

    public override void startMission()
    {
        ArenaHeadsController.shared.setHeadsInvisible(true);

        if (!shouldHoldStartingEvent)
        {
            // A restart skips the fade, the player placement and the countdown, and starts the
            // waves at once.
            if (isRestarting)
            {
                startAggro();
            } else
            {
                ScreenBlock.shared.fadeIn(delegate ()
                {
                    PlayerMovement.current.setFrozenInAnim(true, true);
                    PlayerMovement.current.resetAnimatorValues();
                    PlayerMovement.current.transform.position = playerSpawn.transform.position;

                    ScreenBlock.shared.fadeOut(delegate ()
                    {
                        startCountdown();

                    });
                });
            }
        }
        base.startMission();
    }

    public void startCountdown()
    {
        CountDownTimer.shared.showCountDownTimerWithTime(3f, delegate ()
        {
            PlayerMovement.current.setFrozenInAnim(false, true);
            startAggro();
        });
    }

    public void startAggro()
    {

        // Resumes by index: with checkpoint objective id 1, waves[2] is activated; if that index
        // is past the end of waves, no wave starts.
        if (mission.checkPointActive)
        {
            int checkPointObjId = mission.currentCheckPointObjective.objectiveId;
            if (checkPointObjId + 1 < waves.Length)
            {
                activateWave(waves[checkPointObjId + 1]);
            }
        } else
        {
            activateWave(waves[0]);
        }
    }

    public override bool tryToCompleteObjective(int objId)
    {
        if (base.tryToCompleteObjective(objId))
        {
            // Only an objective the base accepts advances the waves; completing the last objective
            // activates nothing.
            if (objId + 1 < waves.Length)
            {
                activateWave(waves[objId + 1]);
            }
            return true;
        }
        return false;
    }

    public override void clearBeforeDeletion()
    {
        base.clearBeforeDeletion();

        ArenaHeadsController.shared.setHeadsInvisible(false);
    }

    //Internal
    public void activateWave(GameObject waveToActivate)
    {
        StartCoroutine(waitBeforeActivatingWave(waveToActivate));
    }

    /// <summary>
    /// Passing the wave object as the bool converts to true for an existing object, so the wave is
    /// switched on. Activation comes before the lookups because GetComponentsInChildren skips
    /// inactive objects by default.
    /// </summary>
    IEnumerator waitBeforeActivatingWave(GameObject waveToActivate)
    {
        waveToActivate.SetActive(waveToActivate);
        yield return new WaitForSeconds(1f);
        TargetPathing[] targets = waveToActivate.transform.GetComponentsInChildren<TargetPathing>();
        foreach (TargetPathing target in targets)
        {
            if (target != null)
            {
                target.protectFromDanger(PlayerMovement.current.gameObject, true);
                // Every guard of each target gets a cover radius of 30.
                for (int i = 0; i < target.guardScripts.Count; i++) 
                {
                    target.guardScripts[i].cover.codeDefinedCoverUseRadius = 30f;
                }
            }
        }

        MiniTankBallistics[] miniTanks = waveToActivate.transform.GetComponentsInChildren<MiniTankBallistics>();
        foreach(MiniTankBallistics miniTank in miniTanks)
        {
            if (miniTank != null)
            {
                miniTank.setAggroOnTarget(PlayerMovement.current.gameObject, true);
            }
        }

    }
}
