/*
 * Lets the player step through the maps that suit the chosen game type, showing each map's image
 * and name and storing the choice in the shared settings. Awake builds the visible list from the
 * inspector-assigned settings, and Start rebuilds it from the shared settings when they exist.
 * nextPressed only fires an animator trigger; switchImages moves the index with wrap-around and
 * selects that map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMapMenu : MonoBehaviour {
    public static MultiplayerMapMenu shared;

    public MultiplayerGameSettings hardReferenceToSettings;
    public List<MultiplayerMap> visibleMaps = new List<MultiplayerMap>();
    public MultiplayerMap selectedMap;

    [HideInInspector]
    public int currentIndex;
    [HideInInspector]
    public Image mapImage;
    [HideInInspector]
    public string mapSceneName;
    [HideInInspector]
    public Text mapNameText;

    // Awake
    private void Awake() {
        shared = this;

        mapNameText = transform.parent.FindChild("TextButton").GetComponent<Text>();

        mapImage = transform.FindChild("MapImage").GetComponent<Image>();
        if (hardReferenceToSettings != null) {
            // Maps that checkIfAvailableForGameType rejects for the current type are left out.
            visibleMaps = new List<MultiplayerMap>();

            MultiplayerGameType gameType = hardReferenceToSettings.gameType;
            for (int i = 0; i < hardReferenceToSettings.maps.Length; i++) {
                MultiplayerMap map = hardReferenceToSettings.maps[i];
                bool isAvailableForType = map.checkIfAvailableForGameType(gameType);
                if (isAvailableForType) {
                    visibleMaps.Add(map);
                }
            }
        }
    }

    // Start
    private void Start() {
        fillVisibleMaps();
    }

    // Public Functions
    public void resetOptions() {
        currentIndex = 0;

        fillVisibleMaps();

        // Selects the first available map, so visibleMaps must not be empty here.
        setSelectedMap(visibleMaps[currentIndex]);
    }

    public void fillVisibleMaps() {
        if (MultiplayerGameSettings.shared != null) {
            visibleMaps = new List<MultiplayerMap>();

            MultiplayerGameType gameType = MultiplayerGameSettings.shared.gameType;
            for (int i = 0; i < MultiplayerGameSettings.shared.maps.Length; i++) {
                MultiplayerMap map = MultiplayerGameSettings.shared.maps[i];
                bool isAvailableForType = map.checkIfAvailableForGameType(gameType);
                if (isAvailableForType) {
                    visibleMaps.Add(map);
                }
            }
        }
    }

    public void setSelectedMap(MultiplayerMap map) {
        selectedMap = map;
        mapImage.sprite = map.mapSprite;
        mapSceneName = map.sceneName;
        mapNameText.text = map.getLocalisedDisplayName();

        if (MultiplayerGameSettings.shared != null) {
            // Of the methods shown, only this one writes the choice back to the shared settings.
            MultiplayerGameSettings.shared.currentMap = map;
        }
    }

    public void nextPressed() {
        GetComponent<Animator>().SetTrigger("mapImageChangeTrigger");
    }

    public void switchImages() {
        currentIndex++;
        // For example, with three maps index 2 becomes 3 and wraps to 0.
        if (currentIndex == visibleMaps.Count) {
            currentIndex = 0;
        }

        if (currentIndex < 0) {
            currentIndex = visibleMaps.Count - 1;
        }

        setSelectedMap(visibleMaps[currentIndex]);
    }

    public void setMapVisible(MultiplayerMap map) {
        // Updates the display and the index without writing to the shared settings. A map outside
        // the visible list changes nothing.
        bool containsMap = visibleMaps.IndexOf(map) > -1;
        if (containsMap) {
            currentIndex = visibleMaps.IndexOf(map);

            selectedMap = map;
            mapImage.sprite = map.mapSprite;
            mapSceneName = map.sceneName;
            mapNameText.text = map.getLocalisedDisplayName();
        }
    }

    public MultiplayerMap getMapForMapDesignation(MapCode mapDesignation) {
        // Delegates to the shared settings, not to hardReferenceToSettings.
        return MultiplayerGameSettings.shared.getMapForMapDesignation(mapDesignation);
    }
}
