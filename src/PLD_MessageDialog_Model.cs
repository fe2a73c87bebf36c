using System;


// A message dialog model contains everything needed to know about the general appearance and functionality of a message
// box that might be displayed as part of the dialog manager stack.
//
public class PLD_MessageDialog_Model
{
	//---------------------------------------------------------------------
	//
	//	PUBLIC DEFINITIONS
	// 

	public delegate void delOnDialogClosedCallback( PLD_MessageDialog_Model cDialogModel, PLUI_MessageDialog_View.EButtonPressResult eButtonPressed );
	

	public enum EType
	{
		ZeroButtons,
		OneButton,
		TwoButtons
	}


	public enum EDefaultButton
	{
		One,
		Two
	}


	// Possible results from a call to Update() if we need to know what they are.
	//
	public enum EUpdateStatus
	{
		// Don't close this dialog.
		KeepDisplaying,				// when VOnUpdate() returns with this

		// Any result from update, other than Update_KeepDisplaying will result
		// in us being closed.
		StopDisplaying,				// when VOnUpdate() returns with this
	}


	//---------------------------------------------------------------------
	//
	//	CONSTRUCTION ETC
	// 

	public PLD_MessageDialog_Model(delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText, int iPriority = 0)
	{
		PL_LocalisationManager cLocsMan = PLManager.Get().LocalisationManager;

		// Both button texts end up null, which is what the help bar flags and Type use to mean "no
		// buttons".
		Type = EType.ZeroButtons;
		Priority = iPriority;
		CallbackOnDialogClosed = fnCBOnDialogClosed;

		m_strTitle = cLocsMan.GetLocalisedStringForStringID(strLocsIDTitle);
		// This virtual call runs before a derived constructor's body, so an override may rely only
		// on field initialisers, not on fields that constructor sets.
		m_strMessageText = VGetLocalisedMessageText(strLocsIDMessageText);

		m_strText_ButtonOne = m_strText_ButtonTwo = null;
	}


	public PLD_MessageDialog_Model(delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText, String strLocsButtonText, int iPriority = 0)
	{
		PL_LocalisationManager cLocsMan = PLManager.Get().LocalisationManager;

		Type = EType.OneButton;
		Priority = iPriority;
		CallbackOnDialogClosed = fnCBOnDialogClosed;

		m_strTitle = cLocsMan.GetLocalisedStringForStringID(strLocsIDTitle);
		m_strMessageText = VGetLocalisedMessageText(strLocsIDMessageText);

		m_strText_ButtonOne = cLocsMan.GetLocalisedStringForStringID(strLocsButtonText);
		m_strText_ButtonTwo = null;
	}


	public PLD_MessageDialog_Model( delOnDialogClosedCallback fnCBOnDialogClosed, String strLocsIDTitle, String strLocsIDMessageText,
									String strLocsButtonOneText, String strLocsButtonTwoText, EDefaultButton eDefaultButton, int iPriority = 0 )
	{
		PL_LocalisationManager cLocsMan = PLManager.Get().LocalisationManager;

		Type = EType.TwoButtons;
		Priority = iPriority;
		CallbackOnDialogClosed = fnCBOnDialogClosed;

		m_strTitle = cLocsMan.GetLocalisedStringForStringID(strLocsIDTitle);
		m_strMessageText = VGetLocalisedMessageText(strLocsIDMessageText);

		m_strText_ButtonOne = cLocsMan.GetLocalisedStringForStringID(strLocsButtonOneText);
		m_strText_ButtonTwo = cLocsMan.GetLocalisedStringForStringID(strLocsButtonTwoText);

		// Only the two-button form sets this; the other forms keep the initial One.
		m_eDefaultButton = eDefaultButton;
	}


	//---------------------------------------------------------------------
	//
	//	PUBLIC FUNCTIONS
	// 

	public String							GetTitle				()									{ return m_strTitle; }
	public String							GetMessage				()									{ return m_strMessageText; }
	public String							GetText_ButtonOne		()									{ return m_strText_ButtonOne; }
	public String							GetText_ButtonTwo		()									{ return m_strText_ButtonTwo; }
	public EDefaultButton					GetDefaultButton		()									{ return m_eDefaultButton; }


	public virtual void VWasAddedToStack( PL_DialogManager cDialogMan )
	{
	}


	public void OnShownByView( PLUI_MessageDialog_View cView )
	{
		//update the immediate button help bar
		PLUI_ButtonHelpBar.EDisplayFlags eDisplayFlags = VGetUIButtonHelpBarDisplayFlags();
		PLManager.Get().UIButtonHelpBar.Show( this, eDisplayFlags );


		VOnShownByView( cView );
	}


