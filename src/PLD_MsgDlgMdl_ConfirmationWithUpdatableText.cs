/*
 * One-button dialog whose button text comes from the "ID_OK" ID and whose message can be replaced
 * while it is open. A new ID is only queued, then applied when the view shows the dialog or on the
 * next update. VOnUpdate never stops it, so only a button press reported by the view closes it.
 */
using System;


public class PLD_MsgDlgMdl_ConfirmationWithUpdatableText : PLD_MessageDialog_Model
{
	public PLD_MsgDlgMdl_ConfirmationWithUpdatableText( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText, "ID_OK" )
	{
	}


	public void UpdateMessageFromLOCsID( String strLOCsID )
	{
		// Only stored, because applying it needs a view. If this is called twice before an update,
		// only the last ID is used.
		m_strLOCsIDOfUpdatedMessage = strLOCsID;
	}


	protected override void VOnShownByView( PLUI_MessageDialog_View cView )
	{
		base.VOnShownByView( cView );

		// Applies a change requested before the dialog was shown.
		ProcessPendingMessageUpdate( cView );
	}


	protected override EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		ProcessPendingMessageUpdate( cView );

		return EUpdateStatus.KeepDisplaying;
	}


	private void ProcessPendingMessageUpdate( PLUI_MessageDialog_View cView )
	{
		if( m_strLOCsIDOfUpdatedMessage != null )
		{
			UpdateMessageString( cView, m_strLOCsIDOfUpdatedMessage );
			// Cleared so that the same ID is not re-localised on every update.
			m_strLOCsIDOfUpdatedMessage = null;
		}
	}


	String m_strLOCsIDOfUpdatedMessage;
}
