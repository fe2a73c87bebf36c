using UnityEngine;

/// <summary>
/// Every tracka of the game; an unknown id gives null.
/// </summary>
public class TrackaRegistry : MonoBehaviour
{
	public static TrackaRegistry registry;

	public TrackaAnimal[] trackaArray = new TrackaAnimal[0];

	void Awake()
	{
		registry = this;
	}

	public TrackaAnimal getTrackaWithId(int id)
	{
		foreach (TrackaAnimal tracka in trackaArray) {
			if (tracka.id == id) {
				return tracka;
			}
		}
		return null;
	}
}
