/*
 * Dialog at priority 8 that waits until any controller presses Confirm and records which
 * controller did. Its message is a format string filled in with the engage-button icon. That text
 * is rebuilt when the view shows the dialog and whenever the dialog manager reports that
 * controllers were added or removed.
 */
using PlatformLayer;
using System;


public class PLD_MsgDlgMdl_ReaquireController : PLD_MessageDialog_Model
{
	public PLD_MsgDlgMdl_ReaquireController( PLD_MessageDialog_Model.delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText, 8 )
	{
		// The base constructor has already called the VGetLocalisedMessageText override before
		// this line runs, so that override must not rely on fields set here.
		m_strStoredMessageLocsID = strLocsIDMessageText;
	}


	/// <summary>
	/// Returns Invalid until a Confirm is seen, then the controller that pressed it.
	/// </summary>
	public SPL_ControllerID GetConfirmedController()
	{
		return m_sConfirmedControllerID;
	}


	protected override void VOnShownByView( PLUI_MessageDialog_View cView )
	{
		UpdateMessageString( cView, m_strStoredMessageLocsID );
	}


	protected override EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		if( PLManager.Get().DialogManager.ControllersHaveBeenAddedOrRemovedSinceLastFrame() )
		{
			UpdateMessageString( cView, m_strStoredMessageLocsID );
		}

		IPLI_UIInputsMessageDialog cIM = (IPLI_UIInputsMessageDialog)PLManager.Get().InputManager;
		// Overwritten on every update, so after the closing update it keeps the controller that
		// confirmed.
		m_sConfirmedControllerID = cIM.GetControllerID_IfButtonHasJustBeenPressed_Confirm();
		if( m_sConfirmedControllerID.IsValid() )
		{
			// Stop displaying.
			return EUpdateStatus.StopDisplaying;
		}

		return EUpdateStatus.KeepDisplaying;
	}


	protected override String VGetLocalisedMessageText( String strMessageLocsID )
	{
		String strLocalisedMessage = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID( strMessageLocsID );

		// The localised text is the format string, so a {0} in it becomes the icon string, e.g.
		// "Press {0}" gets the engage icon.
		String strAppendingMessage = String.Format( strLocalisedMessage, PLManager.Get().InputManager.GetEngageButtonIconStringForUIDisplay() );

		return strAppendingMessage;
	}


	String	m_strStoredMessageLocsID;

	SPL_ControllerID m_sConfirmedControllerID = SPL_ControllerID.Invalid;
}
