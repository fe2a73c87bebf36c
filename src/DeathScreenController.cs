/*
 * playerDied fills the two texts, fires the animator's died trigger and starts a wait of
 * respawnTime seconds that ends in respawn with RespawnType.restart. isVisible links the two
 * steps: playerDied sets it, and the first respawn clears it and hands the player to
 * PlayerReactions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The death screen: shows who killed the player and how, and after the respawn time brings the
/// player back from the ragdoll.
/// </summary>
public class DeathScreenController : MonoBehaviour
{
	public static DeathScreenController controller;

	public float timeToRespawn = 4f;
	public Animator deathCanvasAnimator;
	public Text killerText;
	public Text killedText;

	[HideInInspector]
	public bool isVisible;

	void Awake()
	{
		controller = this;
	}

	public void playerDied(string killerName, float respawnTime, string killedDescription)
	{
		isVisible = true;
		if (killerText != null) {
			killerText.text = killerName;
		}
		if (killedText != null) {
			killedText.text = killedDescription;
		}
		if (deathCanvasAnimator != null) {
			deathCanvasAnimator.SetTrigger("died");
		}
		StartCoroutine(respawnAfter(respawnTime));
	}

	IEnumerator respawnAfter(float respawnTime)
	{
		yield return new WaitForSeconds(respawnTime);
		respawn(RespawnType.restart);
	}

	public void respawn(RespawnType type)
	{
		// Only the first respawn after a death acts; a later call, such as the timed one after an
		// earlier respawn, returns here.
		if (!isVisible) {
			return;
		}
		isVisible = false;
		if (deathCanvasAnimator != null) {
			deathCanvasAnimator.SetTrigger("respawn");
		}
		if (PlayerReactions.current != null) {
			PlayerReactions.current.fullyRespawnPlayerFromRagdollState(type);
		}
	}
}
