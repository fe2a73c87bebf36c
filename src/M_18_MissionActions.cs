/*
 * Being spotted in the restricted area skips objective 0. Completing objective 0 adds both targets
 * to that area as guards 3 s later. completeMission plays the debriefing wire chat only if this
 * mission's id is not yet in the completed list.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class M_18_MissionActions : MissionActions {

    public RestrictedArea restrictedArea;
    public GameObject targetOne;
    public GameObject targetTwo;

    public Conversation debriefing;

    public override void startMission ()
    {
        if (restrictedArea != null) {
            // The spotted action is installed before base.startMission runs.
            restrictedArea.playerSpottedAction = delegate {
                tryToSkipObjective (0);
              
            };
        }

        base.startMission ();
    }

    public override bool tryToCompleteObjective (int objId)
    {
        if (base.tryToCompleteObjective (objId)) {

            if (objId == 0) {

                StartCoroutine (waitBeforeAddingTargetsToArea ());

            }
            return true;


        } else {
            return false;
        }
    }

    IEnumerator waitBeforeAddingTargetsToArea ()
    {
        yield return new WaitForSeconds (3f);
        // add targets to restricted area
        restrictedArea.addGuardToArea (targetOne);
        restrictedArea.addGuardToArea (targetTwo);
    }

    public override void completeMission ()
    {
        // An IndexOf result of -1 means the id is not in the completed list yet. This check has to
        // run before base.completeMission.
        if(MissionManager.manager.listOfCompletedIds.IndexOf(mission.missionId) == -1) {
            WireChatCanvas.shared.convo = debriefing;
            WireChatCanvas.shared.initChat ();
        }

        base.completeMission ();
    }
    
}
