using PlatformLayer;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Input module that drives its own sibling EventSystem and, while handling input, disables
/// whichever EventSystem was current and restores it afterwards. It remembers the last selected or
/// hovered object, so switching between mouse and controller lands on the same element.
/// </summary>
public class PLUI_InputModule : StandaloneInputModule
{
  // UI_Input module constants: 
  const float k_fMoveHeldRepeatThreshold  = 0.5f;
  /// <summary>
  /// A held direction first repeats after the threshold, then the interval shrinks from Slow to
  /// Fast over TimeToFast seconds. For example, held 0.75s gives progress 0.5 and an interval of
  /// 0.1 - 0.045 = 0.055s.
  /// </summary>
  const float k_fMoveHeldRepeatTime_Slow  = 0.1f;
  const float k_fMoveHeldRepeatTime_Fast  = 0.01f;
  const float k_fMoveHeldRepeat_TimeToFast = 1.5f;

  // Exposed in inspector
  public bool m_ParentEventSystemStartsEnabled;

  // Implementation:
  GameObject m_objLastSelectedOrHighlighted;
  float m_fNextRepeatTime;

  EventSystem m_cParentEventSystem;

  EventSystem m_cPreviousEventSystem;

  PLUI_NavigationMode m_cNavMode;

  /// <summary>
  /// Filled through NotifyUIObjectWasHighlighted during mouse processing and cleared before each
  /// pass. Only the first entry is used.
  /// </summary>
  List<GameObject> m_lstObjectsHighlightedByEvent = new List<GameObject>( 4 ); // 4 is max usually


  protected PLUI_InputModule()
  {
  }


  //
  // PUBLIC API

  public GameObject P_objLastSelectedOrHighlighted 
  { 
    get { return m_objLastSelectedOrHighlighted; }
    private set { m_objLastSelectedOrHighlighted = value; }
  }


  protected override void Awake()
  {
    base.Awake();

    m_cParentEventSystem = this.GetComponent<EventSystem>();
    // The parent system stays off unless the inspector flag is set, until
    // StartHandlingInputWithDefaultSelection turns it on.
    m_cParentEventSystem.enabled = m_ParentEventSystemStartsEnabled;

    // Seeds the remembered selection so the first ActivateModule has something to select.
    m_objLastSelectedOrHighlighted = m_cParentEventSystem.firstSelectedGameObject;
  }

  protected override void Start()
  {
    base.Start();

    // ManuallySelect and Process use this without a null check, so a PLUI_NavigationMode must
    // exist in the scene.
    m_cNavMode = FindObjectOfType<PLUI_NavigationMode>();
  }

  public void StartHandlingInputWithDefaultSelection( GameObject objSelectThis )
  {
    // The previous system is disabled so only one EventSystem processes input; StopHandlingInput
    // re-enables it.
    m_cPreviousEventSystem = EventSystem.current;
    if ( null != m_cPreviousEventSystem )
    {
      m_cPreviousEventSystem.enabled = false;
    }

    P_objLastSelectedOrHighlighted = objSelectThis;
    m_cParentEventSystem.enabled = true;
  }

  public void StopHandlingInput()
  {
    m_cParentEventSystem.enabled = false;

    if ( null != m_cPreviousEventSystem )
    {
      m_cPreviousEventSystem.enabled = true;
    }
    // Cleared so a second Stop doesn't re-enable a system that something else has since disabled.
    m_cPreviousEventSystem = null;
  }

  public void NotifyUIObjectWasHighlighted( GameObject objHighlighted )
  {
    m_lstObjectsHighlightedByEvent.Add( objHighlighted );
  }

