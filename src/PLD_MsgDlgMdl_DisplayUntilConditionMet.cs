using System;


public class PLD_MsgDlgMdl_DisplayUntilConditionMet : PLD_MessageDialog_Model
{
	public PLD_MsgDlgMdl_DisplayUntilConditionMet( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText )
	{
	}


	/// <summary>
	/// Reset on every add, so a model reused after closing displays again. A
	/// ConditionMetStopDisplaying call made before the add is lost.
	/// </summary>
	public override void VWasAddedToStack( PL_DialogManager cDialogMan )
	{
		// Call ConditionMetStopDisplaying() to tell Update() it's time to stop.
		m_eUpdateStatusToReturn = EUpdateStatus.KeepDisplaying;
	}


	// Once this has been called, this dialog will stop displaying.
	public void ConditionMetStopDisplaying()
	{
		m_eUpdateStatusToReturn = EUpdateStatus.StopDisplaying;
	}


	protected override EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		// With zero buttons, this status is normally the only thing that closes the dialog.
		return m_eUpdateStatusToReturn;
	}


	EUpdateStatus m_eUpdateStatusToReturn;
}
