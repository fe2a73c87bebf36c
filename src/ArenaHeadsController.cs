using UnityEngine;

/// <summary>
/// The heads shown over the arena; an arena round hides them while it runs.
/// </summary>
public class ArenaHeadsController : MonoBehaviour
{
	public static ArenaHeadsController shared;

	public GameObject[] heads;

	void Awake()
	{
		shared = this;
	}

	public void setHeadsInvisible(bool invisible)
	{
		for (int i = 0; i < heads.Length; i++)
		{
			if (heads[i] != null)
			{
				heads[i].SetActive(!invisible);
			}
		}
	}
}