	public void OnHiddenByView( PLUI_MessageDialog_View cView )
	{			
		VOnHiddenByView( cView );

		// VOnHiddenByView runs first, so an override still sees the help bar as this dialog left
		// it.
		if( PLManager.Get().UIButtonHelpBar.RequestersButtonsAreCurrentlyVisible( this ) )
		{
			//this dialog was the last to request buttons - just redo them (this one will no longer be in the stack)
			PLManager.Get().UIButtonHelpBar.Hide( this );
		}
		else
		{
			//a dialog above us requests buttons - kill them all
			PLManager.Get().UIButtonHelpBar.HideAllInStackShownBy( this );
		}
	}


	/// <summary>
	/// Per-frame step: the view reports a button press first, then the override may change it
	/// through ref. The dialog closes if the override returns StopDisplaying or the final result is
	/// any press, so a press closes it even when the override says KeepDisplaying, unless the
	/// override resets it to None.
	/// </summary>
	public EUpdateStatus Update( PLUI_MessageDialog_View cView )
	{
		//button One is always affirmitive prompt, two is back/abort etc.
		PLUI_MessageDialog_View.EButtonPressResult eButtonResult = cView.CheckDialogUIForButtonPress( this );


		EUpdateStatus eStatus = VOnUpdate( cView, ref eButtonResult );

		//check for and then respond to any button presses
		if( 	(eStatus == EUpdateStatus.StopDisplaying)
			||	(eButtonResult != PLUI_MessageDialog_View.EButtonPressResult.None) )
		{
			//pass the button that was pressed (if any) onto any owner who may have passed us a callback
			if( CallbackOnDialogClosed != null )
			{
				// Runs once, on the update that closes the dialog. When the override alone stopped
				// it, the button passed here is None.
				CallbackOnDialogClosed( this, eButtonResult );
			}

			return EUpdateStatus.StopDisplaying;
		}


		return EUpdateStatus.KeepDisplaying;
	}


	//---------------------------------------------------------------------
	//
	//	PRIVATE FUNCTIONS
	// 

	protected virtual void VOnShownByView( PLUI_MessageDialog_View cView )
	{
	}


	protected virtual void VOnHiddenByView( PLUI_MessageDialog_View cView )
	{
	}


	protected virtual EUpdateStatus VOnUpdate( PLUI_MessageDialog_View cView, ref PLUI_MessageDialog_View.EButtonPressResult eButton )
	{
		return EUpdateStatus.KeepDisplaying;
	}


	protected virtual String VGetLocalisedMessageText( String strMessageLocsID )
	{
		String strLocalisedMessage = PLManager.Get().LocalisationManager.GetLocalisedStringForStringID( strMessageLocsID );
		return strLocalisedMessage;
	}


	/// <summary>
	/// UserName is always set; Confirm only when button one has text and Navigation only when
	/// button two has text. A zero-button dialog therefore shows just UserName.
	/// </summary>
	protected virtual PLUI_ButtonHelpBar.EDisplayFlags VGetUIButtonHelpBarDisplayFlags()
	{
		PLUI_ButtonHelpBar.EDisplayFlags eFlags = PLUI_ButtonHelpBar.EDisplayFlags.UserName;

		if( m_strText_ButtonOne != null )
		{
			eFlags |= PLUI_ButtonHelpBar.EDisplayFlags.Confirm;
		}

		if( m_strText_ButtonTwo != null )
		{
			eFlags |= PLUI_ButtonHelpBar.EDisplayFlags.Navigation;
		}

		return eFlags;
	}


	/// <summary>
	/// Goes back through the virtual localiser, so a subclass's decoration (dots, button icon) is
	/// applied again before the view redraws.
	/// </summary>
	protected void UpdateMessageString( PLUI_MessageDialog_View cView, String strMessageLocsID )
	{
		m_strMessageText = VGetLocalisedMessageText( strMessageLocsID );

		cView.UpdateMessageString( this );
	}


	//---------------------------------------------------------------------
	//
	//	PUBLIC PROPERTIES
	//

	public EType						Type							{ get; private set; }
	public int							Priority						{ get; private set; }
	public delOnDialogClosedCallback	CallbackOnDialogClosed			{ get; private set; }


	//---------------------------------------------------------------------
	//
	//	PRIVATE VARIABLES
	// 

	String						m_strTitle							= "NOT_SET";
	String						m_strMessageText					= "NOT_SET";

	/// <summary>
	/// Every constructor overwrites these; null, not "NOT_SET", marks an absent button.
	/// </summary>
	String						m_strText_ButtonOne					= "NOT_SET";
	String						m_strText_ButtonTwo					= "NOT_SET";
	EDefaultButton				m_eDefaultButton					= EDefaultButton.One;
}
