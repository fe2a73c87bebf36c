/*
 * Shows the deathmatch or royale panel according to the current game data's game type.
 */
using UnityEngine;

public class MultiplayerEntryScreen_PC : MonoBehaviour
{
    public static MultiplayerEntryScreen_PC shared;
    public CanvasGroup deathMatchGroup;
    public CanvasGroup royaleGroup;

    private void Awake()
    {
        shared = this;
    }
    /// <summary>
    /// Only alpha changes, and any other game type hides both panels; call again after the game
    /// type changes.
    /// </summary>
    public void initUI()
    {
        switch(MultiplayerGameSettings.currentGameData.cMapDetails.gameType)
        {
            case MultiplayerGameType.deathMatch:
                deathMatchGroup.alpha = 1;
                royaleGroup.alpha = 0;
                break;
            case MultiplayerGameType.royale:
                deathMatchGroup.alpha = 0;
                royaleGroup.alpha = 1; 
                break;
            default: 
                deathMatchGroup.alpha = 0;
                royaleGroup.alpha = 0; 
                break;

        }
    }
}
