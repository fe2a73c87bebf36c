using PlatformLayer;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Shows one model at a time. A button press is latched until polled, and is reset on show and
/// hide.
/// </summary>
public class PLUI_MessageDialog_View : MonoBehaviour
{
  public enum EButtonPressResult
  {
    None,
    ButtonOne,
    ButtonTwo
  }

  // PUBLIC API
 
  public void ShowDialog( PLD_MessageDialog_Model sDialog )
  {
    m_DialogUI.enabled = true;
    m_cCurrentlyDisplayedDialog = sDialog;
    m_cCurrentlyDisplayedDialog.OnShownByView(this);

    InitialiseUIFromDescriptor( sDialog );

    // Cleared after setup so a press latched for the previous dialog can't answer this one.
    m_eButtonThatsBeenPressed = EButtonPressResult.None;
  }
  /// <summary>
  /// Only valid while a dialog is shown; the current dialog is hidden whatever the argument.
  /// </summary>
  public void HideDialog( PLD_MessageDialog_Model sDialog )
  {
    m_cCurrentlyDisplayedDialog.OnHiddenByView(this);

    ForceHideAllUI();
  }
  // We get the dialog from the caller, since depending on how the message dialog request
  // gets handled (ie, what priority type) it can be passed down to us via the priority queue.
  public PLD_MessageDialog_Model GetCurrentlyDisplayedDialog()
  {
    return m_cCurrentlyDisplayedDialog;
  }




  void ForceHideAllUI()
  {
    m_DialogUI.enabled = false;
    // Deselects only when one of this dialog's buttons holds the selection.
    if ( null != EventSystem.current )
    {
      // If we were active, we need to deselect, which is only safe if we 
      // haven't already picked another focus elsewhere.
      if ( m_SingleButton.gameObject == EventSystem.current.currentSelectedGameObject ||
           m_ButtonOne.gameObject    == EventSystem.current.currentSelectedGameObject ||
           m_ButtonTwo.gameObject    == EventSystem.current.currentSelectedGameObject )
      {
        EventSystem.current.SetSelectedGameObject( null );
      }
    }
    
    m_SingleButton.ForceDeselected();
    m_ButtonOne.ForceDeselected();
    m_ButtonTwo.ForceDeselected();

    m_SingleButtonGroup.HideUIAndMakeUnusable();
    m_DualButtonGroup.HideUIAndMakeUnusable();

    // Release us from interrupting UI handling. Should set things back to last used, 
    // and not nullify the event system entirely unless it is forced onto another module. 
    m_UIInputModule.StopHandlingInput();

    m_cCurrentlyDisplayedDialog = null;
    m_eButtonThatsBeenPressed = EButtonPressResult.None;
  }
  /// <returns>Returns the pressed button = none, yes, no</returns>
  public EButtonPressResult CheckDialogUIForButtonPress( PLD_MessageDialog_Model sActiveDescriptor )
  {
    // Returns None for any model other than the one on screen.
    if (m_cCurrentlyDisplayedDialog != sActiveDescriptor )
    {
      return EButtonPressResult.None;
    }

    // While an invite is being handled with no active user or controller yet, any controller's confirm
    // press acknowledges the dialog.
    if ( PLManager.Get().OnlineManager.MultiplayerService.IsHandlingAnInvite() )
    {
      if (!PLManager.Get().ActiveUser.IsValid() )
      {
        if (!PLManager.Get().ActiveController.IsValid())
        {
          SPL_ControllerID sPressedControllerId = ((IPLI_UIInputsMessageDialog)PLManager.Get().InputManager).GetControllerID_IfButtonHasJustBeenPressed_Confirm();
          if ( sPressedControllerId.IsValid() )  
          {
            m_eButtonThatsBeenPressed = EButtonPressResult.ButtonOne;
          }
        }
      }
    }

    return m_eButtonThatsBeenPressed;
  }

  /// <summary>
  /// The first press wins; later presses are ignored until the state is reset.
  /// </summary>
  public void UIEventCB_OnButtonOneSelected()
  {
    if ( m_eButtonThatsBeenPressed == EButtonPressResult.None )
    {
      m_eButtonThatsBeenPressed = EButtonPressResult.ButtonOne;
    }
  }
  public void UIEventCB_OnButtonTwoSelected()
  {
    if ( m_eButtonThatsBeenPressed == EButtonPressResult.None )
    {
      m_eButtonThatsBeenPressed = EButtonPressResult.ButtonTwo;
    }
  }

  public void UpdateMessageString( PLD_MessageDialog_Model cModelToUpdate )
  {
    m_Message.text = cModelToUpdate.GetMessage();
  }



  // EXPOSED MEMBERS (TIEBACKS TO EDITOR UI SETUP)

  public PLUI_InputModule   m_UIInputModule;

  public Text m_Title;
  public Text m_Message;

  public Canvas m_DialogUI;
  public CanvasGroup m_SingleButtonGroup;
  public PLUI_Button m_SingleButton; 

