#if PL_DEVICE_FEATURE_USER_DATA_ACCESS
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class PLID_UserDataManager : MonoBehaviour
{

	public enum EActiveUserDataState
	{
		UnMounted,
		Mounted,
		Loaded,
		ErrorCheckUserDataState
	}

	// public properties
	public EActiveUserDataState ActiveUserDataState { private set; get; }

	// private properties
	private EState m_eState;
	private EState m_eState_Last;
	private float m_fLastOperationStartTime;
	private PLD_MessageDialog_Model m_cDialogModel_CorruptDataOnLoad;
	private PLD_MessageDialog_Model m_cDialogModel_InsufficientSpaceToSave;
	private PLD_MessageDialog_Model m_cDialogModel_CorruptDataOnSave;
	public float m_MinimumTimeForLoad = 1.0f;
	public float m_MinimumTimeForAutoSave = 1.0f;
	private PlatformLayer.SPL_UserID m_sIDOfUserOwningMountedData = PlatformLayer.SPL_UserID.Invalid;

	// public methods
	public bool StateIs(EState eCompare)
	{
		return (eCompare == m_eState);
	}

	public EState GetState()
	{
		return (m_eState);
	}

	public bool ActiveUserHasValidData()
	{
		return (EActiveUserDataState.Loaded == ActiveUserDataState);
	}

	public bool HasHadAnErrorAcquiringActiveUserSaveData()
	{
		switch (GetState())
		{
			case EState.Error_Mount:
			case EState.Error_CreatingDefaultSave:
			case EState.Error_CreatingDefaultSave_NoSpace:
			case EState.Error_Load:
			case EState.Error_OnLoad_DataCorrupted:
				{
					return (true);
				}
			default:
				{
					return (false);
				}
		}
	}

	public bool CanAttemptToSave()
	{
		switch (GetState())
		{
			case EState.Available:
			case EState.Error_Mount:
			case EState.Error_FoundNoSave:
			case EState.Error_CreatingDefaultSave:
			case EState.Error_CreatingDefaultSave_NoSpace:
			case EState.Error_Save:
			case EState.Error_Load:
			case EState.Error_OnLoad_DataCorrupted:
			case EState.Error_OnSave_DataCorrupted:
				{
					return (true);
				}
			default:
				{
					return (false);
				}
		}
	}

	public bool IsInAnErrorState()
	{
		switch (GetState())
		{
			case EState.Error_Mount:
			case EState.Error_FoundNoSave:
			case EState.Error_CreatingDefaultSave:
			case EState.Error_CreatingDefaultSave_NoSpace:
			case EState.Error_Save:
			case EState.Error_Load:
			case EState.Error_OnLoad_DataCorrupted:
			case EState.Error_OnSave_DataCorrupted:
				{
					return (true);
				}
			default:
				{
					return (false);
				}
		}
	}

	public void MountActiveUserData(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFail)
	{
		SetState(EState.MountRequested);
		m_sIDOfUserOwningMountedData = PLManager.Get().ActiveUser;
		Platform_MountActiveUserData(fnCBOnSuccess, fnCBOnFail);
	}

	public PlatformLayer.SPL_UserID GetIdOfUserOwningMountedData()
	{
		return (m_sIDOfUserOwningMountedData);
	}

	public void FindExistingSave(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnError)
	{
		SetState(EState.FindExistingSaveRequested);
		Platform_CheckForExistingSave(fnCBOnSuccess, fnCBOnError);
	}

	public void CreateDefaultSave(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFail)
	{
		CacheOperationStartTime();
		SetState(EState.DefaultSaveCreationRequested);
		Platform_CreateDefaultSave(fnCBOnSuccess, fnCBOnFail);
	}

	public void RequestSave(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFail)
	{
		CacheOperationStartTime();
		SetState(EState.SaveRequested);
		Platform_RequestSave(fnCBOnSuccess, fnCBOnFail);
	}

	public void RequestLoad(Action<PLID_UserDataManager, byte[]> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFail)
	{
		CacheOperationStartTime();
		SetState(EState.LoadRequested);
		Platform_RequestLoad(fnCBOnSuccess, fnCBOnFail);
	}


#region Unity

	void Awake()
	{
		if (true == PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLID_UserDataManager>(this))
		{
			ActiveUserDataState = EActiveUserDataState.UnMounted;
			Platform_OnAwake();
		}
		
	}

	// Use this for initialization
	void Start()
	{
		PL_LocalisationManager cLocalisationManager = PLManager.Get().LocalisationManager;

		string strLocKey_Notification = cLocalisationManager.GetLocalisedStringForStringID("IDTITLE_NOTIFICATION");
		string strLocKey_OK = cLocalisationManager.GetLocalisedStringForStringID("ID_OK");
		m_cDialogModel_InsufficientSpaceToSave = new PLD_MessageDialog_Model(CB_OnDialogClosed_CreateDefaultSave_NoSpace, strLocKey_Notification, cLocalisationManager.GetLocalisedStringForStringID("IDMSG_AUTOSAVE_NO_SPACE"), strLocKey_OK, 0);
		m_cDialogModel_CorruptDataOnLoad = new PLD_MessageDialog_Model(CB_OnDialogClosed_LoadError_DataCorrupt, strLocKey_Notification, cLocalisationManager.GetLocalisedStringForStringID("IDMSG_LOADINGSAVE_ERROR"), strLocKey_OK, 0);
		m_cDialogModel_CorruptDataOnSave = new PLD_MessageDialog_Model(CB_OnDialogClosed_SaveError_DataCorrupt, strLocKey_Notification, cLocalisationManager.GetLocalisedStringForStringID("IDMSG_AUTOSAVE_ERROR"), strLocKey_OK, 0);

		Platform_OnStart();
	}
	
	// Update is called once per frame
	void Update()
	{
		Platform_OnUpdate();

		EState eNextState = GetState();
		switch (GetState())
		{
			case EState.NoActiveUser:
				{
					PlatformLayer.SPL_UserID sActiveUser = PLManager.Get().ActiveUser;
					if (true == sActiveUser.IsValid())
					{
						// there is an active user, set that we do not have any for this active user
						eNextState = EState.NotAcquired;
					}
				}
				break;
			case EState.NotAcquired:
			case EState.Available:
				{
					if (IsFirstFrameOfState() == true)
					{// make sure no load & saving UI is being shown
						PLManager.Get().LoadAndSaveUI.HideAllUI();
					}
				}
				break;
			case EState.MountRequested:
				{
					
				}
				break;
			case EState.Mounting:
				{
					
				}
				break;
			case EState.SaveRequested:
				{
					PLManager.Get().LoadAndSaveUI.DisplayUI_Saving();
				}
				break;
			case EState.FindExistingSaveRequested:
				{
					
				}
				break;
			case EState.FindingExistingSave:
				{
					
				}
				break;
			case EState.DefaultSaveCreationRequested:
				{
					PLManager.Get().LoadAndSaveUI.DisplayUI_Saving();
				}
				break;
			case EState.CreatingDefaultSave:
				{
					
				}
				break;
			case EState.Saving:
				{
					
				}
				break;
			case EState.LoadRequested:
				{
					PLManager.Get().LoadAndSaveUI.DisplayUI_Loading();
				}
				break;
			case EState.Loading:
				{
					
				}
				break;
			case EState.Error_Mount:
			case EState.Error_FoundNoSave:
			case EState.Error_CreatingDefaultSave:
				{
					
				}
				break;
			case EState.Error_CreatingDefaultSave_NoSpace:
				{
					if (IsFirstFrameOfState() == true)
					{
						PLManager.Get().DialogManager.PushDialogOntoDisplayStackIfNotAlreadyInStack(m_cDialogModel_InsufficientSpaceToSave);
					}
				}
				break;
			case EState.Error_Save:
			case EState.Error_Load:
				{
					
				}
				break;
			case EState.Error_OnLoad_DataCorrupted:
				{
					if (IsFirstFrameOfState() == true)
					{
						PLManager.Get().DialogManager.PushDialogOntoDisplayStackIfNotAlreadyInStack(m_cDialogModel_CorruptDataOnLoad);
					}
				}
				break;
			case EState.Error_OnSave_DataCorrupted:
				{
					if (IsFirstFrameOfState() == true)
					{
						PLManager.Get().DialogManager.PushDialogOntoDisplayStackIfNotAlreadyInStack(m_cDialogModel_CorruptDataOnSave);
					}
				}
				break;
		}

		// ui clear-down
		if ((IsFirstFrameOfState() == true) && (IsAnErrorStateWhichTerminatesALoadOrSaveAttempt()))
		{
			PLManager.Get().LoadAndSaveUI.HideAllUI();
		}

		// check if we should update the ActiveUserDataState
		if (IsFirstFrameOfState() == true)
		{
			if (StateIs(EState.NoActiveUser) == true)
			{
				ActiveUserDataState = EActiveUserDataState.UnMounted;
			}
			else if (StateIs(EState.Available) == true)
			{
				if (LastStateWas(EState.Loading) == true)
				{
					ActiveUserDataState = EActiveUserDataState.Loaded;
				}
				else if (LastStateWas(EState.Mounting) == true)
				{
					ActiveUserDataState = EActiveUserDataState.Mounted;
				}
			}
			else if (IsInAnErrorState() == true)
			{
				ActiveUserDataState = EActiveUserDataState.ErrorCheckUserDataState;
			}
		}

		// Do a final check to see if we have no valid user.
				// This being tested could change in the process of this update having been called
				// This last check is here to prevent unforseen behaviours
				// i.e. one such bad behaviour:
						// This state for the script to change back to "EState.NoUser" would not respond to the
						// player being logged out during the updates operation, and as such we would be in an unidentified state (iw.e. EState.Loading)
						// if the state did update, we would be back in this again, and would deal with this condtion as intended
		if (StateIs(EState.NoActiveUser) == false)
		{
			if (PLManager.Get().ActiveUser.IsValid() == false)
			{
				m_sIDOfUserOwningMountedData = PlatformLayer.SPL_UserID.Invalid;
				eNextState = EState.NoActiveUser;
			}
		}

		// set any state wwe calculated in this update
		SetState(eNextState);
	}

	void OnDestroy()
	{
		if (this == PlatformLayer.Singleton<PLID_UserDataManager>.Instance)
		{
			Platform_OnDestroy();
			PlatformLayer.Singleton<PLID_UserDataManager>.DestroyBySettingToNull();
		}
	}

#endregion

#region Private Utility Functions

	private void SetState(EState eNewState)
	{
		m_eState_Last = m_eState;
		m_eState = eNewState;
	}

	private bool IsFirstFrameOfState()
	{
		return (m_eState_Last != m_eState);
	}

	private bool LastStateWas(EState eStateToCheck)
	{
		return (eStateToCheck == m_eState_Last);
	}

	private bool IsAnErrorStateWhichTerminatesALoadOrSaveAttempt()
	{
		switch (GetState())
		{
			case EState.Error_Mount:
			case EState.Error_FoundNoSave:
			case EState.Error_CreatingDefaultSave:
			case EState.Error_CreatingDefaultSave_NoSpace:
			case EState.Error_Save:
			case EState.Error_Load:
			case EState.Error_OnLoad_DataCorrupted:
			case EState.Error_OnSave_DataCorrupted:
				{
					return (true);
				}
			default:
				{
					return (false);
				}
		}
	}

	private void CacheOperationStartTime()
	{
		m_fLastOperationStartTime = Time.unscaledTime;
	}

	private bool MinimumTimeForLoadHasPassed()
	{
		return ((Time.unscaledTime - m_fLastOperationStartTime) > m_MinimumTimeForLoad);
	}

	private bool MinimumTimeForAutoSaveHasPassed()
	{
		return ((Time.unscaledTime - m_fLastOperationStartTime) > m_MinimumTimeForAutoSave);
	}

	private void CB_OnDialogClosed_CreateDefaultSave_NoSpace(PLD_MessageDialog_Model cDialogModel, PLUI_MessageDialog_View.EButtonPressResult eButtonPressed)
	{
		if (Event_OnDialogClosed_CreateDefaultSave_NoSpace != null)
		{
			Event_OnDialogClosed_CreateDefaultSave_NoSpace(cDialogModel, eButtonPressed);
		}
	}

	private void CB_OnDialogClosed_LoadError_DataCorrupt(PLD_MessageDialog_Model cDialogModel, PLUI_MessageDialog_View.EButtonPressResult eButtonPressed)
	{
		if (Event_OnDialogClosed_LoadError_DataCorrupt != null)
		{
			Event_OnDialogClosed_LoadError_DataCorrupt(cDialogModel, eButtonPressed);
		}
	}

	private void CB_OnDialogClosed_SaveError_DataCorrupt(PLD_MessageDialog_Model cDialogModel, PLUI_MessageDialog_View.EButtonPressResult eButtonPressed)
	{
		if (Event_OnDialogClosed_SaveError_DataCorrupt != null)
		{
			Event_OnDialogClosed_SaveError_DataCorrupt(cDialogModel, eButtonPressed);
		}
	}

	[System.Diagnostics.Conditional("PL_DEBUG")]
	private void PL_DEBUG_CheckForUserRequestingAutosaveToBeDeleted()
	{
	}

#endregion

#region Events
	// Events
	public event PLD_MessageDialog_Model.delOnDialogClosedCallback Event_OnDialogClosed_CreateDefaultSave_NoSpace = null;
	public event PLD_MessageDialog_Model.delOnDialogClosedCallback Event_OnDialogClosed_LoadError_DataCorrupt = null;
	public event PLD_MessageDialog_Model.delOnDialogClosedCallback Event_OnDialogClosed_SaveError_DataCorrupt = null;
#endregion

#region Platform
	// Platform

	private void Platform_OnAwake()
	{

	}

	private void Platform_OnStart()
	{

	}

	private void Platform_OnUpdate()
	{

	}

	private void Platform_OnDestroy()
	{

	}

	private void Platform_MountActiveUserData(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		StartCoroutine(CoMountUserData(fnCBOnSuccess, fnCBOnFailure));
	}

	private void Platform_CheckForExistingSave(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		StartCoroutine(CoFindExistingData(fnCBOnSuccess, fnCBOnFailure));
	}

	private void Platform_CreateDefaultSave(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		StartCoroutine(CoCreateDefaultSaveData(fnCBOnSuccess, fnCBOnFailure));		
	}

	private void Platform_RequestSave(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		StartCoroutine(CoSaveData(fnCBOnSuccess, fnCBOnFailure));
	}

	private void Platform_RequestLoad(Action<PLID_UserDataManager, byte[]> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		StartCoroutine(CoLoadData(fnCBOnSuccess, fnCBOnFailure));
	}

	private IEnumerator CoMountUserData(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		string strPlatformSavePath = PLManager.Get().GameSpecific.VPlatformPC_GetSavePath();

		yield return null;
         
		// check we are active user
		PlatformLayer.SPL_UserID sActiveUser = PLManager.Get().ActiveUser;
		if (true != sActiveUser.IsValid())
		{
			fnCBOnFailure(this);
			yield break;
		}

		SetState(EState.Mounting);

		yield return null;

		bool bDirectoryWasMounted = false;
		try
		{
			if (false == Directory.Exists(strPlatformSavePath))
			{
				Directory.CreateDirectory(strPlatformSavePath);
			}

			bDirectoryWasMounted = true;
		}
		catch (IOException e) {}
		catch (UnauthorizedAccessException e) {}

		bool bSaveWasMounted = false;
		if (true == bDirectoryWasMounted)
		{
			string strMountFile = Path.Combine(strPlatformSavePath, "Save.Mount");
			try
			{
				using (FileStream cFStream = File.Open(strMountFile, FileMode.Create, FileAccess.Write))
				{
					cFStream.WriteByte((byte)42);
					cFStream.Close();

					bSaveWasMounted = true;
				}
			}
			catch (IOException e) {}
			catch (UnauthorizedAccessException e) {}
		}

		// call success
		if (true == bSaveWasMounted)
		{
			SetState(EState.Available);
			fnCBOnSuccess(this);
		}
		// call failure
		else
		{
			SetState(EState.Error_Mount);
			fnCBOnFailure(this);
		}
	}

	private IEnumerator CoFindExistingData(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		string strPlatformSaveFile = Path.Combine(PLManager.Get().GameSpecific.VPlatformPC_GetSavePath(), PLManager.Get().GameSpecific.VPlatformPC_GetSaveFileName());

		yield return null;

		SetState(EState.FindingExistingSave);

		yield return null;

		// attempt to find a save
		if (true == File.Exists(strPlatformSaveFile))
		{
			// call success
			SetState(EState.Available);
			fnCBOnSuccess(this);
		}
		else
		{
			// call failure
			SetState(EState.Error_FoundNoSave);
			fnCBOnFailure(this);
		}
	}

	private IEnumerator CoCreateDefaultSaveData(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		string strPlatformSaveFile = Path.Combine(PLManager.Get().GameSpecific.VPlatformPC_GetSavePath(), PLManager.Get().GameSpecific.VPlatformPC_GetSaveFileName());

		yield return null;
		yield return null;

		SetState(EState.CreatingDefaultSave);

		yield return null;

		byte[] au8DefaultSaveData = PLManager.Get().GameSpecific.GetDefaultSaveData();

		bool bFileWasWrittenOk = false;
		try
		{
			using (FileStream cOStream = File.Open(strPlatformSaveFile, FileMode.Create, FileAccess.Write))
			{
				cOStream.Write(au8DefaultSaveData, 0, au8DefaultSaveData.Length);
				cOStream.Close();

				bFileWasWrittenOk = true;
			}
		}
		catch (IOException e) {}
		catch (UnauthorizedAccessException e) {}

		// while minimum time for save hasnt passed 
		while (false == MinimumTimeForAutoSaveHasPassed())
		{
			// yield
			yield return null;
		}

		// call success
		if (true == bFileWasWrittenOk)
		{
			SetState(EState.Available);
			fnCBOnSuccess(this);
		}
		// call failure
		else
		{
			SetState(EState.Error_CreatingDefaultSave);
			fnCBOnFailure(this);
		}
	}

	private IEnumerator CoSaveData(Action<PLID_UserDataManager> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		string strPlatformSaveFile = Path.Combine(PLManager.Get().GameSpecific.VPlatformPC_GetSavePath(), PLManager.Get().GameSpecific.VPlatformPC_GetSaveFileName());

		yield return null;

		SetState(EState.Saving);

		yield return null;

		byte[] au8SaveData = PLManager.Get().GameSpecific.GetCurrentSaveData();

		bool bFileWasWrittenOk = false;
		try
		{
			using (FileStream cOStream = File.Open(strPlatformSaveFile, FileMode.Create, FileAccess.Write))
			{
				cOStream.Write(au8SaveData, 0, au8SaveData.Length);

				bFileWasWrittenOk = true;
			}
		}
		catch (IOException e) {}
		catch (UnauthorizedAccessException e) {}

		// while minimum time for save hasnt passed 
		while (false == MinimumTimeForAutoSaveHasPassed())
		{
			// yield
			yield return null;
		}

		// call success
		if (true == bFileWasWrittenOk)
		{
			SetState(EState.Available);
			fnCBOnSuccess(this);
		}
		// call failure
		else
		{
			SetState(EState.Error_Save);
			fnCBOnFailure(this);
		}
	}

	private IEnumerator CoLoadData(Action<PLID_UserDataManager, byte[]> fnCBOnSuccess, Action<PLID_UserDataManager> fnCBOnFailure)
	{
		string strPlatformSaveFile = Path.Combine(PLManager.Get().GameSpecific.VPlatformPC_GetSavePath(), PLManager.Get().GameSpecific.VPlatformPC_GetSaveFileName());

		yield return null;

		SetState(EState.Loading);

		yield return null;

		int iLengthOfSave = -1;
		int iNumBytesRead = 0;
		byte[] au8LoadedData = null;
		try
		{
			using (FileStream cOStream = File.Open(strPlatformSaveFile, FileMode.Open, FileAccess.Read))
			{
				iLengthOfSave = (int)(cOStream.Length);
				au8LoadedData = new byte[iLengthOfSave];

				iNumBytesRead = cOStream.Read(au8LoadedData, 0, iLengthOfSave);
			}
		}
		catch (IOException e) { }
		catch (UnauthorizedAccessException e) { }

		// while minimum time for save hasnt passed 
		while (false == MinimumTimeForLoadHasPassed())
		{
			// yield
			yield return null;
		}

		// call success
		if (iLengthOfSave == iNumBytesRead)
		{
			PLManager.Get().GameSpecific.SaveDataWasLoaded(au8LoadedData);
			SetState(EState.Available);
			ActiveUserDataState = EActiveUserDataState.Loaded;
			fnCBOnSuccess(this, au8LoadedData);
		}
		// call failure
		else
		{
			SetState(EState.Error_Load);
			fnCBOnFailure(this);
		}
	}

#endregion



#region Testing and Development Mode Only
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void EDITORONLY_ForceSynchronousLoadOfUserData()
	{

	}
#endregion

#region Declarations
	public enum EState
	{
		NoActiveUser,
		NotAcquired,
		MountRequested,
		Mounting,
		Available,
		FindExistingSaveRequested,
		FindingExistingSave,
		DefaultSaveCreationRequested,
		CreatingDefaultSave,
		SaveRequested,
		Saving,
		LoadRequested,
		Loading,
		Error_Mount,
		Error_FoundNoSave,
		Error_CreatingDefaultSave,
		Error_CreatingDefaultSave_NoSpace,
		Error_Save,
		Error_Load,
		Error_OnLoad_DataCorrupted,
		Error_OnSave_DataCorrupted
	}
#endregion
}
#endif
