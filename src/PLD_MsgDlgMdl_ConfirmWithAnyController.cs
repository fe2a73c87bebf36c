/*
 * One-button dialog that closes as soon as the input manager reports a just-pressed Confirm with a
 * valid controller ID, checked on each update in VOnUpdate. Both constructors hand the IDs
 * straight to the base one-button constructor, and the first one leaves the priority at zero.
 */
using System;


public class PLD_MsgDlgMdl_ConfirmWithAnyController : PLD_MessageDialog_Model
{
	public PLD_MsgDlgMdl_ConfirmWithAnyController( delOnDialogClosedCallback fnCBOnDialogClosed, String strTitle, String strMessageText, String strButtonText )
		: base( fnCBOnDialogClosed, strTitle, strMessageText, strButtonText )
	{
	}


	public PLD_MsgDlgMdl_ConfirmWithAnyController( delOnDialogClosedCallback fnCBOnDialogClosed, String strTitle, String strMessageText, String strButtonText, int iPriority )
		: base( fnCBOnDialogClosed, strTitle, strMessageText, strButtonText, iPriority )
	{
	}


	protected override EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		// The cast throws InvalidCastException if the input manager does not implement
		// IPLI_UIInputsMessageDialog.
		IPLI_UIInputsMessageDialog cIM = (IPLI_UIInputsMessageDialog)PLManager.Get().InputManager;
		// eButton is left untouched, so the callback gets whatever the view reported, which may be
		// None.
		if( cIM.GetControllerID_IfButtonHasJustBeenPressed_Confirm().IsValid() )
		{
			// Stop displaying.
			return EUpdateStatus.StopDisplaying;
		}

		// Without a Confirm, the base Update can still close the dialog when the view reports a
		// button press.
		return EUpdateStatus.KeepDisplaying;
	}
}
