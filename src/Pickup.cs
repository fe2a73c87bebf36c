using UnityEngine;
using System.Collections;

/// <summary>
/// What the pickups share: the pickup sits on a named collider under the pickup's root; once
/// collected it flies into the collector and its root switches off (a spawn pad switches it on
/// again in its place).
/// </summary>
public abstract class Pickup : MonoBehaviour
{
	public float suckUpTime = 0.25f;

	public void suckUpToObject(GameObject collector)
	{
		Transform root = transform.parent != null ? transform.parent : transform;
		if (root.gameObject.activeInHierarchy) {
			StartCoroutine(suckUp(root, collector.transform));
		}
	}

	IEnumerator suckUp(Transform root, Transform collector)
	{
		Vector3 start = root.position;
		for (float t = 0; t < suckUpTime; t += Time.deltaTime) {
			root.position = Vector3.Lerp(start, collector.position, t / suckUpTime);
			yield return null;
		}
		root.position = start;
		root.gameObject.SetActive(false);
	}
}
