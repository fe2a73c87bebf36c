using UnityEngine;

/// <summary>
/// The player's money (yen) and reputation, read from the current save slot's purse at start and
/// written back to it when a change asks to be saved.
/// </summary>
public class PlayerPurse : MonoBehaviour
{
    public static PlayerPurse current;

    public int playerMoney;
    public int playerReputation;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        if (GameSaveManager.Instance != null)
        {
            PurseContents purse = GameSaveManager.Instance.GetPurseContent();
            playerMoney = purse.cash;
            playerReputation = purse.reputation;
        }
    }

    public void addFunds(int amount, bool shouldSave)
    {
        playerMoney += amount;
        if (shouldSave)
        {
            savePurse();
        }
    }

    public void addReputation(int amount, bool shouldSave)
    {
        playerReputation += amount;
        if (shouldSave)
        {
            savePurse();
        }
    }

    void savePurse()
    {
        if (GameSaveManager.Instance != null)
        {
            PurseContents purse = GameSaveManager.Instance.GetPurseContent();
            purse.cash = playerMoney;
            purse.reputation = playerReputation;
            GameSaveManager.Instance.SetPurseContents(purse);
        }
    }
}
