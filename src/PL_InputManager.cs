/*
 * Polls every controller slot once per frame into paired current and last arrays of buttons, axes
 * and sticks, and answers held, just-pressed, just-released and moved-from-rest queries by
 * comparing the two. fnOnEvent_PreUpdate swaps the current and last buffers and clears the per-pad
 * change flags, then UpdateCurrentInputState refills current from each slot's input definition and
 * finally may swap the active controller between mouse-and-keys and a pad. A flag refreshed each
 * poll from the focus manager splits controller input: while it is set, the button, key, axis and
 * stick queries return false or zero and the message-dialog interface methods answer instead, and
 * the reverse when it is clear. Keyboard and mouse queries read Unity's Input directly rather than
 * the polled arrays.
 */
using UnityEngine;
using System;



public class PL_InputManager : MonoBehaviour, IPLI_UIInputsMessageDialog
{
	/// <summary>
	/// Rich-text markup returned by GetEngageButtonIconStringForUIDisplay for the engage prompt;
	/// the third string joins the other two with a slash.
	/// </summary>
	const string k_strIconConfirm = "<quad class=\"btn_confirm\">";
	const string k_strIconSpace = "<quad class=\"key_space\">";
	const string k_strIconConfirmOrSpace = "<quad class=\"btn_confirm\"> / <quad class=\"key_space\">";


	#region IPLI_UIInputsMessageDialog
	/// <summary>
	/// True when a dialog is up and the active controller has, this frame, moved the primary stick
	/// or d-pad off rest or newly pressed Confirm or Cancel; any one of the four edges is enough.
	/// </summary>
	bool IPLI_UIInputsMessageDialog.ControllerInputIsActive()
	{
		// The flag is refreshed in UpdateCurrentInputState, so with no dialog these interface
		// queries stay false and the public game-side queries receive the input instead.
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}

		PlatformLayer.SPL_ControllerID sController = PLManager.Get().ActiveController;

		return
			 Internal_HasJustMovedFromRest(sController, PL_InputManager.EJoyPadSticks.Primary)
		  || Internal_HasJustMovedFromRest(sController, PL_InputManager.EJoyPadSticks.Dpad)
		  || Internal_ButtonHasJustBeenPressed(sController, PL_InputManager.EJoyPadButtons.Confirm)
		  || Internal_ButtonHasJustBeenPressed(sController, PL_InputManager.EJoyPadButtons.Cancel)
		  ;
	}

	bool IPLI_UIInputsMessageDialog.ControllerMovementInputHasJustMovedFromRest()
	{
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}

		PlatformLayer.SPL_ControllerID sController = PLManager.Get().ActiveController;

		return
			 Internal_HasJustMovedFromRest(sController, PL_InputManager.EJoyPadSticks.Primary)
		  || Internal_HasJustMovedFromRest(sController, PL_InputManager.EJoyPadSticks.Dpad)
		  ;
	}

	/// <summary>
	/// Picks whichever of the primary stick and d-pad is deflected further. Example: primary (0.3,
	/// 0) has square length 0.09 and d-pad (0, 1) has 1, so the d-pad vector is returned; on a tie
	/// the d-pad wins because the comparison is strict.
	/// </summary>
	Vector2 IPLI_UIInputsMessageDialog.GetControllerMovementVector()
	{
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			return Vector2.zero;
		}

		PlatformLayer.SPL_ControllerID sController = PLManager.Get().ActiveController;
		Vector2 v2Primary = Internal_GetStick(sController, PL_InputManager.EJoyPadSticks.Primary);
		Vector2 v2Dpad = Internal_GetStick(sController, PL_InputManager.EJoyPadSticks.Dpad);

		return v2Primary.sqrMagnitude > v2Dpad.sqrMagnitude ? v2Primary : v2Dpad;
	}

	bool IPLI_UIInputsMessageDialog.ControllerConfirmButtonPressed()
	{
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}

		PlatformLayer.SPL_ControllerID sController = PLManager.Get().ActiveController;

		return
			Internal_ButtonHasJustBeenPressed(sController, PL_InputManager.EJoyPadButtons.Confirm)
			;
	}

	bool IPLI_UIInputsMessageDialog.ControllerCancelButtonPressed()
	{
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}

		PlatformLayer.SPL_ControllerID sController = PLManager.Get().ActiveController;

		return
			Internal_ButtonHasJustBeenPressed(sController, PL_InputManager.EJoyPadButtons.Cancel)
			;
	}

	/// <summary>
	/// Unlike the other interface methods this scans every connected controller rather than only
	/// the active one, so any pad can answer a dialog; the first match in the manager's list order
	/// is returned.
	/// </summary>
	PlatformLayer.SPL_ControllerID IPLI_UIInputsMessageDialog.GetControllerID_IfButtonHasJustBeenPressed_Confirm()
	{
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			return PlatformLayer.SPL_ControllerID.Invalid;
		}

		PLID_ControllerManager cControllerManager = PLManager.Get().IdentityManager.ControllerManager;

		UInt32 uiConnectedCount = cControllerManager.GetConnectedControllerCount();

		for (UInt32 i = 0; i < uiConnectedCount; i++)
		{
			PlatformLayer.SPL_ControllerID sController = cControllerManager.GetConnectedControllerIDAtIndexInList(i);
			// Engage counts Confirm, Start, or Space on the mouse-and-keys controller, so this is
			// broader than a pure Confirm check.
			if (Platform_Internal_NoActiveController_EngageButtonHasJustBeenPressed(sController))
			{
				return sController;
			}
		}

		return PlatformLayer.SPL_ControllerID.Invalid;
	}
	#endregion //IPLI_UIInputsMessageDialog

	/// <summary>
	/// Both properties look up their singleton on every access rather than caching it.
	/// </summary>
	public PLI_ControllerInputDefinitionManager ControllerInputDefinitionManager
	{
		get { return PlatformLayer.Singleton<PLI_ControllerInputDefinitionManager>.Instance; }
	}

	public PLUI_NavigationMode UINavigation
	{
		get { return PlatformLayer.Singleton<PLUI_NavigationMode>.Instance; }
	}



