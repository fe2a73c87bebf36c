/*
 * Finishes a scene after it loads by switching on every DelayedEnabler under this object a few at
 * a time, and by waiting for registered behaviours to report a set number of ticks. Start collects
 * the enablers and runs a coroutine that activates them in order. Behaviours register with
 * addBehaviourToWaitFor and report progress through setTickForBehaviour. Update switches the
 * status to AllObjectsEnabled once both parts are done, and SceneLoadingTracker reads that status
 * and the combined proportion.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenePostLoadInitManager : MonoBehaviour 
{
	public enum EStatus
	{
		Enabling = 0,
		AllObjectsEnabled,
	}

	private const float k_fMaxTimePerChunkOfManagedObjects = 0.1f;

	public static ScenePostLoadInitManager Instance{ get{ return PlatformLayer.Singleton<ScenePostLoadInitManager>.Instance; } }
	public EStatus CurrentStatus{ get; private set; }
	private class SBehaviourLoadCount
	{
		public int totalTicksToLoad;
		public int totalTicksLoaded;

		public SBehaviourLoadCount(int totalTicks)
		{
			totalTicksToLoad = totalTicks;
			totalTicksLoaded = 0;
		}
	}

	private Dictionary<MonoBehaviour, SBehaviourLoadCount> behavioursToWaitFor = new Dictionary<MonoBehaviour, SBehaviourLoadCount>();

	bool m_bBehaviourAdded;
	private int m_iIndexOfNextObjectToEnable;
	private DelayedEnabler[] m_aDelayedEnablers;


	public bool HasFinishedEnabling()
	{
		return EStatus.AllObjectsEnabled == CurrentStatus;
	}

	public int ManagedObjectsEnabledSoFar()
	{
		return m_iIndexOfNextObjectToEnable;
	}

	/// <summary>
	/// Averages the enabler proportion with the behaviour proportion, each counting as complete
	/// when empty. Example: 5 of 10 enablers gives 0.5, and behaviours at 2/4 and 4/4 give 0.75, so
	/// the result is 0.625.
	/// </summary>
	public float GetInitialisationCompletionProportion()
	{
		float objectsToLoadProportion = Instance.ManagedObjectTotal() <= 0 ? 1.0f : 
			(float)Instance.ManagedObjectsEnabledSoFar() / (float) Instance.ManagedObjectTotal();

		return Mathf.Clamp01( (objectsToLoadProportion + getBehaviourLoadedProportion()) / 2.0f);
	}

	public int ManagedObjectTotal()
	{
		if( null != m_aDelayedEnablers )
		{
			return m_aDelayedEnablers.Length;
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Registering the same behaviour again replaces its entry and resets its tick count to zero.
	/// The flag records that at least one behaviour exists, which Update requires before finishing.
	/// </summary>
	public void addBehaviourToWaitFor(MonoBehaviour behav, int totalToWaitFor)
	{
		m_bBehaviourAdded = true;
		behavioursToWaitFor[behav] = new SBehaviourLoadCount(totalToWaitFor);
	}


	/// <summary>
	/// Ticks from unregistered behaviours are ignored, and ticks are not capped at the total.
	/// </summary>
	public void setTickForBehaviour(MonoBehaviour behav)
	{
		if(behavioursToWaitFor.ContainsKey(behav))
		{
			behavioursToWaitFor[behav].totalTicksLoaded += 1;
		}
	}
	
	/// <summary>
	/// Returns the mean of each behaviour's loaded-to-total ratio, or 1 when none are registered.
	/// </summary>
	public float getBehaviourLoadedProportion()
	{
		float proportionSum = 0.0f;
		int numEntries = 0;
		List<MonoBehaviour> behaviourList = new List<MonoBehaviour>(behavioursToWaitFor.Keys);
		foreach(MonoBehaviour behav in behaviourList)
		{
			numEntries += 1;
			proportionSum += ((float)behavioursToWaitFor[behav].totalTicksLoaded / (float)behavioursToWaitFor[behav].totalTicksToLoad);
		}
		
		if( numEntries <= 0 )
		{
			return 1.0f;
		}
		else
		{
			return proportionSum / ((float)numEntries);
		}
	}


	/// <summary>
	/// Stops at the first behaviour still short of its total; returns true when none are
	/// registered.
	/// </summary>
	public bool checkAllBehaviourTicksComplete()
	{
		bool allGood = true;
		List<MonoBehaviour> behaviourList = new List<MonoBehaviour>(behavioursToWaitFor.Keys);
		foreach(MonoBehaviour behav in behaviourList)
		{
			if(behavioursToWaitFor[behav].totalTicksLoaded < behavioursToWaitFor[behav].totalTicksToLoad)
			{
				allGood = false;
				break;
			}
		}
		return allGood;
	}

	void Awake()
	{
		if( PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<ScenePostLoadInitManager>(this) )
		{
			CurrentStatus = EStatus.Enabling;
			m_iIndexOfNextObjectToEnable = 0;
		}
	}

	void Start() 
	{
		m_aDelayedEnablers = GetAllDelayedEnablersInScene();

		StartCoroutine( CO_EnableAllManagedObjectsAsync() );
	}

	// MonoBehaviour has no 'isBeingDestroyed' flag...
	void OnDestroy()
	{
		// Only the registered instance clears the singleton, so destroying a duplicate leaves the
		// live one in place.
		if( Instance == this )
		{
			PlatformLayer.Singleton<ScenePostLoadInitManager>.DestroyBySettingToNull();
		}
	}
	
	void Update()
	{
		if (CurrentStatus != EStatus.AllObjectsEnabled) {
			// Needs all enablers activated, all behaviour totals reached and at least one
			// behaviour registered; with none registered the status stays Enabling.
			if (ManagedObjectsEnabledSoFar () >= ManagedObjectTotal () &&
			    checkAllBehaviourTicksComplete () 
				&& m_bBehaviourAdded
			    )
			{
				CurrentStatus = EStatus.AllObjectsEnabled;
			}
		}
	}

	private DelayedEnabler[] GetAllDelayedEnablersInScene()
	{
		// Passing true includes components on inactive children.
		return GetComponentsInChildren<DelayedEnabler>( true );
	}

	private DelayedEnabler GetNextObjectToEnable()
	{
		// Returns the current entry and advances the index, which also serves as the count enabled
		// so far.
		return m_aDelayedEnablers[ m_iIndexOfNextObjectToEnable++ ];
	}

	private System.Collections.IEnumerator CO_EnableAllManagedObjectsAsync()
	{
		float fEnablingChunkStartTime = Time.realtimeSinceStartup;

		while( ManagedObjectsEnabledSoFar() < ManagedObjectTotal() )
		{
			DelayedEnabler cNextInList = GetNextObjectToEnable();
			cNextInList.gameObject.SetActive( true );

			// The time check comes after each activation, so every frame enables at least one
			// object before yielding, and the chunk timer restarts when the coroutine resumes.
			if( Time.realtimeSinceStartup - fEnablingChunkStartTime > k_fMaxTimePerChunkOfManagedObjects )
			{
				yield return null;
				fEnablingChunkStartTime = Time.realtimeSinceStartup;
			}
		}
	}


	[System.Diagnostics.Conditional( "LOCAL_DEBUG_LOG" )]
	private void DEBUGLOG( string strLogMe )
	{
	}
}