  public void ManuallySelect( GameObject objNewDefault )
  {
    P_objLastSelectedOrHighlighted = objNewDefault;

    // In mouse mode this only records the object; it is applied on the switch to controller or in
    // ActivateModule.
    if ( m_cNavMode.ModeIs( PLUI_NavigationMode.EMode.Controller ) )
    {
      // Actually we are in controllerupdate, so call this immediately to avoid state inline issues
      m_cParentEventSystem.SetSelectedGameObject( objNewDefault );
    }
  }
  /// <summary>
  /// Falls back to a plain EventSystem selection when the current module isn't this type.
  /// EventSystem.current must be non-null.
  /// </summary>
  public static void ManuallySelectWithFallback( GameObject objNewDefault )
  {
    PLUI_InputModule cCurrentModule = EventSystem.current.currentInputModule as PLUI_InputModule;

    if ( null != cCurrentModule )
    {
      cCurrentModule.ManuallySelect( objNewDefault );
    }
    else
    {
      EventSystem.current.SetSelectedGameObject( objNewDefault );
    }
  }
  


  //
  // INPUTMODULE BASE API
  public override bool IsModuleSupported()
  {
    // Always true, so this module stays the active module of its EventSystem.
    return true;  
  }
  /// <returns>If this module should be activated and more closely processing input</returns>
  public override bool ShouldActivateModule()
  {
    return true;
  }
  /// <summary>Tell the module it has been activated</summary>
  public override void ActivateModule()
  {
    base.ActivateModule();

    // Restores the remembered selection whenever the module becomes active.
    m_cParentEventSystem.SetSelectedGameObject( P_objLastSelectedOrHighlighted );
  }
  /// <summary> Tell the module it has been deactivated. </summary>
  public override void DeactivateModule()
  {
    base.DeactivateModule();
  }


  /// <summary>
  /// Order matters: snapshot the mouse, fix up a mode switch, send the update event, run controller
  /// move and confirm/cancel, then mouse events only in mouse mode.
  /// </summary>
  public override void Process()
  {
    // Figure out what was highlighted and selected last! 

    // We need to set all these up at the start. It's okay to just grab BEFORE the base class what we need. 
    // It's okay since we aren't changing events here - we just need to know what was high/selected at 
    // the start of this process function.
    PointerInputModule.MouseState cMouseState = null;
    // Captured before any events run; used to decide whether a controller press right after a
    // switch from mouse should act.
    GameObject objMouseLastEnteredAtStartOfUpdate = null;
    GameObject objMouseOverAtStartOfUpdate = null;
    // Without mouse/keyboard, cMouseState stays null; the mouse branch is then unreachable because
    // PLUI_NavigationMode forces Controller in that case.
    if (PLManager.Get().InputManager.HasMouseAndKeyboardInput())
    {
      cMouseState = GetMousePointerEventData();
      objMouseLastEnteredAtStartOfUpdate = cMouseState.GetButtonState(PointerEventData.InputButton.Left).eventData.buttonData.pointerEnter;
      objMouseOverAtStartOfUpdate        = cMouseState.GetButtonState(PointerEventData.InputButton.Left).eventData.buttonData.pointerCurrentRaycast.gameObject;

      EnsureInputModeMatchesNavigationMode(cMouseState);
    }
    
    // If the selected object used the update event, controller navigation is skipped this frame.
    bool bControllerProcessed = !SendUpdateEventToSelectedObject();

    // NOTE: Basically we want all controller first, mouse second here.
    // Controller lock should prevent mouse selection working anyway.

    
    //
    // CONTROLLER AND KEYBOARD INPUT

    if (bControllerProcessed && m_cParentEventSystem.sendNavigationEvents) 
    {
      bControllerProcessed |= HandleControllerInputMove(objMouseLastEnteredAtStartOfUpdate, objMouseOverAtStartOfUpdate);
      if (bControllerProcessed) 
      {
        HandleControllerInputConfirmOrCancel(objMouseLastEnteredAtStartOfUpdate, objMouseOverAtStartOfUpdate);
      }
    }



    //
    // MOUSE INPUT 

    if (m_cNavMode.ModeIs(PLUI_NavigationMode.EMode.Mouse))
    {
      // Cleared first so only highlights from this frame count.
      m_lstObjectsHighlightedByEvent.Clear();
      PL_ProcessMouseEvent(cMouseState);
      if (m_lstObjectsHighlightedByEvent.Count > 0)
      {
        // A mouse highlight drops the controller selection and becomes the object a controller
        // switch returns to.
        m_cParentEventSystem.SetSelectedGameObject(null, null);
        P_objLastSelectedOrHighlighted = m_lstObjectsHighlightedByEvent[0];
      }
    }
  }


