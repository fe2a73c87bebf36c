using System;
using UnityEngine;


/// <summary>
/// Stays up for at least k_fDisplayTimeMinimum seconds of unscaled time and until
/// RequestCloseDialog is called. Every 0.25 s the message is rebuilt with 0 to 3 trailing dots.
/// </summary>
public class PLD_MsgDlgMdl_PleaseWait : PLD_MessageDialog_Model
{
	public enum CloseRequestResult
	{
		MinimumTimeHasNotPassedWillCloseLater,
		Closed
	}


	const float k_fDisplayTimePerDot = 0.25f;
	const float k_fDisplayTimeMinimum = 1.0f;
	
	static readonly String[] k_astrDots = { String.Empty, ".", "..", "..." };


	public PLD_MsgDlgMdl_PleaseWait( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText )
	{
		// The ID is kept because the message is localised again on every dot tick.
		m_strStoredMessageLocsID = strLocsIDMessageText;
	}


	protected PLD_MsgDlgMdl_PleaseWait( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText, String strLOCsIDButtonText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText, strLOCsIDButtonText )
	{
		m_strStoredMessageLocsID = strLocsIDMessageText;
	}


	/// <summary>
	/// Only clears the keep flag; the dialog actually leaves on the first Update after the minimum
	/// time. For example, added at t=10 and requested at t=10.4: this returns
	/// MinimumTimeHasNotPassedWillCloseLater and the dialog closes after t=11.0.
	/// </summary>
	public CloseRequestResult  RequestCloseDialog()
	{
		m_bPleaseKeepDisplaying = false;

		// Unscaled time, so the timers keep running while Time.timeScale is 0.
		if(	Time.unscaledTime < m_fMinimumDisplayTimeEnd )
		{
			// Can't attempt to exit yet
			return CloseRequestResult.MinimumTimeHasNotPassedWillCloseLater;
		}

		// Can exist immediately
		return CloseRequestResult.Closed;
	}


	public void SetMessageFromLOCsID( String strNewLOCsID )
	{
		m_strStoredMessageLocsID = strNewLOCsID;

		// Force update of message on next update by forcing dot MessageUpdateTime to the past.
		m_fNextDotUpdateTime = Time.unscaledTime - 1.0f;
	}


	public bool IsWaitingToClose()
	{
		return  !m_bPleaseKeepDisplaying  &&  Time.unscaledTime < m_fMinimumDisplayTimeEnd;
	}


	//---------------------------------------------------------------------
	//
	//	PRIVATE
	// 

	public override void VWasAddedToStack( PL_DialogManager cDialogMan )
	{
		// reset this when something enters the dialog stack, we start in a can't close state
		m_bPleaseKeepDisplaying = true;


		// reset this each time a dialog is added
		m_iLastDotIndex = 0;

		// Reset on each add, so a reused instance restarts both timers and the dot cycle.
		m_fNextDotUpdateTime = Time.unscaledTime + k_fDisplayTimePerDot;
		m_fMinimumDisplayTimeEnd = Time.unscaledTime + k_fDisplayTimeMinimum;
	}


	protected override void VOnShownByView( PLUI_MessageDialog_View cView )
	{
		// Sets the text at once instead of waiting a dot period; this uses dot index 0, so no
		// dots, and advances the index.
		UpdateMessageString( cView, m_strStoredMessageLocsID );
	}


	protected override EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		if( Time.unscaledTime > m_fNextDotUpdateTime )
		{
			UpdateMessageString( cView, m_strStoredMessageLocsID );

			m_fNextDotUpdateTime = Time.unscaledTime + k_fDisplayTimePerDot;
		}


		// always keep displaying until after the minimum time has finished and a userrequestedclose occurrs
		bool bChillForALittleLonger = Time.unscaledTime < m_fMinimumDisplayTimeEnd;
		if(  m_bPleaseKeepDisplaying
		 ||  bChillForALittleLonger )
		{
			return EUpdateStatus.KeepDisplaying;
		}


		// dismiss
		return EUpdateStatus.StopDisplaying;	
	}


	protected override String VGetLocalisedMessageText( String strMessageLocsID )
	{
		// Each time testing whether to update text, extend the message to have an increasing number of rolling
		// ellipsis at the end, handled by the constants above.

		String strLocalisedMessage = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID( strMessageLocsID );

		// Each call uses the current index and then advances it: 0,1,2,3,0 gives "", ".", "..",
		// "...", "".
		String strAppendingMessage = String.Format( "{0}\n{1}", strLocalisedMessage, k_astrDots[ m_iLastDotIndex ] );


		// increment dot array index, so as to roll
		if( ++m_iLastDotIndex >= k_astrDots.Length )
		{
			m_iLastDotIndex -= k_astrDots.Length;
		}

		return strAppendingMessage;
	}


	int m_iLastDotIndex;
	float m_fNextDotUpdateTime;
	float m_fMinimumDisplayTimeEnd;


	String m_strStoredMessageLocsID = String.Empty;

	/// <summary>
	/// Starts true, so nothing closes the dialog before it is added to the stack.
	/// </summary>
	bool m_bPleaseKeepDisplaying = true;
}
