using UnityEngine;

/// <summary>The names given to characters and riders that have none of their own.</summary>
public static class NameBank
{
	static readonly string[] k_names = {
		"Akira", "Hana", "Kenji", "Yuki", "Ren", "Sora", "Daichi", "Mei", "Haruto", "Aoi",
		"Takeshi", "Rin", "Kaito", "Emi", "Shin", "Noa", "Riku", "Saki", "Jun", "Mika"
	};

	public static string getRandomName()
	{
		return k_names[Random.Range(0, k_names.Length)];
	}
}