  //
  // HELPERS
  //

  // Copied from base class! touch ups. 
  void PL_ProcessMouseEvent(PointerInputModule.MouseState cMouseStateToProcess)
  {
    PointerInputModule.MouseButtonEventData cLeftButtonEvent = cMouseStateToProcess.GetButtonState(PointerEventData.InputButton.Left).eventData;

    ProcessMousePress(cLeftButtonEvent);
    
    ProcessMove(cLeftButtonEvent.buttonData);
    ProcessDrag(cLeftButtonEvent.buttonData);

    // Now process right / middle clicks
    ProcessMousePress(cMouseStateToProcess.GetButtonState(PointerEventData.InputButton.Right).eventData);
    ProcessDrag(cMouseStateToProcess.GetButtonState(PointerEventData.InputButton.Right).eventData.buttonData);
    ProcessMousePress(cMouseStateToProcess.GetButtonState(PointerEventData.InputButton.Middle).eventData);
    ProcessDrag(cMouseStateToProcess.GetButtonState(PointerEventData.InputButton.Middle).eventData.buttonData);

    // Scroll goes to the first IScrollHandler up the hierarchy of the object under the pointer,
    // and is skipped when the delta is about zero.
    if (!Mathf.Approximately(cLeftButtonEvent.buttonData.scrollDelta.sqrMagnitude, 0.0f))
    {
      GameObject objScrollHandler = ExecuteEvents.GetEventHandler<IScrollHandler>(cLeftButtonEvent.buttonData.pointerCurrentRaycast.gameObject);

      ExecuteEvents.ExecuteHierarchy(objScrollHandler, cLeftButtonEvent.buttonData, ExecuteEvents.scrollHandler);
    }
  }




  // Input queries - override for common game behaviour

  protected virtual bool ControllerInputIsActive()
  {
    // True on the frame any stick leaves rest or any button is pressed.
    PL_InputManager cInput = PLManager.Get().InputManager;
    return cInput.HasJustMovedFromRest( PL_InputManager.EJoyPadSticks.Primary )    ||
           cInput.HasJustMovedFromRest( PL_InputManager.EJoyPadSticks.Dpad )       ||
           cInput.HasJustMovedFromRest( PL_InputManager.EJoyPadSticks.Secondary )  ||
           cInput.AnyButtonHasJustBeenPressed( );
  }

  public float ControllerNavigationRepeatStartTime
  { get; private set; }

  /// <summary>
  /// True on the frame a stick leaves rest, then at the repeat times while it is held. Unscaled
  /// time keeps repeats working while timeScale is 0.
  /// </summary>
  protected virtual bool ControllerMovementInputHasJustMovedFromRest()
  {
    PL_InputManager cController = PLManager.Get().InputManager;

    bool bMovedFromRest = cController.HasJustMovedFromRest( PL_InputManager.EJoyPadSticks.Primary ) ||
                               cController.HasJustMovedFromRest( PL_InputManager.EJoyPadSticks.Dpad );

    // An exact zero compare, so any nonzero value, however small, counts as held.
    bool bIsNotMoving = (Vector2.zero == cController.GetStick( PL_InputManager.EJoyPadSticks.Primary )) && 
                        (Vector2.zero == cController.GetStick( PL_InputManager.EJoyPadSticks.Dpad    )); 
    if ( bMovedFromRest )
    {
      ControllerNavigationRepeatStartTime = Time.unscaledTime;
      m_fNextRepeatTime = ControllerNavigationRepeatStartTime + k_fMoveHeldRepeatThreshold;
      return true;
    }
    else if ( bIsNotMoving )
    {
      ControllerNavigationRepeatStartTime = 0;
      return false;
    }
    else if ( Time.unscaledTime > m_fNextRepeatTime )
    {
      // Accelerating rate - lerp down from slow to fast
      float fHeldTime = Time.unscaledTime - ControllerNavigationRepeatStartTime;
      float fFastProgress = Mathf.Clamp01( fHeldTime / k_fMoveHeldRepeat_TimeToFast );
      
      float fRange = k_fMoveHeldRepeatTime_Fast - k_fMoveHeldRepeatTime_Slow;   // -0.09f
          
      float fProgressiveTimeOffset = fRange * fFastProgress;    // the lower this get the sooner we move next

      float fRepeatTimeAdaptedToFatigue = k_fMoveHeldRepeatTime_Slow + fProgressiveTimeOffset;
      m_fNextRepeatTime = Time.unscaledTime + fRepeatTimeAdaptedToFatigue;
      return true;
    }

    return false;
  }

