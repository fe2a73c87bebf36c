/*
 * Calls the mission's Sasha hail when the player's object enters this trigger.
 */
using UnityEngine;

public class M_35_SashaHailTrigger : MonoBehaviour {
    public M_35_MissionActions parentMission;

    void OnTriggerEnter (Collider other) {
        if (other.gameObject == PlayerMovement.current.gameObject) {
            parentMission.hailFromSasha();
        }
    }
}
