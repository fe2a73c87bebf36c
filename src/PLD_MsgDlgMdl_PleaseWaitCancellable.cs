/*
 * Please-wait dialog with an "ID_CANCEL" button, so a press closes it despite the inherited
 * minimum time.
 */
using System;


public class PLD_MsgDlgMdl_PleaseWaitCancellable : PLD_MsgDlgMdl_PleaseWait
{
	public PLD_MsgDlgMdl_PleaseWaitCancellable( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText )
		: base( fnCBOnDialogClosed, strLocsIDTitle, strLocsIDMessageText, "ID_CANCEL" )
	{
	}
}
