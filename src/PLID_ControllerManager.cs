/*
 * A MonoBehaviour singleton that keeps a list of connected controllers, built from Unity's
 * joystick names plus a mouse-and-keys entry. Each FromPLManager_Update call rebuilds the list,
 * compares it with the previous one and raises connect or disconnect events for the difference.
 * The count, index and type-name getters all read the current list.
 */
using PlatformLayer;
using System;
using System.Collections.Generic;
using UnityEngine;


public class PLID_ControllerManager : MonoBehaviour
{
	//---------------------------------------------------------------------
	//	Constants

	const int k_MaxConnectedControllers = 16;


	//---------------------------------------------------------------------
	//	Properties

	public bool										HasMouseAndKeyboardControl			{ get; private set; }
	/// <summary>
	/// Set to 5 in Awake, which counts the mouse-and-keys entry.
	/// </summary>
	public int										MaxSimultaneousControllers			{ get; private set; }


	//---------------------------------------------------------------------
	//	Public

	public delegate void delOnControllerConnectionChanged( SPL_ControllerID cControllerID );


	/// <summary>
	/// The count includes the mouse-and-keys entry.
	/// </summary>
	public uint GetConnectedControllerCount()
	{
		return (uint)m_lstConnectedControllers.Count;
	}


	/// <summary>
	/// Order is joysticks by ascending Unity index, then mouse and keys. An index at or past the
	/// count throws from the List indexer.
	/// </summary>
	public SPL_ControllerID GetConnectedControllerIDAtIndexInList(uint uIndex)
	{
		return m_lstConnectedControllers[(int)uIndex];
	}


	public String GetConnectedControllerTypeName( SPL_ControllerID sControllerID )
	{
		return Platform_GetControllerTypeNameFromID( sControllerID );
	}


	//---------------------------------------------------------------------
	//	Events

	public event delOnControllerConnectionChanged	Event_OnControllerWasConnected;
	/// <summary>
	/// Both events pass the controller ID and fire only from FromPLManager_Update.
	/// </summary>
	public event delOnControllerConnectionChanged	Event_OnControllerWasDisconnected;


	//---------------------------------------------------------------------
	//	Public unity hooks

	// Use this for initialization
	void Awake()
	{
		// Only when the helper returns true are the properties set and platform setup run.
		if( PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLID_ControllerManager>( this ) )
		{
			MaxSimultaneousControllers = k_Platform_iMaxSimultaneousControllers;
			HasMouseAndKeyboardControl = k_Platform_bHasMouseAndKeyboard;

			Platform_OnAwake();
		}
	}


	void Start()
	{
	}


	public void FromPLManager_Update( bool bForceFullValidation )
	{
		// The two lists are swapped rather than reallocated. The old current list becomes the
		// previous one, and the older buffer is cleared and refilled, so Clear must follow the
		// swap.
		List<SPL_ControllerID> lstControllersWhichWereListedLastUpdate = m_lstConnectedControllers_Last;
		m_lstConnectedControllers_Last = m_lstConnectedControllers;
		m_lstConnectedControllers = lstControllersWhichWereListedLastUpdate;
		m_lstConnectedControllers.Clear();
		Platform_PopulateCurrentConnectedControllers( m_lstConnectedControllers );
	
		
		// If the count did not change, both scans are skipped unless bForceFullValidation is set.
		int iControllerCountChange = m_lstConnectedControllers.Count - m_lstConnectedControllers_Last.Count;
		if( iControllerCountChange > 0  ||  bForceFullValidation )
		{
			//	One or more new controllers connected			

			for( int iNewController = 0; iNewController < m_lstConnectedControllers.Count; iNewController++ )
			{
				// Any ID absent from the previous list counts as newly connected.
				if( !m_lstConnectedControllers_Last.HasInIt( m_lstConnectedControllers[ iNewController ] ) )
				{									
					if( Event_OnControllerWasConnected != null )
					{
						Event_OnControllerWasConnected( m_lstConnectedControllers[ iNewController ] );
					}
				}
			}
		}

		if( iControllerCountChange < 0  ||  bForceFullValidation )
		{
			//	One or more controllers disconnected

			for( int iRemovedController = 0; iRemovedController < m_lstConnectedControllers_Last.Count; iRemovedController++ )
			{
				// Any previous ID missing from the rebuilt list counts as disconnected.
				if( !m_lstConnectedControllers.HasInIt( m_lstConnectedControllers_Last[ iRemovedController ] )  &&  (Event_OnControllerWasDisconnected != null) )
				{			
					Event_OnControllerWasDisconnected( m_lstConnectedControllers_Last[ iRemovedController ] );
				}
			}
		}
	}


