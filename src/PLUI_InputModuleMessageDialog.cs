/*
 * Replaces each controller query of the base input module with the message-dialog input interface.
 * The base Process flow of move, then confirm or cancel, is unchanged, but it reads
 * dialog-specific input.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class PLUI_InputModuleMessageDialog : PLUI_InputModule
{
  protected PLUI_InputModuleMessageDialog()
  {
  }

  protected override bool ControllerInputIsActive()
  {
    // The cast requires the active input manager to implement IPLI_UIInputsMessageDialog, or an
    // InvalidCastException is thrown. The same holds for every override below.
    return ((IPLI_UIInputsMessageDialog)PLManager.Get().InputManager).ControllerInputIsActive();  
  }

  protected override bool ControllerMovementInputHasJustMovedFromRest()
  {
    return ((IPLI_UIInputsMessageDialog)PLManager.Get().InputManager).ControllerMovementInputHasJustMovedFromRest();  
  }

  protected override Vector2 GetControllerMovementVector()
  {
    return ((IPLI_UIInputsMessageDialog)PLManager.Get().InputManager).GetControllerMovementVector();
  }

  protected override bool ControllerConfirmButtonPressed()
  {
    return ((IPLI_UIInputsMessageDialog)PLManager.Get().InputManager).ControllerConfirmButtonPressed();
  }

  protected override bool ControllerCancelButtonPressed()
  {
    return ((IPLI_UIInputsMessageDialog)PLManager.Get().InputManager).ControllerCancelButtonPressed();
  }
}
