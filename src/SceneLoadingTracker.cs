/*
 * Polls every frame to classify the game as not loading, loading a networked scene, or
 * initialising a freshly loaded scene, and publishes a progress proportion for each phase. Loading
 * is detected by reading NetworkManager's private static async operation through reflection, while
 * initialising comes from ScenePostLoadInitManager. Status changes raise
 * Event_OnSceneLoadingStatusChanged and tell PLManager when loading begins or ends.
 */
using UnityEngine;
using System.Reflection;
using UnityEngine.Networking;

public class SceneLoadingTracker : MonoBehaviour 
{
	public enum ESceneLoadingStatus
	{
		NotLoading = 0,
		Loading,
		Initialising,
	}

	public delegate void DelOnSceneLoadingStatusChanged(
		SceneLoadingTracker cInstance, 
		ESceneLoadingStatus eCurrent,
		ESceneLoadingStatus eLast);
	public event DelOnSceneLoadingStatusChanged Event_OnSceneLoadingStatusChanged;

	/// <summary>
	/// AsyncOperation progress stops rising at 0.9 until the scene activates, so progress is
	/// divided by this value to span 0 to 1.
	/// </summary>
	private const float k_fMaxReportedAsyncLoadingOpProgress = 0.9f;

	public static SceneLoadingTracker Instance{ get{ return PlatformLayer.Singleton<SceneLoadingTracker>.Instance; } }
	public ESceneLoadingStatus SceneLoadingStatus{ get; private set; }
	public float SceneLoadProportion{ get; private set; }
	public float SceneInitialiseProportion{ get; private set; }

	private FieldInfo m_finfoNetManBase_s_LoadingSceneAsync;
	private ESceneLoadingStatus m_eSceneLoadingStatus_Last;

	void Awake()
	{
		// Only the surviving singleton persists across scene loads and looks up the field; a
		// duplicate leaves the FieldInfo unset.
		if( PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<SceneLoadingTracker>(this) )
		{
			//Do NOT destroy on load. D'oh.
			DontDestroyOnLoad( gameObject );

			// get this bastard 
			m_finfoNetManBase_s_LoadingSceneAsync = typeof( NetworkManager ).GetField(
				"s_LoadingSceneAsync", 
				BindingFlags.Static | BindingFlags.NonPublic );
		}
		else
		{
			Debug.LogWarning( "If you see this in the editor when using MainMenu and PL_EditorScene you have nothing to worry about" );
			Debug.LogWarning( "if you see this any *other* time than returning to the main menu or multiplayer menu in a build please find out why :)" );
		}
	}

	void Update()
	{
		// Reads the static field with a null target; a non-null operation means a scene is
		// currently loading.
		AsyncOperation cLoadingAsyncOp = (AsyncOperation) m_finfoNetManBase_s_LoadingSceneAsync.GetValue( null );

		// Status is recomputed from scratch each frame, and the previous value is kept for change
		// detection.
		m_eSceneLoadingStatus_Last = SceneLoadingStatus;
		SceneLoadingStatus = ESceneLoadingStatus.NotLoading;
		if( null != cLoadingAsyncOp )
		{
			SceneLoadingStatus = ESceneLoadingStatus.Loading;
		}
		else if( null != ScenePostLoadInitManager.Instance && !ScenePostLoadInitManager.Instance.HasFinishedEnabling() )
		{
			SceneLoadingStatus = ESceneLoadingStatus.Initialising;
		}

		switch( SceneLoadingStatus )
		{
		case ESceneLoadingStatus.Loading:
		{
			// Example: progress 0.45 gives 0.5, and 0.9 gives 1.
			SceneLoadProportion = Mathf.Clamp01( cLoadingAsyncOp.progress / k_fMaxReportedAsyncLoadingOpProgress );
			
			break;
		}
		
		case ESceneLoadingStatus.Initialising:
		{
			SceneInitialiseProportion = ScenePostLoadInitManager.Instance.GetInitialisationCompletionProportion();

			break;
		}
		
		default:
		{ 
			SceneLoadProportion = 0.0f;
			SceneInitialiseProportion = 0.0f; 

			break;
		}
		}

		if( m_eSceneLoadingStatus_Last != SceneLoadingStatus )
		{
			if( null != Event_OnSceneLoadingStatusChanged )
			{
				Event_OnSceneLoadingStatusChanged( this, SceneLoadingStatus, m_eSceneLoadingStatus_Last );
			}

			// Moves between Loading and Initialising raise the event but do not inform PLManager;
			// only leaving or returning to NotLoading does.
			if( ESceneLoadingStatus.NotLoading == m_eSceneLoadingStatus_Last &&
			    ESceneLoadingStatus.NotLoading != SceneLoadingStatus )
			{
				PLManager.Get().FromGame_InformLoadingStarted();
			}
			else if( ESceneLoadingStatus.NotLoading != m_eSceneLoadingStatus_Last &&
			         ESceneLoadingStatus.NotLoading == SceneLoadingStatus )
			{
				PLManager.Get().FromGame_InformLoadingStopped();
			}
		}
	}

	/// <summary>
	/// Calls to this method compile away unless LOCAL_DEBUG_LOG is defined.
	/// </summary>
	[System.Diagnostics.Conditional( "LOCAL_DEBUG_LOG" )]
	private void DEBUGLOG( string strLogMe )
	{
	}
}