	//---------------------------------------------------------------------
	//	Public editor hooks
	//
	[Tooltip( "[EDITOR ONLY] tick this to simulate no controllers" )]
	public bool m_ForceNoControllers;

	[Tooltip( "[EDITOR ONLY] tick/un-tick to simulate active controller disconnect" )]
	public bool m_ToggleThisToSimulateActiveControllerDisconnect;
	

	//---------------------------------------------------------------------
	//	Private

	void Platform_OnAwake()
	{
	}


	void Platform_PopulateCurrentConnectedControllers( List<SPL_ControllerID> lstCurrentControllerListToPopulate )
	{
		string[] joystickNames = Input.GetJoystickNames();

		// With a limit of 5 this reads at most 4 joystick slots. For example, if Unity lists 6
		// names, indices 4 and 5 are ignored.
		int iJoystickCount = Mathf.Min( joystickNames.Length, k_Platform_iMaxSimultaneousControllers - 1 ); // Maximum joysticks is max controllers supported minus mouse and keys.
		for( int iJoystick = 0; iJoystick < iJoystickCount; iJoystick++ )
		{	
			// Empty names are skipped, but each ID keeps its array index, so IDs can have gaps
			// such as 0 and 2.
			if( joystickNames[ iJoystick ] != String.Empty )
			{
				lstCurrentControllerListToPopulate.Add( new SPL_ControllerID( iJoystick ) );
			}
		}


		// Mouse and keys is always added last, so the list holds at most 5 entries.
		if( k_Platform_bHasMouseAndKeyboard )
		{
			// ADD MOUSE AND KEYBOARD
			lstCurrentControllerListToPopulate.Add( SPL_ControllerID.MouseAndKeys );
		}
	}


	String Platform_GetControllerTypeNameFromID( SPL_ControllerID sController )
	{
		if( sController.IsMouseAndKeys() )
		{
			return "Mouse and Keys";
		}

		// ASSUMPTION : That controller[ 0 ]'s entry (index zero) is pad one, and so on up to the last device.
		String[] joystickNames = Input.GetJoystickNames();
		// Looks up Unity's joystick name array directly by the index the ID gives.
		return joystickNames[ sController.GetIndexIntoUnityJoystickArray() ];
	}


	/// <summary>
	/// Because of Conditional, calls to this are compiled out unless that symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional( "PL_EDITOR_CONTROLLERMANAGER_INSTANT_CONTROLLER_DETECT" )]
	public void EDITORONLY_PopulateControllers()
	{
	}


	/// <summary>
	/// Calls are compiled out unless the mock-console symbol is defined. When compiled in, it only
	/// clears the ticked-last-frame flag.
	/// </summary>
	[System.Diagnostics.Conditional( "PL_DEBUG_CONTROLLERMANAGER_MOCK_CONSOLE_BEHAVIOUR" )]
	void PL_DEBUG_HandleSimulatedPadDisconnect( List<SPL_ControllerID> lstControllersToModify )
	{
		if( m_bToggleThisToSimulateActiveControllerDisconnect_TickedLastFrame )
		{
			m_bToggleThisToSimulateActiveControllerDisconnect_TickedLastFrame = false;
		}
	}
	

	/// <summary>
	/// Constant true, so the mouse-and-keys entry is always present.
	/// </summary>
	const bool k_Platform_bHasMouseAndKeyboard = true;

	// Raise this to allow potentially more controllers than the platform could support in theory (for testing blank package logic.)
	const int k_Platform_iMaxSimultaneousControllers = 5;

	// Controller Management
	public const int k_iIndexOfKeyboardController = 4;

	bool m_bToggleThisToSimulateActiveControllerDisconnect_TickedLastFrame;

	/// <summary>
	/// Both buffers are preallocated with capacity 16.
	/// </summary>
	List<SPL_ControllerID> m_lstConnectedControllers			= new List<SPL_ControllerID>( k_MaxConnectedControllers );
	List<SPL_ControllerID> m_lstConnectedControllers_Last		= new List<SPL_ControllerID>( k_MaxConnectedControllers );
}
