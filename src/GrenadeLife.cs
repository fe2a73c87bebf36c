using UnityEngine;
using System.Collections;

/// <summary>
/// A thrown grenade: after its count-down it explodes, pushing the players and agents within
/// its radius (the sort BananaBunch overrides the count-down and the velocity).
/// </summary>
public class GrenadeLife : MonoBehaviour
{
	public float radius = 5f;
	public GameObject explosionPrefab;

	public virtual void startCountDown(float time)
	{
		StartCoroutine(countDown(time));
	}

	IEnumerator countDown(float time)
	{
		yield return new WaitForSeconds(time);
		explode();
	}

	public virtual void setVelocityOfComponents(Vector3 velocity)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null) {
			body.velocity = velocity;
		}
	}

	/// <summary>
	/// The push falls from full at the centre to none at the radius, as the rocket's does.
	/// </summary>
	void explode()
	{
		if (explosionPrefab != null) {
			Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		}

		ProjectileDetails details = GetComponent<ProjectileDetails>();
		UnityEngine.Networking.NetworkInstanceId ownerId = details != null ? details.ownerNetworkViewID : UnityEngine.Networking.NetworkInstanceId.Invalid;
		int grenadeId = details != null ? details.grenadeId : 0;

		int explodeLayerMask = 1 << LayerMask.NameToLayer("Agents") | 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("PanicAgent") | 1 << LayerMask.NameToLayer("BodyGuard") | 1 << LayerMask.NameToLayer("TargetAgent");
		foreach (Collider col in Physics.OverlapSphere(transform.position, radius, explodeLayerMask)) {
			Vector3 offset = col.transform.position - transform.position;
			Vector3 force = (1f - offset.magnitude / radius) * offset * 10f;
			PlayerReactions player = col.GetComponent<PlayerReactions>();
			if (player != null) {
				if (player.sync.isLocal()) {
					player.hitByGrenade(force, ownerId, grenadeId);
				}
				continue;
			}
			AgentReactions agent = col.GetComponent<AgentReactions>();
			if (agent != null) {
				agent.hitByGrenade(force, ownerId);
				continue;
			}
			NemesisReactions nemesis = col.GetComponent<NemesisReactions>();
			if (nemesis != null) {
				nemesis.hitByGrenade(force, ownerId);
			}
		}
		Destroy(gameObject);
	}
}
