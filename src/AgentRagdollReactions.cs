using UnityEngine;

/// <summary>
/// While sphereActive, the object mirrors its position into the register's sphere at sphIndex every
/// frame. Once hidden on a path, slowUpdate moves that sphere instead.
/// </summary>
[System.Serializable]
public class CivilianBoundingSphere: MonoBehaviour {

	public const float timeToWaitInBetweenUses = 2.0f;

	public bool sphereActive;
	public int sphIndex;
	public bool isOnPath;
	public NavMeshPath path;
	public float timeSinceHidden;
	public AgentPathing civPathing;

	private void Awake(){
		civPathing = GetComponent<AgentPathing>();
	}	

	/// <summary>
	/// Activating here makes Update start writing positions to this index.
	/// </summary>
	public void setSphereIndex(int index){
		sphereActive = true;
		sphIndex = index;
	}

	private void Update(){

		if (sphereActive) {
			CivilianRegister.shared.moveSphereAtIndex (sphIndex, transform.position);	
		}

	}

	[ContextMenu("debugSpherePosition")]
	public void debugSpherePosition(){

		if(CivilianRegister.shared.civSpheres[sphIndex].civSphere != null){
			Debug.DrawRay(CivilianRegister.shared.civSpheres[sphIndex].civSphere.transform.position,24.0f * Vector3.up,Color.red,20.0f);	
		}
		if(CivilianRegister.shared.civSpheres[sphIndex].pendingCivSphere != null){
			Debug.DrawRay(CivilianRegister.shared.civSpheres[sphIndex].pendingCivSphere.transform.position,20.0f * Vector3.up,Color.green,20.0f);	
		}
		Debug.DrawRay(CivilianRegister.shared.spheres[sphIndex].position, 16.0f * Vector3.up, Color.blue,20.0f);
		
	}

	public CivilianBoundingSphere(){
	
	}

	public CivSphereDetails currentDetails;

	public void slowUpdate(){

		if (!sphereActive && isOnPath && path != null) {
			// timeSinceHidden acts as a timestamp. Hidden at 100 s and now at 103 s, the move gets
			// 3 s of elapsed time.
			CivilianRegister.shared.simpleMove (path, Time.realtimeSinceStartup  - timeSinceHidden, sphIndex, 3.0f);
		}

	}

	void OnDestroy(){
		// Only the flag is cleared. The register entry at sphIndex is not touched here.
		sphereActive = false;
	}

}

[System.Serializable] 
public class CivSphereDetails{

	public CivilianBoundingSphere civSphere;
	public CivilianBoundingSphere pendingCivSphere;
	
	public bool isOnPath;
	public NavMeshPath path;
	
	public bool busyWithActivity;
	public CivilianActivity activityBusyWith;
	
	public bool hasFaction;
	public Faction civFaction;

	public CivilianSpawner civSpawner;

	public CivilianWaypoint startingWaypoint;

	public bool isLeaving;
	
	/// <summary>
	/// civFaction and startingWaypoint are left as they were. hasFaction = false marks civFaction
	/// as unused.
	/// </summary>
	public void resetSphere(){
		
		this.civSphere = null;
		this.pendingCivSphere = null;
		
		this.isOnPath = false;
		this.path = null;
		
		this.busyWithActivity = false;
		this.activityBusyWith = null;
		
		this.hasFaction = false;
		
		this.civSpawner = null;

		this.isLeaving = false;
	}
}
