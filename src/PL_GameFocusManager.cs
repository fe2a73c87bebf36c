/// <summary>
/// Tells the game whether the platform layer holds the input focus: it does while the dialog
/// manager has a message dialog on screen, and then the game's own input reads nothing.
/// </summary>
public class PL_GameFocusManager
{
    public bool PlatformLayerHasFocus()
    {
        PL_DialogManager cDialogManager = PLManager.Get().DialogManager;
        return null != cDialogManager && cDialogManager.IsDisplayingADialog();
    }
}
