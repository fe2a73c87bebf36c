/*
 * Adapts the game preview for PC: it counts as shown whenever its parent canvas group is visible,
 * always acts as host, and redraws itself when the shared current game data changes. The static
 * event subscription made in Awake is removed in OnDestroy, so the destroyed preview is no longer
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerGamePreview_PC : MultiplayerGamePreview
{
    private CanvasGroup parentCanvasGroup;

    protected override void Awake()
    {
        base.Awake();
        parentCanvasGroup = transform.parent.GetComponent<CanvasGroup>();
        MultiplayerGameSettings.Event_OnChanged_currentGameData += gameDataUpdatedCallback;
    }

    protected virtual void Update()
    {

    }

    protected override void OnDestroy()
    {
        MultiplayerGameSettings.Event_OnChanged_currentGameData -= gameDataUpdatedCallback;
    }


    protected override bool ThisMachineIsHosting()
    {
        return true;
    }

    protected override bool MultiplayerMenuIsInAValidStateToShowUI()
    {
        return true;
    }

    protected override bool UIIsDisplayed()
    {
        return parentCanvasGroup.alpha > 0;
    } 

    public override void SetUIDisplayed(bool bDisplay)
    {

    }

    private void gameDataUpdatedCallback(MultiplayerGameData newGameData)
    {
        setupUiFromMultiplayerGameData(newGameData);
    }
}
