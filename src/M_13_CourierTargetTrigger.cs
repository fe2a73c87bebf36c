/*
 * Fails the mission with a localized message when the configured courier armature enters this
 * trigger collider; every other collider is ignored.
 */
using UnityEngine;

public class M_13_CourierTargetTrigger : MonoBehaviour {

    public GameObject armatureToCompare;

    void OnTriggerEnter (Collider other)
    {
        if (other.gameObject == armatureToCompare) {
            MissionUpdate.shared.failMission (LocalizableStrings.shared.getStringForStringCode ("VELVELOR_MISSIONFAILED_RUNNER_0"));
        }
    }



}
