using UnityEngine;

/// <summary>
/// Knows every mission terminal in the scene and which are switched on. The active terminal ids
/// are kept in the save slot's TerminalsStatus and applied at start.
/// </summary>
public class TerminalController : MonoBehaviour
{
    public static TerminalController controller;

    void Awake()
    {
        controller = this;
    }

    void Start()
    {
        if (GameSaveManager.Instance != null)
        {
            foreach (float terminalId in GameSaveManager.Instance.GetTerminalsStatus().afActiveTerminalIds)
            {
                setTerminalWithIdActive(terminalId, true, false);
            }
        }
    }

    public TerminalColliderScript[] allTerminalScripts()
    {
        return FindObjectsOfType<TerminalColliderScript>();
    }

    /// <summary>
    /// Switches every terminal with that id on or off; with shouldSave the active ids are written
    /// to the save slot.
    /// </summary>
    public void setTerminalWithIdActive(float terminalId, bool active, bool shouldSave)
    {
        TerminalColliderScript[] terminals = allTerminalScripts();
        foreach (TerminalColliderScript terminal in terminals)
        {
            if (terminal.terminalId == terminalId)
            {
                terminal.terminalActive = active;
            }
        }
        if (shouldSave && GameSaveManager.Instance != null)
        {
            System.Collections.Generic.List<float> activeIds = new System.Collections.Generic.List<float>();
            foreach (TerminalColliderScript terminal in terminals)
            {
                if (terminal.terminalActive && !activeIds.Contains(terminal.terminalId))
                {
                    activeIds.Add(terminal.terminalId);
                }
            }
            TerminalsStatus status = GameSaveManager.Instance.GetTerminalsStatus();
            status.afActiveTerminalIds = activeIds.ToArray();
            GameSaveManager.Instance.SetTerminalsStatus(status);
        }
    }
}