//public
	public PlatformLayer.SPL_ControllerID TitleScreen_GetControllerID_IfButtonHasJustBeenPressed_Confirm()
	{
		// Mirror of the dialog version with the gate inverted: it only scans when no dialog is
		// active, so one press is never reported by both the title screen and a dialog.
		if (!m_bAtLeastOneMessageDialogIsActive)
		{
			PLID_ControllerManager cControllerManager = PLManager.Get().IdentityManager.ControllerManager;

			UInt32 uiConnectedCount = cControllerManager.GetConnectedControllerCount();

			for (UInt32 i = 0; i < uiConnectedCount; i++)
			{
				PlatformLayer.SPL_ControllerID sController = cControllerManager.GetConnectedControllerIDAtIndexInList(i);
				if (Platform_Internal_NoActiveController_EngageButtonHasJustBeenPressed(sController))
				{
					return sController;
				}
			}
		}

		return PlatformLayer.SPL_ControllerID.Invalid;
	}

	/// <summary>
	/// Three cases: without mouse-and-keyboard control only the confirm icon; with it, the space
	/// icon alone when the active controller is mouse and keys or exactly one controller is
	/// connected, otherwise both icons so either input is shown.
	/// </summary>
	public string GetEngageButtonIconStringForUIDisplay()
	{
		PLID_ControllerManager cCM = PLManager.Get().IdentityManager.ControllerManager;
		if (cCM.HasMouseAndKeyboardControl)
		{
			if (PLManager.Get().ActiveController.IsMouseAndKeys() || cCM.GetConnectedControllerCount() == 1)
			{
				return k_strIconSpace;
			}
			else
			{
				return k_strIconConfirmOrSpace;
			}
		}
		else
		{
			return k_strIconConfirm;
		}
	}	


//Use these for input that is not controller-specific
	/// <summary>
	/// Use this to determine if it's appropriate to query input from the mouse and keys device if you're NOT worried about
	/// any specific controllerID
	/// - eg: Checking if the player provided mouse input that would otherwise result in the "engage" command being performed
	/// </summary>
	public bool HasMouseAndKeyboardInput() { return Platform_HasMouseAndKeyboardInput(); }

	/// <summary>
	/// Use this to obtain the controller ID associated with the mouse and keyboard input device
	/// </summary>
	public PlatformLayer.SPL_ControllerID GetControllerIDOfMouseAndKeys() { return Platform_GetKeyboardControllerID(); }

	/// <summary>
	/// Mouse queries check only that mouse-and-keyboard control exists; they ignore the dialog
	/// flag. The z component of Unity's mouse position is dropped by the Vector2 conversion.
	/// </summary>
	public Vector2 GetMousePosition()						
	{ 
		if (Platform_HasMouseAndKeyboardInput())
		{
			return Input.mousePosition; 
		}
		return Vector2.zero;
	}
	
	/// <summary>
	/// The delta is between the last two polls in UpdateCurrentInputState, not between successive
	/// calls, so it is the same however often it is read within a frame.
	/// </summary>
	public Vector2 GetMousePositionDelta()					
	{ 
		if (Platform_HasMouseAndKeyboardInput())
		{
			return m_v2MousePos_Current - m_v2MousePos_Last; 
		}
		return Vector2.zero;
	}

	/// <summary>
	/// True when any of the last ten polled deltas was at least one whole square unit; see
	/// MouseMovement_IsMoving.
	/// </summary>
	public bool MouseIsMoving()
	{
		return MouseMovement_IsMoving();
	}

	public float GetMouseWheel()							
	{ 
		if (Platform_HasMouseAndKeyboardInput())
		{
			return Input.GetAxisRaw("Mouse ScrollWheel"); 
		}
		return 0.0f;
	}

	/// <summary>
	/// The enum values 0, 1 and 2 are the button numbers Unity's mouse API expects.
	/// </summary>
	public bool MouseButtonIsPressed(EMouseButtons eButton) 
	{ 
		if (Platform_HasMouseAndKeyboardInput())
		{
			return Input.GetMouseButton((Int32)eButton); 
		}
		return false;
	}

	public bool MouseButtonHasJustBeenPressed(EMouseButtons eButton) 
	{ 
		if (Platform_HasMouseAndKeyboardInput())
		{
			return Input.GetMouseButtonDown((Int32)eButton);
		}
		return false;
	}

	public bool MouseButtonHasJustBeenReleased(EMouseButtons eButton)
	{
		if (Platform_HasMouseAndKeyboardInput())
		{
			return Input.GetMouseButtonUp((Int32)eButton);
		}
		return false;
	}

	/// <summary>
	/// Routes through the gated KeyIsPressed with the mouse-and-keys ID, so keyboard queries are
	/// also false while a dialog is active, as well as when there is no mouse-and-keyboard control.
	/// </summary>
	public bool KeyboardIsPressed(KeyCode eUnityKeycode)
	{
		if (Platform_HasMouseAndKeyboardInput())
		{
			return KeyIsPressed(Platform_GetKeyboardControllerID(), eUnityKeycode);
		}
		return false;
	}

	public bool KeyboardHasJustBeenPressed(KeyCode eUnityKeycode)
	{
		if (Platform_HasMouseAndKeyboardInput())
		{
			return KeyHasJustBeenPressed(Platform_GetKeyboardControllerID(), eUnityKeycode);
		}
		return false;
	}

	public bool KeyboardHasJustBeenReleased(KeyCode eUnityKeycode)
	{
		if (Platform_HasMouseAndKeyboardInput())
		{
			return KeyHasJustBeenReleased(Platform_GetKeyboardControllerID(), eUnityKeycode);
		}
		return false;
	} 


