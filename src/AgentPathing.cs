using UnityEngine;
public class AgentPathing : MonoBehaviour {
	public virtual void Awake(){}
	public virtual void Start(){}
	public virtual void Update(){}
	public virtual void OnDestroy(){}
	public virtual void OnTriggerEnter(Collider other){}
	public virtual void beginHunters(){}
	public virtual void changeTargetToNewRandom(){}
	public virtual void goToOtherActivity(Vector3 activityPos){}
	public virtual void setBeginToPanic(Vector3 threatPosition){}
	public virtual void setLeaveArea(GameObject despawnObject, NavMeshPath pathToUse){}
}
