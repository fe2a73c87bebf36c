using System;


public class PLD_MsgDlgMdl_NoControllers : PLD_MessageDialog_Model
{
	public PLD_MsgDlgMdl_NoControllers( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText, 10 )
	{
	}


	protected override EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		PL_IdentityManager cIM = PLManager.Get().IdentityManager;
		// With an active user, a controller that can engage as the active pad is required. Without
		// one, any connected controller closes it. The connected count includes the mouse-and-keys
		// entry whenever the platform adds it.
		if(  PLManager.Get().ActiveUser.IsValid() )
		{
			// Active User present, do a more rigorous check for available controllers
			// This should show as long as there are NO available controllers on which to engage.
			if(  cIM.AtLeastOneControllerCanEngageAsActivePad() )
			{
				// At least one free controller, can stop displaying immediately.
				return EUpdateStatus.StopDisplaying;
			}
		}
		else if(  cIM.ControllerManager.GetConnectedControllerCount() > 0 )
		{
			// No active user, only need to check if we have free and connected controllers.
			return EUpdateStatus.StopDisplaying;
		}

		return EUpdateStatus.KeepDisplaying;
	}
}
