/*
 * Runs a mission in which three waves attack the target armature in turn. A fresh start plays a
 * wire chat and adds the player to the target's allies. A checkpoint resume waits 1.5 s, then
 * shows the TargetSkull child and activates wave 1, as objective 0 does. Each accepted objective
 * 0–2 activates the next wave. One second later, waitBeforeActivatingWave sets the target to
 * protect itself from that wave's leader and the leader to react to the player. It also aggroes
 * each wave bodyguard's group on the player and makes the target an enemy of each bodyguard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class M_15_MissionActions : MissionActions {
    public GameObject targetArmature;
    public GameObject wave1;
    public GameObject wave2;
    public GameObject wave3;

    public TargetPathing wave1Leader;
    public TargetPathing wave2Leader;
    public TargetPathing wave3Leader;

    public Conversation sashaOnTheWire;

    public override void startMission ()
    {
        // The chat and the ally entry apply only to a fresh start; a checkpoint resume skips both.
        if (wireChatCanvasWrapper != null && !mission.checkPointActive) {

            WireChatCanvas.shared.convo = sashaOnTheWire;
            WireChatCanvas.shared.initChat ();

            targetArmature.GetComponent<TargetPathing> ().armaturesToTreatAsAllies.Add (PlayerMovement.current.gameObject);
        }

        // base.startMission runs after the chat setup, and before the checkpoint check below.
        base.startMission ();

       
        if(mission.checkPointActive)
        {
            StartCoroutine(waitForAGoodWhileBeforeStartingFromCheckPoint());
        }

    }



    IEnumerator waitForAGoodWhileBeforeStartingFromCheckPoint()
    {
        yield return new WaitForSeconds(1.5f);

        targetArmature.transform.FindChild("TargetSkull").gameObject.SetActive(true);


        wave1.SetActive (true);
        StartCoroutine (waitBeforeActivatingWave (1));
    }

    public override bool tryToCompleteObjective (int objId)
    {
        if (base.tryToCompleteObjective (objId)) {

            switch (objId) {

                case 0: 
                    targetArmature.transform.FindChild("TargetSkull").gameObject.SetActive(true);
                    wave1.SetActive (true);
                    StartCoroutine (waitBeforeActivatingWave (1));
                    break;
                case 1: 
                    
                    wave2.SetActive (true);
                    // Observers are cleared when waves 2 and 3 start, but not for wave 1.
                    LastSeenController.controller.clearAllObservers ();
                    StartCoroutine (waitBeforeActivatingWave (2));
                    break;
                case 2: 
                    wave3.SetActive (true);
                    LastSeenController.controller.clearAllObservers ();
                    StartCoroutine (waitBeforeActivatingWave (3));
                    break;
            }

            return true;
        } else {
            return false;
        }
    }

    IEnumerator waitBeforeActivatingWave (int wave)
    {
        yield return new WaitForSeconds (1f);

        // clearObj stays null for any wave number other than 1–3, which skips the bodyguard loop.
        ClearObjective clearObj = null;
        switch (wave) {
            case 1:
                targetArmature.GetComponent<TargetPathing> ().protectFromDanger (wave1Leader.gameObject, true);
                wave1Leader.protectFromDanger (PlayerMovement.current.gameObject, true);
                clearObj = wave1.GetComponent<ClearObjective> ();
                break;
            case 2:
                targetArmature.GetComponent<TargetPathing> ().protectFromDanger (wave2Leader.gameObject, true);
                wave2Leader.protectFromDanger (PlayerMovement.current.gameObject, true);
                clearObj = wave2.GetComponent<ClearObjective> ();
                break;
            case 3:
                targetArmature.GetComponent<TargetPathing> ().protectFromDanger (wave3Leader.gameObject, true);
                wave3Leader.protectFromDanger (PlayerMovement.current.gameObject, true);
                clearObj = wave3.GetComponent<ClearObjective> ();
                break;
        }

        if (clearObj) {

            foreach (GameObject agent in clearObj.targetsToClear) {

                // Each target to clear is expected to have an Armature child; agents without a
                // BodyGuardBallistics there are skipped.
                BodyGuardBallistics bodyG = agent.transform.FindChild ("Armature").GetComponent<BodyGuardBallistics> ();
                if (bodyG) {

                    // Puts the bodyguard's whole target group into aggro on the player.
                    PlayerAggroManager.manager.setTargetAggroOnPlayer (bodyG.bodyPathing.targetsPathing);

                    // The target's parent object, not the armature itself, is added as an enemy.
                    bodyG.enemies.Add (targetArmature.transform.parent.gameObject);

                }
            }


        }

    }

}
