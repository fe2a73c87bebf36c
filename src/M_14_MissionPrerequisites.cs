/*
 * Counts the completed-mission details whose id is 11, 12 or 13, and reports the prerequisites as
 * met when that count is exactly 3.
 */
using UnityEngine;

public class M_14_MissionPrerequisites : MissionPrerequisites {

    public override bool getPrerequisitesMet ()
    {

        int preRequisitesMet = 0;

        foreach (MissionDetails md in MissionManager.manager.listOfCompletedDetails) {
            if (md.missionId == 11 ||
                md.missionId == 12 ||
                md.missionId == 13) {
                preRequisitesMet++;
            }
        }

        // For example, completed ids 11 and 13 give a count of 2, so this returns false.
        if (preRequisitesMet == 3) {
            return true;
        }

        return false;

    }
}