  protected virtual Vector2 GetControllerMovementVector()
  {
    // Grab both sticks!
    Vector2 vecPrimarySource = PLManager.Get().InputManager.GetStick( PL_InputManager.EJoyPadSticks.Primary ); 
    Vector2 vecDpadSource = PLManager.Get().InputManager.GetStick( PL_InputManager.EJoyPadSticks.Dpad ); 
    // The larger magnitude wins; a tie goes to the Dpad.
    return (vecPrimarySource.sqrMagnitude > vecDpadSource.sqrMagnitude) ? vecPrimarySource : vecDpadSource;
  }

  protected virtual bool ControllerConfirmButtonPressed()
  {
    return PLManager.Get().InputManager.ButtonHasJustBeenPressed( PL_InputManager.EJoyPadButtons.Confirm );
  }

  protected virtual bool ControllerCancelButtonPressed()
  {
    return PLManager.Get().InputManager.ButtonHasJustBeenPressed( PL_InputManager.EJoyPadButtons.Cancel );
  }


  void EnsureInputModeMatchesNavigationMode( PointerInputModule.MouseState cMouseState )
  {
    // Acts only on the frame the mode changes.
    if (m_cNavMode.ModeHasJustChangedToMouse())
    {
      EnableMouseInputAndUpdateUIStateToMatch(cMouseState);
    }
    else if (m_cNavMode.ModeHasJustChangedToController())
    {
      EnableControllerInputAndUpdateUIStateToMatch(cMouseState);
    }
  }

  /// <summary>
  /// Releases any mouse press and clears hover so no button stays pressed or highlighted, then
  /// selects the remembered object.
  /// </summary>
  void EnableControllerInputAndUpdateUIStateToMatch(PointerInputModule.MouseState cMouseState)
  {
    PointerInputModule.MouseButtonEventData cButtonEvent = cMouseState.GetButtonState(PointerEventData.InputButton.Left).eventData;

    // Simulate a release of the left button
    cButtonEvent.buttonState = PointerEventData.FramePressState.Released;
    ProcessMousePress(cButtonEvent);

    // Simulate waiting for move pointer hit object. It hasn't moved so we aren't activating new behaviour in HandlePointerExitAndEnter I think.
    PointerEventData cPointerData = cButtonEvent.buttonData;
    cPointerData.pointerEnter = null; // they are different frames! important part is we don't hit any new objects.
    HandlePointerExitAndEnter(cPointerData, null);


    // Select what is supposed to be in focus!
    m_cParentEventSystem.SetSelectedGameObject(m_objLastSelectedOrHighlighted, GetBaseEventData());
  }
  /// <summary>
  /// Clears the controller selection and sends pointer enter to the remembered object, so its
  /// highlight stays until the mouse moves.
  /// </summary>
  void EnableMouseInputAndUpdateUIStateToMatch(PointerInputModule.MouseState cMouseState)
  {
    m_cParentEventSystem.SetSelectedGameObject( null );

    // Tell it to update pointer state at fake mouse pos (just normal mouse for now!) 
    HandlePointerExitAndEnter( cMouseState.GetButtonState(PointerEventData.InputButton.Left).eventData.buttonData, m_objLastSelectedOrHighlighted );
  }




