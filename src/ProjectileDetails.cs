using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// What a fired bullet, rocket or grenade carries: who fired it (for kill credit), the weapon it came
/// from, and its own parts. Bullets are pooled: a killed bullet is stopped and switched off, and the
/// pool hands out switched-off bullets again.
/// </summary>
public class ProjectileDetails : MonoBehaviour {

	public NetworkInstanceId ownerNetworkViewID;
	[HideInInspector]
	public bool isNetworked;			// a copy fired on another machine: it shows the shot, the owner's machine judges hits
	public WeaponType weaponType;
	public float weaponSubId;
	public int grenadeId;
	public float lifeTime = 2f;

	public Rigidbody bulletBody;
	public Collider bulletCollider;
	public BasicBulletTrigger bulletTrigger;
	public ExtraRadiusTrigger extraRadius;

	void Awake(){
		if (bulletBody == null) {
			bulletBody = GetComponent<Rigidbody> ();
		}
		if (bulletCollider == null) {
			bulletCollider = GetComponent<Collider> ();
		}
		if (bulletTrigger == null) {
			bulletTrigger = GetComponent<BasicBulletTrigger> ();
		}
	}

	/// <summary>A shot of this machine: a pooled bullet that last carried a networked shot is local again.</summary>
	public void setOwnerNetworkViewId(NetworkInstanceId ownerId){
		ownerNetworkViewID = ownerId;
		isNetworked = false;
	}

	public void setOwnerNetworkViewIdForNetwork(NetworkInstanceId ownerId){
		ownerNetworkViewID = ownerId;
	}

	public void startCountDownToKill(){
		CancelInvoke ("countDownEnded");
		Invoke ("countDownEnded", lifeTime);
	}

	void countDownEnded(){
		killBullet (false);
	}

	/// <summary>Stops the bullet and hands it back to the pool; a hit also cancels its pending countdown.</summary>
	public void killBullet(bool cancelCountDown){
		if (cancelCountDown) {
			CancelInvoke ("countDownEnded");
		}
		if (bulletBody) {
			bulletBody.velocity = Vector3.zero;
		}
		if (extraRadius) {
			extraRadius.disableCollider ();
		}
		gameObject.SetActive (false);
	}
}
