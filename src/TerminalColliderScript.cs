using UnityEngine;

/// <summary>
/// A mission terminal in the world. While it is active and the player stands in its trigger,
/// interact opens the terminal screen for its id (with the login animation the first time) and
/// hands the screen this terminal's audio.
/// </summary>
public class TerminalColliderScript : MonoBehaviour
{
    public float terminalId;
    public bool terminalActive;

    [HideInInspector]
    public bool playerInZone;

    private bool hasLoggedIn;

    public Vector3 worldPosition
    {
        get { return transform.position; }
    }

    void Update()
    {
        if (playerInZone && terminalActive && !TerminalCanvas.isShowing && GameControls.controls.interactKeyPressed()
            && (MissionManager.manager == null || !MissionManager.manager.terminalsDisabled))
        {
            TerminalCanvas.shared.audioCont = GetComponent<TerminalAudioController>();
            TerminalCanvas.shared.showTerminal(terminalId, !hasLoggedIn);
            hasLoggedIn = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerInZone = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            exitTrigger();
        }
    }

    /// <summary>
    /// Counts the player as gone, e.g. when a mission accepted at the terminal moves them away.
    /// </summary>
    public void exitTrigger()
    {
        playerInZone = false;
    }
}
