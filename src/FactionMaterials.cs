using UnityEngine;

/// <summary>
/// The materials that dress the agents of one faction.
/// </summary>
[System.Serializable]
public class FactionMaterials
{
	public Faction faction;
	public Material[] materials = new Material[0];
}
