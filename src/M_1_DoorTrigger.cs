/*
 * Shows a use tip while the player is inside this trigger. Pressing interact there calls the
 * mission's playerExitsRoom once; pressed latches after the first call, and frames are skipped
 * while the game is paused.
 */
using UnityEngine;

public class M_1_DoorTrigger : MonoBehaviour {

    [HideInInspector]
    public bool playerInZone;
    [HideInInspector]
    public bool pressed;

    public GameObject useTip;

    public M_1_MissionActions mission;

    void Update () {

        if (GamePauseController.paused)
        {
            return;
        }

        if (playerInZone && GameControls.controls.interactKeyPressed() && !pressed)
        {
            pressed = true;
            mission.playerExitsRoom();
        }

    }

    void OnTriggerEnter(Collider other)
    {
        // The player is recognised by the "Player" tag; other colliders do nothing.
        if (other.gameObject.tag == "Player")
        {
            useTip.SetActive(true);
            playerInZone = true;

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            useTip.SetActive(false);
            playerInZone = false;
        }
    }
}
