using UnityEngine;

/// <summary>
/// Collects which parts of the game's completion (missions, tourism, secret doors, guard posts) have
/// changed since the progress was last read, so the progress screens refresh only what moved.
/// </summary>
public class GameProgressHandler : MonoBehaviour
{
	public static GameProgressHandler shared;

	[HideInInspector] public bool missionsChanged;
	[HideInInspector] public bool tourismChanged;
	[HideInInspector] public bool secretDoorsChanged;
	[HideInInspector] public bool guardPostsChanged;

	void Awake()
	{
		shared = this;
	}

	/// <summary>Marks the parts passed as true as changed; a false leaves a part as it was.</summary>
	public void updateCompletionState(bool missions, bool tourism, bool secretDoors, bool guardPosts)
	{
		missionsChanged |= missions;
		tourismChanged |= tourism;
		secretDoorsChanged |= secretDoors;
		guardPostsChanged |= guardPosts;
	}
}