//Use these for input that is controller specific
	//Buttons
	public bool  AnyButtonHasJustBeenPressed()								{	return AnyButtonHasJustBeenPressed(PLManager.Get().ActiveController);		}
	/// <summary>
	/// Each active-controller overload fetches PLManager's ActiveController on every call and
	/// delegates to the matching per-controller overload, so it inherits that overload's dialog
	/// gate.
	/// </summary>
	public bool	 ButtonIsPressed				(EJoyPadButtons eButton)	{	return ButtonIsPressed				(PLManager.Get().ActiveController, eButton);	}
	public bool	 ButtonHasJustBeenPressed		(EJoyPadButtons eButton)	{	return ButtonHasJustBeenPressed		(PLManager.Get().ActiveController, eButton);	}
	public bool	 ButtonHasJustBeenReleased		(EJoyPadButtons eButton)	{	return ButtonHasJustBeenReleased	(PLManager.Get().ActiveController, eButton);	}

	//Keycodes
	public bool	 KeyIsPressed                  (KeyCode eUnityKeyCode)	{	return KeyIsPressed                   (PLManager.Get().ActiveController, eUnityKeyCode);	}
	public bool	 KeyHasJustBeenPressed         (KeyCode eUnityKeyCode)	{	return KeyHasJustBeenPressed          (PLManager.Get().ActiveController, eUnityKeyCode);	}
	public bool	 KeyHasJustBeenReleased        (KeyCode eUnityKeyCode)	{	return KeyHasJustBeenReleased         (PLManager.Get().ActiveController, eUnityKeyCode);	}

	//Axes
	public float GetAxis           (EJoyPadAxes eAxis)					{	return GetAxis           (PLManager.Get().ActiveController, eAxis);	}
	/// <summary>
	/// Rest means an axis value of exactly 0.0f; moving from 0 to any nonzero value on consecutive
	/// polls counts as one move.
	/// </summary>
	public bool  HasJustMovedFromRest(EJoyPadAxes eAxis)				{	return HasJustMovedFromRest(PLManager.Get().ActiveController, eAxis);	}
	public bool  HasJustReturnedToRest(EJoyPadAxes eAxis)				{	return HasJustReturnedToRest(PLManager.Get().ActiveController, eAxis);	} 

	//Sticks
	public Vector2 GetStick  (EJoyPadSticks eStick)						{	return GetStick  (PLManager.Get().ActiveController, eStick);	}
	public bool HasJustMovedFromRest    (EJoyPadSticks eStick)			{	return HasJustMovedFromRest (PLManager.Get().ActiveController, eStick);	}
	public bool HasJustReturnedToRest   (EJoyPadSticks eStick)			{	return HasJustReturnedToRest(PLManager.Get().ActiveController, eStick);	}




//PlatformLayer support
	//Buttons
	public bool  AnyButtonHasJustBeenPressed(PlatformLayer.SPL_ControllerID sController)							{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_AnyButtonHasJustBeenPressed(sController);			}
  	/// <summary>
  	/// Per-controller button queries return false for every controller while a dialog is active,
  	/// then use the polled arrays via the Internal_ methods.
  	/// </summary>
  	public bool  ButtonIsPressed				(PlatformLayer.SPL_ControllerID sController, EJoyPadButtons eButton)	{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_ButtonIsPressed				(sController, eButton);	}
	public bool	 ButtonHasJustBeenPressed		(PlatformLayer.SPL_ControllerID sController, EJoyPadButtons eButton)	{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_ButtonHasJustBeenPressed    (sController, eButton);	}
	public bool	 ButtonHasJustBeenReleased		(PlatformLayer.SPL_ControllerID sController, EJoyPadButtons eButton)	{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_ButtonHasJustBeenReleased	(sController, eButton);	} 

	//Keycodes 
	public bool KeyIsPressed (PlatformLayer.SPL_ControllerID sController, KeyCode eUnityKeyCode)
	{
		// The key overloads share the same dialog gate before checking that the controller is the
		// mouse and keys.
		if (m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}
		return Internal_KeyIsPressed (sController, eUnityKeyCode);
	}

	public bool KeyHasJustBeenPressed (PlatformLayer.SPL_ControllerID sController, KeyCode eUnityKeyCode)
	{
		if (m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}
		return Internal_KeyHasJustBeenPressed (sController, eUnityKeyCode);
	}

	public bool KeyHasJustBeenReleased (PlatformLayer.SPL_ControllerID sController, KeyCode eUnityKeyCode)
	{
		if (m_bAtLeastOneMessageDialogIsActive)
		{
			return false;
		}
		return Internal_KeyHasJustBeenReleased (sController, eUnityKeyCode);
	}

	//Axes
	public float GetAxis                (PlatformLayer.SPL_ControllerID sController, EJoyPadAxes eAxis) 
	{	
		if (m_bAtLeastOneMessageDialogIsActive)
		{	
			return 0.0f;
		}
		return Internal_GetAxis           (sController, eAxis);
	}


	/// <summary>
	/// Axis edges compare this poll with the previous one, so each edge is reported for exactly one
	/// frame.
	/// </summary>
	public bool HasJustMovedFromRest   (PlatformLayer.SPL_ControllerID sController, EJoyPadAxes eAxis)						{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_HasJustMovedFromRest   (sController, eAxis);	}
	public bool HasJustReturnedToRest  (PlatformLayer.SPL_ControllerID sController, EJoyPadAxes eAxis)						{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_HasJustReturnedToRest  (sController, eAxis);	} 

	//Sticks
	public Vector2 GetStick  (PlatformLayer.SPL_ControllerID sController, EJoyPadSticks eStick)										
	{ 
		if (m_bAtLeastOneMessageDialogIsActive)	
		{
			return Vector2.zero;
		}
		return Internal_GetStick(sController, eStick);
	}

	public bool HasJustMovedFromRest   (PlatformLayer.SPL_ControllerID sController, EJoyPadSticks eStick)						{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_HasJustMovedFromRest	(sController, eStick);	}
	public bool HasJustReturnedToRest  (PlatformLayer.SPL_ControllerID sController, EJoyPadSticks eStick)						{	if (m_bAtLeastOneMessageDialogIsActive)	{	return false;	}	return Internal_HasJustReturnedToRest	(sController, eStick);	}