  /// <summary>
  /// Returns true when nothing is selected. On the frame of a switch to controller, a press only
  /// acts if the mouse was resting on the remembered element; otherwise it just switches the mode.
  /// Cancel wins over confirm.
  /// </summary>
  bool HandleControllerInputConfirmOrCancel( GameObject objMouseLastEnteredAtStartOfUpdate, 
                                             GameObject objMouseOverAtStartOfUpdate )
  {
    if ( null == m_cParentEventSystem.currentSelectedGameObject )
    {
      return true;
    }

    // If the mouse is now hovering over what needs to submit, we don't want to simulate controller input:
    //      do you challenge
    //      yes           no
    //      you challen   none
    // Then the cursor went into a joystick 'default' state of 'yes', up, then used mouse to press yes!
    bool bMouseChangeStillHandled = true;  
    if (m_cNavMode.ModeHasJustChangedToController())
    {
      if (objMouseOverAtStartOfUpdate != null && 
          objMouseOverAtStartOfUpdate == objMouseLastEnteredAtStartOfUpdate && 
          objMouseOverAtStartOfUpdate == P_objLastSelectedOrHighlighted )
      {
        bMouseChangeStillHandled = true;
      }
      else
      {
        bMouseChangeStillHandled = false;
      }
    }


    BaseEventData cBaseEvent = GetBaseEventData();
    if (bMouseChangeStillHandled)
    {
      if (ControllerCancelButtonPressed())
      {
        ExecuteEvents.Execute( m_cParentEventSystem.currentSelectedGameObject, cBaseEvent, ExecuteEvents.cancelHandler );
      }
      else if (ControllerConfirmButtonPressed())
      {
        ExecuteEvents.Execute( m_cParentEventSystem.currentSelectedGameObject, cBaseEvent, ExecuteEvents.submitHandler );
      }
    }

    return cBaseEvent.used;
  }


  /// <summary>
  /// Returns true when no move is due this frame, otherwise whether the move went unused. The
  /// remembered selection follows whatever the move handler selected.
  /// </summary>
  bool HandleControllerInputMove(GameObject objMouseLastEnteredAtStartOfUpdate, 
                                 GameObject objMouseOverAtStartOfUpdate)
  {
    Vector2 vecMovementToUse = GetControllerMovementVector();
    AxisEventData cAxisEvent = GetAxisEventData(vecMovementToUse.x, vecMovementToUse.y, 0.0f);


    // This will return if the user manipulated the controllable sticks or buttons this frame. 
    if (!ControllerMovementInputHasJustMovedFromRest())
    {
      // We didn't move away from rest so don't act; no matter the controller state
      return true;
    }



    if (cAxisEvent.moveDir != MoveDirection.None)
    {
      // Only set the selected object (ie, mimic hover state) if we've done an intelligent element switchup.
      bool bMouseChangeStillHandled = true;  
      if (m_cNavMode.ModeHasJustChangedToController())
      {
        if (objMouseOverAtStartOfUpdate != null && 
            objMouseOverAtStartOfUpdate == objMouseLastEnteredAtStartOfUpdate && 
            objMouseOverAtStartOfUpdate == P_objLastSelectedOrHighlighted )
        {
          bMouseChangeStillHandled = true;
        }
        else
        {
          bMouseChangeStillHandled = false;
        }
      }

      if (bMouseChangeStillHandled)
      {
        ExecuteEvents.Execute( m_cParentEventSystem.currentSelectedGameObject, cAxisEvent, ExecuteEvents.moveHandler );
        if (null != m_cParentEventSystem.currentSelectedGameObject)
        {
          P_objLastSelectedOrHighlighted = m_cParentEventSystem.currentSelectedGameObject;
        }
      }
    }

    return !cAxisEvent.used;
  }
}