  public CanvasGroup m_DualButtonGroup;
  public PLUI_Button m_ButtonOne; 
  public PLUI_Button m_ButtonTwo; 


  // PRIVATE MEMBERS

  private PLD_MessageDialog_Model m_cCurrentlyDisplayedDialog;
  
  // Button press state - we look it up twice due to how ordering is set up...
  EButtonPressResult m_eButtonThatsBeenPressed;

  // Button label texts, found under the buttons
  Text m_cSingleButtonText;
  Text m_cDualButtonOneText;
  Text m_cDualButtonTwoText;



  // INIT, UPDATE

  void Awake()
  {
    PLManager.Get().RegisterUI_MessageDialog(this);    
    // Above the load/save overlay (1000), below the loading screen (1003).
    m_DialogUI.sortingOrder = 1001;
    m_cSingleButtonText = m_SingleButton.GetComponentInChildren<Text>();
    m_cDualButtonOneText = m_ButtonOne.GetComponentInChildren<Text>();
    m_cDualButtonTwoText = m_ButtonTwo.GetComponentInChildren<Text>();
  }

  void Start()
  {
    // Here StopHandlingInput has no previous system stored, so it only disables the dialog's own
    // event system.
    ForceHideAllUI();
  }

  void Update()
  {
    //
    // We really need there to always be a default selected button for controller use, and we want this 
    // method to allow re-user of existing EventSystem if we are simply messaged to interrupt with a modal gui.
    // 
    // Controller -> Mouse interruptions will select the mouse location's UI, back to joy will snap back to the last selected dialog item.
    if (null != m_cCurrentlyDisplayedDialog)
    {
      // Set the default control on load; do it every update too.
      switch (m_cCurrentlyDisplayedDialog.Type)
      {
        case PLD_MessageDialog_Model.EType.ZeroButtons:
        {
          // A zero-button dialog has nothing selectable, so any selection is cleared every frame.
          if (null != EventSystem.current && null != EventSystem.current.currentSelectedGameObject)
          {
            EventSystem.current.SetSelectedGameObject( null );
          }
        } break;

        case PLD_MessageDialog_Model.EType.OneButton:
        {
          // Button dialogs expect EventSystem.current to be non-null.
          if ( EventSystem.current.currentSelectedGameObject != m_SingleButton.gameObject )
          {
            m_UIInputModule.ManuallySelect( m_SingleButton.gameObject );
          }
        } break;
      
        case PLD_MessageDialog_Model.EType.TwoButtons:
        {
          if ( EventSystem.current.currentSelectedGameObject != m_ButtonOne.gameObject && EventSystem.current.currentSelectedGameObject != m_ButtonTwo.gameObject )
          {
            // One as the default focuses button one, anything else button two; the same rule as at
            // show time.
            GameObject objFocusButton = (PLD_MessageDialog_Model.EDefaultButton.One == m_cCurrentlyDisplayedDialog.GetDefaultButton()) ? m_ButtonOne.gameObject : m_ButtonTwo.gameObject;
            m_UIInputModule.ManuallySelect( objFocusButton );
          }
        } break;
      }
    }
  }



  private void InitialiseUIFromDescriptor( PLD_MessageDialog_Model cDescriptor )
  {
    m_cCurrentlyDisplayedDialog = cDescriptor;

    // Title and message!
    m_Title.text = cDescriptor.GetTitle();
    m_Message.text = cDescriptor.GetMessage();


    switch (cDescriptor.Type)
    {
      // A zero-button dialog never starts input handling, so the previous EventSystem stays
      // active.
      case PLD_MessageDialog_Model.EType.ZeroButtons:
      {
        m_SingleButtonGroup.HideUIAndMakeUnusable();
        m_DualButtonGroup.HideUIAndMakeUnusable();
      } break;

      case PLD_MessageDialog_Model.EType.OneButton:
      {
        m_SingleButtonGroup.ShowUIAndMakeUsable();
        m_DualButtonGroup.HideUIAndMakeUnusable();

        m_cSingleButtonText.text = cDescriptor.GetText_ButtonOne();

        m_UIInputModule.StartHandlingInputWithDefaultSelection( m_SingleButton.gameObject );
      } break;

      case PLD_MessageDialog_Model.EType.TwoButtons:
      {
        m_SingleButtonGroup.HideUIAndMakeUnusable();
        m_DualButtonGroup.ShowUIAndMakeUsable();

        m_cDualButtonOneText.text = cDescriptor.GetText_ButtonOne();
        m_cDualButtonTwoText.text = cDescriptor.GetText_ButtonTwo();

        m_UIInputModule.StartHandlingInputWithDefaultSelection( (PLD_MessageDialog_Model.EDefaultButton.One == cDescriptor.GetDefaultButton()) ? m_ButtonOne.gameObject : m_ButtonTwo.gameObject );
      } break;
    }
  }
}
