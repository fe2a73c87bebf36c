/*
 * Stages a scripted wake-up of a ragdolled target watched by yoga civilians. Completing objective
 * 0 starts showGetUpSequence, which points the cinematic camera at the target and sets the target
 * and civilians to idle animation. After 2 s it makes the target get up. When the target is up,
 * its reactions component calls triggerCrowdReaction. The camera then moves to the civilians, who
 * panic away from the target after 1 s. After 2 more seconds the camera is released and objective
 * 0 is completed through the base class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M_11_MissionActions : MissionActions {

    public GameObject targetRootJoint;
    public GameObject[] yogaCivilians;

    public GameObject civilianCinematicObject;

    public override bool tryToCompleteObjective (int objId)
    {
        if (objId == 0) {

            showGetUpSequence ();

            // Returns true at once, although the base objective completes only at the end of the
            // whole sequence.
            return true;

        } else {
            return base.tryToCompleteObjective (objId);
        }

    }

    public void showGetUpSequence ()
    {
        PlayerRotation.current.cinematicCameraObject = targetRootJoint;
        PlayerRotation.current.cinematicCameraActive = true;

        // force down the idle sequence
        AnimatorCustomControl acTemp = targetRootJoint.transform.parent.GetComponent<AnimatorCustomControl> ();
        if (acTemp != null) {
            acTemp.customControl.floatToUse = 0f;
        }

        // set civ yogis to idle
        foreach (GameObject go in yogaCivilians) {

            // A civilian without an Armature child or an AnimatorCustomControl on it is skipped.
            Transform armTrans = go.transform.FindChild ("Armature");
            if (armTrans != null) {
                AnimatorCustomControl tempAC = armTrans.GetComponent<AnimatorCustomControl> ();
                if (tempAC != null) {

                    tempAC.customControl.legacyAnimationName = "Basic_Idle_Long_Legacy";
                    tempAC.customControl.floatToUse = 0f;

                }
            }

        }

        StartCoroutine (waitBeforeStandingUpTarget ());

    }

    IEnumerator waitBeforeStandingUpTarget ()
    {
        yield return new WaitForSeconds (2f);
        targetRootJoint.GetComponent<AgentRagdollReactions> ().getUp ();
    }

    public void triggerCrowdReaction ()
    {
        PlayerRotation.current.cinematicCameraObject = civilianCinematicObject;
        StartCoroutine (waitBeforeDispersingCivs ());
    }

    IEnumerator waitBeforeDispersingCivs ()
    {
        yield return new WaitForSeconds (1f);

        // tell civ yogis to back off
        foreach (GameObject go in yogaCivilians) {

            Transform armTrans = go.transform.FindChild ("Armature");
            if (armTrans != null) {
                AgentPathing tempPA = armTrans.GetComponent<AgentPathing> ();
                if (tempPA != null) {

                    // An acceleration of 100 and a run speed of 8 make the civilians break away
                    // quickly from the target's position.
                    tempPA.GetComponent<NavMeshAgent> ().acceleration = 100f;
                    tempPA.runSpeed = 8f;
                    tempPA.setBeginToPanic (targetRootJoint.transform.position);

                }
            }

        }

        StartCoroutine (waitBeforeContinuingMission ());
    }

    IEnumerator waitBeforeContinuingMission ()
    {
        yield return new WaitForSeconds (2f);

        PlayerRotation.current.cinematicCameraActive = false;
        PlayerRotation.current.cinematicCameraObject = null;

        // Calls the base directly, because the override would restart the get-up sequence for
        // objective 0.
        base.tryToCompleteObjective (0);
    }


    public override void clearBeforeDeletion ()
    {
        // Releases the frozen player and the cinematic camera, in case the mission is removed
        // partway through the sequence.
        PlayerMovement.current.setFrozenInAnim (false,true);

        PlayerRotation.current.cinematicCameraActive = false;
        PlayerRotation.current.cinematicCameraObject = null;

        showGuiStuff ();

        base.clearBeforeDeletion ();

    }




}
