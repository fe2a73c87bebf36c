using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The save-slot screen of the main menu: each slot shows its completion, and picking one makes it
/// the current slot and starts single player.
/// </summary>
public class SaveGameCanvas : MonoBehaviour
{
    public static SaveGameCanvas shared;

    public MainMenu mainMenu;
    public Text[] slotCompletionTexts;

    /// <summary>
    /// Fills the slots from the save data each time the screen is shown.
    /// </summary>
    public void setShowing()
    {
        for (int i = 0; i < slotCompletionTexts.Length && i < GameSaveManager.Instance.GetSlotCount(); i++)
        {
            slotCompletionTexts[i].text = Mathf.FloorToInt(GameSaveManager.Instance.GetProgressForSlot(i).gameCompletionPercentage) + "%";
        }
    }

    /// <summary>
    /// A slot's button.
    /// </summary>
    public void slotPressed(int iSlot)
    {
        GameSaveManager.Instance.SetCurrentSaveSlot((uint)iSlot);
        mainMenu.startSinglePlayer();
    }

    void Awake()
    {
        shared = this;
    }

    void OnDestroy()
    {
        if (this == shared)
        {
            shared = null;
        }
    }
}
