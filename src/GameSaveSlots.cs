/*
 * Declares plain serialisable data classes that a GameSaveSlot holds, so JsonUtility can write
 * their public fields. Field initialisers set the values a new default slot gets.
 */
using System;

// Serializable classes are simple data classes. They are embedded into the GameSaveSlot
// class, which represents one playthrough.
///////////////////////////////////////////////////////////////
// Serializable classes for Default Save data
[Serializable]
public class ControlsPreferences // public so can be serialised
{
    /// <summary>
    /// Control aids in this first group default to on, and the settings-menu toggles below default
    /// to off.
    /// </summary>
    public bool aimToggleModeOn = true;
    public bool runToggleModeOn = true;
    public bool aimHeightArrowsOn = true;
    public bool locatorToggleOff = true;
    public bool fastAimGrenadeOn = true;
    public bool fastAimFixedArcOn = true;

    public bool aimAndGrenadeSwapped = true;

    // stuff coming from the settings menu toggles
    public bool faatToggleOn = false;
    public bool faataToggleOn = false;
    public bool planarVisualisationOn = false;
    public bool gamepadLockOn = false;
    public bool mouseWheelRotateOn = false;
    public bool crouchRunSwapOn = false;
    public bool aimDownLinesOn = false;
    public bool aimWorldLockOn = false;
    public bool laserToggleOff = false;

    public float zoomLevel = 7f;
    public float faataDistance = 15f;
    public float cameraDistanceRatioXZ = 0.5f;
    public float cameraDistanceRatioY = 0.5f;
    public float cameraDistanceMax = 100f;
    public float worldLockModeSensitivity = 1f;
    public float aimSensitivityGamePad = 100f;
}

[Serializable]
public class Purchase
{
    /// <summary>
    /// Copies yenCost when the purchase is made, so cost keeps the price paid even if the item's
    /// yenCost changes later.
    /// </summary>
    public Purchase(ShopItem itm)
    {
        item = itm;
        cost = item.yenCost;
    }

    public ShopItem item;

    public int cost;

}


[Serializable]
public class PurseContents
{
    public int cash;

    public int reputation;

    /// <summary>
    /// Starts as an empty array rather than null, so a new purse can be read through Length without
    /// a null check.
    /// </summary>
    public Purchase[] purchases = new Purchase[0];
};

[Serializable]
public class StoryEventStatus
{
    public bool cathedralHasBeenOpened;
    public bool pizzaDoorHasBeenOpened;
    public bool homeBargeHasBeenUnlocked;
    public bool nuBabaMissionsOpened;
    public bool bikeHasBeenRevealed;
    public bool galaHasBeenOpened;

    /// <summary>
    /// Empty by default for the same reason as purchases.
    /// </summary>
    public int[] shownConversationIndexes = new int[0];
}
