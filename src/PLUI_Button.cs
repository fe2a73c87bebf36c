using UnityEngine.UI;

/// <summary>
/// A button of the platform layer's UI that can be dropped back to its normal look when its dialog
/// hides, whatever highlight or selection it showed.
/// </summary>
public class PLUI_Button : Button
{
    public void ForceDeselected()
    {
        DoStateTransition(SelectionState.Normal, true);
    }
}
