using UnityEngine;

/// <summary>
/// Every grenade of the game, filled in the inspector; an unknown id gives null.
/// </summary>
public class GrenadeRegistry : MonoBehaviour
{
	public static GrenadeRegistry registry;

	public Grenade[] grenadeArray = new Grenade[0];

	void Awake()
	{
		registry = this;
	}

	public Grenade getGrenadeWithId(int id)
	{
		foreach (Grenade grenade in grenadeArray) {
			if (grenade.id == id) {
				return grenade;
			}
		}
		return null;
	}
}
