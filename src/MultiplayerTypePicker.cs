/*
 * Toggle handlers that set the game type on both the current game data and the shared settings, so
 * the two stay matched. isSetOn is not read, so any change of either toggle sets its type.
 */
using UnityEngine;

public class MultiplayerTypePicker : MonoBehaviour {
    // Public Functions
    public void deathMatchSelected(bool isSetOn) {
        MultiplayerGameSettings.currentGameData.cMapDetails.gameType = MultiplayerGameType.deathMatch;
        MultiplayerGameSettings.shared.gameType = MultiplayerGameType.deathMatch;
    }

    public void royaleSelected(bool isSetOn) {
        MultiplayerGameSettings.currentGameData.cMapDetails.gameType = MultiplayerGameType.royale;
        MultiplayerGameSettings.shared.gameType = MultiplayerGameType.royale;
    }
}
