using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Full ragdolls are costly: AgentReactions asks canBeRagdoll on each hit, and at most
/// maxRagdollsPerWindow hits within windowSeconds get one; the rest fall as a single rigid body.
/// </summary>
public class RagdollLimiter : MonoBehaviour
{
	public static RagdollLimiter shared;

	public int maxRagdollsPerWindow = 3;
	public float windowSeconds = 2f;

	private readonly Queue<float> recentRagdollTimes = new Queue<float>();

	void Awake()
	{
		shared = this;
	}

	public bool canBeRagdoll()
	{
		while (recentRagdollTimes.Count > 0 && Time.time - recentRagdollTimes.Peek() > windowSeconds)
		{
			recentRagdollTimes.Dequeue();
		}
		if (recentRagdollTimes.Count >= maxRagdollsPerWindow)
		{
			return false;
		}
		recentRagdollTimes.Enqueue(Time.time);
		return true;
	}
}