//Controller usage tracking (input from ControllerID)
	public bool ControllerIsInActiveUse(PlatformLayer.SPL_ControllerID sController)
	{
		// Not gated by the dialog flag; reports whether any button, axis or stick of the pad
		// differed from the previous poll, which is also what the auto-swap uses to detect pad
		// activity.
		return Internal_ControllerStateHasChanged(sController);
	}



	/// <summary>
	/// The integer value of each member is its column in the button arrays; RequiredArraySize must
	/// stay last because it sizes those arrays to 28 columns.
	/// </summary>
	public enum EJoyPadButtons : int
	{
		Home,
		Confirm,
		Cancel,
		Start,
		Select,
		Pause,
		Face_Bottom,
		Face_Top,
		Face_Left,
		Face_Right,
		Shoulder_Left_Top,
		Shoulder_Right_Top,
		StickClick_Left,
		StickClick_Right,
		Shoulder_Left_Bottom,
		Shoulder_Right_Bottom,
		Dpad_Down,
		Dpad_Up,
		Dpad_Left,
		Dpad_Right,
		Primary_Down,
		Primary_Up,
		Primary_Left,
		Primary_Right,
		Secondary_Down,
		Secondary_Up,
		Secondary_Left,
		Secondary_Right,
		RequiredArraySize
	}

	/// <summary>
	/// Columns of the axis arrays; RequiredArraySize gives 8.
	/// </summary>
	public enum EJoyPadAxes : int
	{ 
		Primary_DownUp,
		Primary_LeftRight,
		Secondary_DownUp,
		Secondary_LeftRight, 
		Dpad_DownUp,
		Dpad_LeftRight,
		Trigger_Left,
		Trigger_Right, 
		RequiredArraySize 
	}

	/// <summary>
	/// Columns of the stick arrays; RequiredArraySize gives 3.
	/// </summary>
	public enum EJoyPadSticks : int
	{ 
		Primary,	//Maps to negative down positive up
		Secondary,	//Maps to negative down positive up 
		Dpad,		//Maps to negative down positive up 
		RequiredArraySize
	}

	public enum EMouseButtons : int	{ Left=0, Right=1, Middle=2 }

	/// <summary>
	/// Number of per-poll mouse samples MouseMovement_IsMoving averages over.
	/// </summary>
	const int k_iNumMouseSamplesInSmoothingBuffer = 10;
	/// <summary>
	/// One input definition per controller slot, indexed by GetIndexIntoUnityJoystickArray; a slot
	/// stays null until a controller connects there and is skipped during polling.
	/// </summary>
	PLI_ControllerInputDefinition[]		m_acInputDefinitionsForUnityPads;

	/// <summary>
	/// Indexed [slot, button]. Current and last are swapped each frame rather than copied, so each
	/// pair always holds two distinct buffers.
	/// </summary>
	bool[,] m_aabInputButtonState_Current;
	bool[,] m_aabInputButtonState_Last;

	float[,] m_aafInputAxisState_Current;
	float[,] m_aafInputAxisState_Last;

	Vector2[,] m_aav2InputStickState_Current;
	Vector2[,] m_aav2InputStickState_Last;

	Vector2 m_v2MousePos_Current = Vector2.zero;
	Vector2 m_v2MousePos_Last = Vector2.zero;

	/// <summary>
	/// Ring buffer of squared mouse deltas, truncated to whole numbers.
	/// </summary>
	int[] m_aiMousePositionSqrDeltaBuffer = new int[k_iNumMouseSamplesInSmoothingBuffer];
	int m_iCurrentIndexInSmoothingBuffer = 0;
	/// <summary>
	/// Running sum of the buffer, updated incrementally so the average never needs a full re-sum.
	/// </summary>
	int m_iSmoothingBufferRollingTotal = 0;

	/// <summary>
	/// Per slot, set when any polled value differs from the previous poll; cleared at the start of
	/// each PreUpdate.
	/// </summary>
	bool[] m_abPadStateHasChangedSinceLastFrame;

	/// <summary>
	/// Set from the focus manager during each poll; true means the platform layer has focus and
	/// dialog input is routed through the interface methods.
	/// </summary>
	bool m_bAtLeastOneMessageDialogIsActive = false;


	/// <summary>
	/// Replaces the oldest sample and adjusts the running total by the difference. Example: delta
	/// (3, 4) stores 25 while subtracting whatever was stored ten samples earlier; a delta of (0.5,
	/// 0.5) has square length 0.5, which truncates to 0 and does not count as movement.
	/// </summary>
	void MouseMovement_AddSampleToSmoothingBuffer(Vector2 v2Sample)
	{
		int iOldValueInBuffer = m_aiMousePositionSqrDeltaBuffer[m_iCurrentIndexInSmoothingBuffer];
		int iNewValueInBuffer = (Int32)v2Sample.sqrMagnitude;
		m_iSmoothingBufferRollingTotal -= iOldValueInBuffer;
		m_iSmoothingBufferRollingTotal += iNewValueInBuffer;

		m_aiMousePositionSqrDeltaBuffer[m_iCurrentIndexInSmoothingBuffer] = iNewValueInBuffer;

		// Wraps the write index: after writing slot 9 it becomes 10, which is reduced back to 0.
		if(++m_iCurrentIndexInSmoothingBuffer >= m_aiMousePositionSqrDeltaBuffer.Length)
		{
			m_iCurrentIndexInSmoothingBuffer -= m_aiMousePositionSqrDeltaBuffer.Length;
		}
	}

	bool MouseMovement_IsMoving()
	{
		// Since stored samples are non-negative, the average is nonzero exactly when at least one
		// of the last ten samples was nonzero.
		float fMouseMovedRecently = (float)m_iSmoothingBufferRollingTotal / (float)k_iNumMouseSamplesInSmoothingBuffer;

		return (0.0f != fMouseMovedRecently);
	}

	void CBFromControllerManager_OnControllerWasConnected(PlatformLayer.SPL_ControllerID sController)
	{
		// Fills the slot's definition when a controller connects, after which
		// UpdateCurrentInputState starts polling that slot.
		m_acInputDefinitionsForUnityPads[sController.GetIndexIntoUnityJoystickArray()] = this.ControllerInputDefinitionManager.GetControllerInputDefinitionForControllerID(sController);
	}

	void Awake()
	{
		// Event handlers are only hooked up by the instance that survives as the singleton, so a
		// duplicate never polls.
		if (PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate(this))
		{
			PL_UpdateLast.Event_OnPostAwake									+= fnOnEvent_PostAwake;
			PL_UpdateFirst.Event_OnPreUpdate								+= fnOnEvent_PreUpdate;
			PLManager.Get().Event_OnLoadingStatusChanged					+= fnOnEvent_PLManagerLoadingStatusChanged;
		}
	}

	void fnOnEvent_PostAwake()
	{ 
		// The null check makes allocation happen once; the arrays are sized by the controller
		// manager's maximum simultaneous controllers, and every slot index from
		// GetIndexIntoUnityJoystickArray must fall below that.
		if (m_acInputDefinitionsForUnityPads == null)
		{
			PLManager.Get().IdentityManager.ControllerManager.Event_OnControllerWasConnected += CBFromControllerManager_OnControllerWasConnected;
			m_acInputDefinitionsForUnityPads = new PLI_ControllerInputDefinition[PLManager.Get().IdentityManager.ControllerManager.MaxSimultaneousControllers];

			m_aabInputButtonState_Current = new bool[m_acInputDefinitionsForUnityPads.Length, (int)EJoyPadButtons.RequiredArraySize];
			m_aabInputButtonState_Last = new bool[m_acInputDefinitionsForUnityPads.Length, (int)EJoyPadButtons.RequiredArraySize];
			m_aafInputAxisState_Current = new float[m_acInputDefinitionsForUnityPads.Length, (int)EJoyPadAxes.RequiredArraySize];
			m_aafInputAxisState_Last = new float[m_acInputDefinitionsForUnityPads.Length, (int)EJoyPadAxes.RequiredArraySize];
			m_aav2InputStickState_Current = new Vector2[m_acInputDefinitionsForUnityPads.Length, (int)EJoyPadSticks.RequiredArraySize];
			m_aav2InputStickState_Last = new Vector2[m_acInputDefinitionsForUnityPads.Length, (int)EJoyPadSticks.RequiredArraySize];

			m_abPadStateHasChangedSinceLastFrame = new bool[m_acInputDefinitionsForUnityPads.Length];
		}
	}

	

	void fnOnEvent_PLManagerLoadingStatusChanged(PLManager cPlatMan, PLManager.EGameLoadStatus eCurrentStatus, PLManager.EGameLoadStatus eLastStatus)
	{
		// Clearing both buffers on entering loading means nothing pressed before the load can
		// produce an edge afterwards; a button still held when polling resumes reads as newly
		// pressed, since last is false.
		if (eCurrentStatus == PLManager.EGameLoadStatus.Loading)
		{
			ResetAllInput();
		}
	}

	void fnOnEvent_PreUpdate() 
	{
		if (PLManager.Get().IsLoading())
		{
			//early out when routers for PreUpdate aren't active...also causes index out of bounds exceptions if continuing
			return;
		}

		//Make a copy of this frame so we can fill it with our new poll
		bool[,] aabStateTemp = m_aabInputButtonState_Last;
		// Swapping the references makes the previous current frame the new last frame and reuses
		// the old last buffer for this poll, avoiding an allocation or copy.
		m_aabInputButtonState_Last = m_aabInputButtonState_Current;
		m_aabInputButtonState_Current = aabStateTemp;

		float[,] aafStateTemp = m_aafInputAxisState_Last;
		m_aafInputAxisState_Last = m_aafInputAxisState_Current;
		m_aafInputAxisState_Current = aafStateTemp;

		Vector2[,] av2StateTemp = m_aav2InputStickState_Last;
		m_aav2InputStickState_Last = m_aav2InputStickState_Current;
		m_aav2InputStickState_Current = av2StateTemp;

		// Cleared before polling because UpdateCurrentInputState only ORs changes into these
		// flags.
		Array.Clear(m_abPadStateHasChangedSinceLastFrame, 0, m_abPadStateHasChangedSinceLastFrame.Length);

		UpdateCurrentInputState();

		// Called after polling so navigation sees this frame's values.
		UINavigation.OnInputManagerPreUpdate();
	}

	void ResetAllInput()
	{
		// Expects the arrays allocated in fnOnEvent_PostAwake; it zeroes both frames so every held
		// and edge query reads false.
		Array.Clear(m_aabInputButtonState_Current, 0, m_aabInputButtonState_Current.Length);
		Array.Clear(m_aabInputButtonState_Last, 0, m_aabInputButtonState_Last.Length);
		Array.Clear(m_aafInputAxisState_Current, 0, m_aafInputAxisState_Current.Length);
		Array.Clear(m_aafInputAxisState_Last, 0, m_aafInputAxisState_Last.Length);
		Array.Clear(m_aav2InputStickState_Current, 0, m_aav2InputStickState_Current.Length);
		Array.Clear(m_aav2InputStickState_Last, 0, m_aav2InputStickState_Last.Length);
		Array.Clear(m_abPadStateHasChangedSinceLastFrame, 0, m_abPadStateHasChangedSinceLastFrame.Length);
	}

	/// <summary>
	/// Array.Clear treats the 2D arrays as flat row-major storage, so one slot's row starts at slot
	/// times row length. Example: slot 2 clears buttons 56 to 83, axes 16 to 23 and sticks 6 to 8.
	/// </summary>
	void ResetInputForControllerID(PlatformLayer.SPL_ControllerID sController)
	{
		int iButtonSize = (int)EJoyPadButtons.RequiredArraySize;
		int iAxisSize = (int)EJoyPadAxes.RequiredArraySize;
		int iStickSize = (int)EJoyPadSticks.RequiredArraySize;

		int iUnityPadIndex = sController.GetIndexIntoUnityJoystickArray();

		int iDesiredIndex = iUnityPadIndex * iButtonSize;

		Array.Clear(m_aabInputButtonState_Current, iDesiredIndex, iButtonSize);
		Array.Clear(m_aabInputButtonState_Last, iDesiredIndex, iButtonSize);
		Array.Clear(m_aafInputAxisState_Current, iUnityPadIndex * iAxisSize, iAxisSize);
		Array.Clear(m_aafInputAxisState_Last, iUnityPadIndex * iAxisSize, iAxisSize);
		Array.Clear(m_aav2InputStickState_Current, iUnityPadIndex * iStickSize, iStickSize);
		Array.Clear(m_aav2InputStickState_Last, iUnityPadIndex * iStickSize, iStickSize);

		m_abPadStateHasChangedSinceLastFrame[iUnityPadIndex] = false;
	}

	void UpdateCurrentInputState()
	{
		// The mouse sample is taken here so GetMousePositionDelta reflects exactly one poll
		// interval; with no mouse-and-keyboard control the delta is zero and the buffer decays to
		// not moving.
		m_v2MousePos_Last = m_v2MousePos_Current;
		m_v2MousePos_Current = Input.mousePosition;
		MouseMovement_AddSampleToSmoothingBuffer(GetMousePositionDelta());

		// Refreshed before anything reads input this frame, so all gated queries agree on who
		// receives input.
		m_bAtLeastOneMessageDialogIsActive = PLManager.Get().GameFocusManager.PlatformLayerHasFocus();

		int iButtonSize = (int)EJoyPadButtons.RequiredArraySize;
		int iAxisSize = (int)EJoyPadAxes.RequiredArraySize;
		int iStickSize = (int)EJoyPadSticks.RequiredArraySize;

		for(int i = 0; i < m_acInputDefinitionsForUnityPads.Length; i++)
		{
			PLI_ControllerInputDefinition cPLCI = m_acInputDefinitionsForUnityPads[i];

			if(cPLCI != null)
			{
				for(int j = 0; j < iButtonSize; j++)
				{
					// Only slots that have a definition are written; held state comes from the
					// definition, axis and stick values arrive already deadzoned.
					m_aabInputButtonState_Current[i, j] = m_acInputDefinitionsForUnityPads[i].GetButtonInputDefinition((EJoyPadButtons)j).ButtonIsCurrentlyPressed();

					// Any single differing button, axis or stick marks the slot changed for this
					// frame.
					m_abPadStateHasChangedSinceLastFrame[i]	|= m_aabInputButtonState_Current[i,j] != m_aabInputButtonState_Last[i,j];
				}

				for(int j = 0; j < iAxisSize; j++)
				{
					m_aafInputAxisState_Current[i, j] = m_acInputDefinitionsForUnityPads[i].GetAxisInputDefinition((EJoyPadAxes)j).GetDeadzonedAxisValue();

					m_abPadStateHasChangedSinceLastFrame[i] |= m_aafInputAxisState_Current[i, j] != m_aafInputAxisState_Last[i, j];
				}

				for(int j = 0; j < iStickSize; j++)
				{
					m_aav2InputStickState_Current[i, j] = m_acInputDefinitionsForUnityPads[i].GetStickInputDefinition((EJoyPadSticks)j).GetDeadzonedStickValue();

					m_abPadStateHasChangedSinceLastFrame[i] |= m_aav2InputStickState_Current[i, j] != m_aav2InputStickState_Last[i, j];
				}
			}
		}

		// Runs after the per-slot loop because the auto-swap relies on this frame's change flags.
		Platform_UpdateCurrentInputState();
	}

	/// <summary>
	/// True if any button on the slot went from up to down between the previous poll and this one.
	/// </summary>
	bool Internal_AnyButtonHasJustBeenPressed(PlatformLayer.SPL_ControllerID sController)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();
		int iNumButtons = (int)EJoyPadButtons.RequiredArraySize;

		for (int i = 0; i < iNumButtons; i++)
		{
			if (!m_aabInputButtonState_Last[iUnityPadIndex, i] && m_aabInputButtonState_Current[iUnityPadIndex, i])
			{
				return true;
			}
		}

		return false;
	}

	bool Internal_ButtonIsPressed(PlatformLayer.SPL_ControllerID sController, EJoyPadButtons eButton)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eButton;

		return m_aabInputButtonState_Current[iUnityPadIndex,iRequestIndex];

	}

	bool Internal_ButtonHasJustBeenPressed(PlatformLayer.SPL_ControllerID sController, EJoyPadButtons eButton)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eButton;

		// Just pressed means up last poll and down now. Example: held for three frames gives true
		// on the first only; released means the reverse transition.
		return !m_aabInputButtonState_Last[iUnityPadIndex, iRequestIndex] && m_aabInputButtonState_Current[iUnityPadIndex,iRequestIndex];
	}

	bool Internal_ButtonHasJustBeenReleased(PlatformLayer.SPL_ControllerID sController, EJoyPadButtons eButton)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eButton;

		return m_aabInputButtonState_Last[iUnityPadIndex, iRequestIndex] && !m_aabInputButtonState_Current[iUnityPadIndex,iRequestIndex]; 
	}

	bool Internal_KeyIsPressed(PlatformLayer.SPL_ControllerID sController, KeyCode eUnityKeyCode)
	{
		// Keys belong only to the mouse-and-keys controller; any pad ID returns false. Unity's key
		// state is read directly, not from the polled arrays.
		if (!sController.IsValid() || !sController.IsMouseAndKeys())
		{
			return false;
		}

		return Input.GetKey(eUnityKeyCode);
	}

	bool Internal_KeyHasJustBeenPressed(PlatformLayer.SPL_ControllerID sController, KeyCode eUnityKeyCode)
	{
		if (!sController.IsValid() || !sController.IsMouseAndKeys())
		{
			return false;
		}

		return Input.GetKeyDown(eUnityKeyCode);
	}

	public bool Internal_KeyHasJustBeenReleased(PlatformLayer.SPL_ControllerID sController, KeyCode eUnityKeyCode)
	{
		if (!sController.IsValid() || !sController.IsMouseAndKeys())
		{
			return false;
		}

		return Input.GetKeyUp(eUnityKeyCode);
	}


	float Internal_GetAxis(PlatformLayer.SPL_ControllerID sController, EJoyPadAxes eAxis)
	{
		if (!sController.IsValid())
		{
			return 0.0f;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eAxis;

		return m_aafInputAxisState_Current[iUnityPadIndex, iRequestIndex];
	}

	bool Internal_HasJustMovedFromRest(PlatformLayer.SPL_ControllerID sController, EJoyPadAxes eAxis)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eAxis;

		// Exact float comparison, so rest is only a value of exactly 0.0f.
		return
		   	  m_aafInputAxisState_Current[iUnityPadIndex, iRequestIndex] != 0.0f
		   && 0.0f == m_aafInputAxisState_Last[iUnityPadIndex, iRequestIndex]
			;
	} 

	bool Internal_HasJustReturnedToRest(PlatformLayer.SPL_ControllerID sController, EJoyPadAxes eAxis)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eAxis;

		return
			   0.0f == m_aafInputAxisState_Current[iUnityPadIndex, iRequestIndex]
			&& 0.0f != m_aafInputAxisState_Last[iUnityPadIndex, iRequestIndex]
			;
	}

	Vector2 Internal_GetStick(PlatformLayer.SPL_ControllerID sController, EJoyPadSticks eStick)
	{
		if (!sController.IsValid())
		{
			return Vector2.zero;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eStick;

		return m_aav2InputStickState_Current[iUnityPadIndex, iRequestIndex];
	}

	bool Internal_HasJustMovedFromRest(PlatformLayer.SPL_ControllerID sController, EJoyPadSticks eStick)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eStick;

		// Unity's Vector2 equality is approximate, so vectors extremely close to zero still count
		// as rest.
		return
			Vector2.zero != m_aav2InputStickState_Current[iUnityPadIndex, iRequestIndex]
			&& Vector2.zero == m_aav2InputStickState_Last[iUnityPadIndex, iRequestIndex]
			;
	}

	bool Internal_HasJustReturnedToRest(PlatformLayer.SPL_ControllerID sController, EJoyPadSticks eStick)
	{
		if (!sController.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sController.GetIndexIntoUnityJoystickArray();

		int iRequestIndex = (int)eStick;

		return
			Vector2.zero == m_aav2InputStickState_Current[iUnityPadIndex, iRequestIndex]
			&& Vector2.zero != m_aav2InputStickState_Last[iUnityPadIndex, iRequestIndex]
			;
	}


//Controller usage tracking (input from ControllerID)
	bool Internal_ControllerStateHasChanged(PlatformLayer.SPL_ControllerID sControllerID)
	{
		if (!sControllerID.IsValid())
		{
			return false;
		}

		int iUnityPadIndex = (int)sControllerID.GetIndexIntoUnityJoystickArray();

		// Reflects only the most recent poll, so it is true for one frame after a change.
		return m_abPadStateHasChangedSinceLastFrame[iUnityPadIndex];
	}

	/// <summary>
	/// Off by default; when set, Platform_UpdateCurrentInputState may change the active identity's
	/// controller each poll.
	/// </summary>
	bool PC_m_bAutoSwapActiveControllerBetweenMouseAndKeysAndController = false;
	/// <summary>
	/// Written in OnGUI and read by the auto-swap to detect keyboard or mouse activity.
	/// </summary>
	bool PC_m_bLastGUIEventWasKeyboardOrMouse = false;

	public void PC_ActiveController_SetAutoSwapBetweenMouseAndKeysAndController(bool bPleaseAutoSwap)
	{
		PC_m_bAutoSwapActiveControllerBetweenMouseAndKeysAndController = bPleaseAutoSwap;
	}

	public bool PC_ActiveController_IsAutoSwappingBetweenMouseAndKeysAndController()
	{
		return PC_m_bAutoSwapActiveControllerBetweenMouseAndKeysAndController;
	}

	void OnGUI()
	{
		// Unity may call OnGUI several times per frame, so the flag reflects only the last event
		// processed.
		if (Event.current.isKey || Event.current.isMouse)
		{
			PC_m_bLastGUIEventWasKeyboardOrMouse = true;
		}
		else
		{
			PC_m_bLastGUIEventWasKeyboardOrMouse = false;
		}
	}

	

//Use these where PlatformLayer is presumed instead of delivered
	public bool Platform_Internal_NoActiveController_EngageButtonHasJustBeenPressed(PlatformLayer.SPL_ControllerID sController)
	{
		// Not gated by the dialog flag; callers decide whether a dialog or the title screen is
		// listening. Space only counts for the mouse-and-keys controller.
		return
			  Internal_ButtonHasJustBeenPressed(sController, EJoyPadButtons.Confirm)
		   || Internal_ButtonHasJustBeenPressed(sController, EJoyPadButtons.Start)
		   || Internal_KeyHasJustBeenPressed(sController, KeyCode.Space)
		   ;
	}

	bool Platform_HasMouseAndKeyboardInput()
	{
		// Whether mouse and keyboard are usable at all, independent of which controller is active.
		return PLManager.Get().IdentityManager.ControllerManager.HasMouseAndKeyboardControl;
	}

	PlatformLayer.SPL_ControllerID Platform_GetKeyboardControllerID()
	{
		return PlatformLayer.SPL_ControllerID.MouseAndKeys;
	}

	void Platform_UpdateCurrentInputState()
	{
		PlatformLayer.SPL_ControllerID sCurrentActiveController = PLManager.Get().ActiveController;
		// Does nothing unless an active controller exists and auto-swap is enabled.
		if (sCurrentActiveController.IsValid() && PC_m_bAutoSwapActiveControllerBetweenMouseAndKeysAndController)
		{
			
			// From mouse and keys, swaps to the first connected pad, in list order, whose state
			// changed this poll; the mouse-and-keys entry itself is skipped.
			if (sCurrentActiveController.IsMouseAndKeys())
			{
				PlatformLayer.SPL_ControllerID sNewController = PlatformLayer.SPL_ControllerID.Invalid;
				PLID_ControllerManager cControllerManager = PLManager.Get().IdentityManager.ControllerManager;
				UInt32 uiConnectedCount = cControllerManager.GetConnectedControllerCount();
				for (UInt32 i = 0; i < uiConnectedCount; i++)
				{
					PlatformLayer.SPL_ControllerID sController = cControllerManager.GetConnectedControllerIDAtIndexInList(i);
					if (Internal_ControllerStateHasChanged(sController) && !sController.IsMouseAndKeys())
					{
						sNewController = sController;
						break;
					}
				}

				if (sNewController.IsValid())
				{
					PLManager.Get().IdentityManager.PC_SwapControllerForActiveIdentity(sNewController);
				}
			}
			else
			{
				// From a pad, any key or mouse GUI event, wheel movement, or mouse movement within
				// the last ten polls swaps back to mouse and keys; because the movement window
				// spans ten polls, recent motion can trigger the swap after the mouse has stopped.
				bool bMouseInput = PC_m_bLastGUIEventWasKeyboardOrMouse || PLManager.Get().InputManager.GetMouseWheel() != 0.0f || PLManager.Get().InputManager.MouseIsMoving();
				if (bMouseInput)
				{
					PLManager.Get().IdentityManager.PC_SwapControllerForActiveIdentity(PlatformLayer.SPL_ControllerID.MouseAndKeys);
				}
			}
		}
	}

	[System.Diagnostics.Conditional("PL_EDITOR_INPUTMANAGER_INSTANT_CONTROLLER_DETECT")]
	public void EDITORONLY_ForceOnPostAwake()
	{
		
	}
}
