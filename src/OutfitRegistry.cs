using UnityEngine;

/// <summary>
/// The player's outfits, and the materials and meshes that dress the crowd: all of them, the
/// meshes for the deboned skeletons, and each faction's materials.
/// </summary>
public class OutfitRegistry : MonoBehaviour
{
	public static OutfitRegistry registry;

	public Outfit[] outfitArray = new Outfit[0];

	public Material[] allMaterials = new Material[0];
	public Mesh[] allMeshes = new Mesh[0];
	public Mesh[] allDebonedCivilianMeshes = new Mesh[0];
	public Mesh[] allDebonedBGMeshes = new Mesh[0];
	public FactionMaterials[] factionMaterials = new FactionMaterials[0];

	void Awake()
	{
		registry = this;
	}

	public Outfit getOutfitWithId(int id)
	{
		foreach (Outfit outfit in outfitArray) {
			if (outfit.id == id) {
				return outfit;
			}
		}
		return null;
	}

	/// <summary>
	/// One of the faction's materials at random; null when the faction has none.
	/// </summary>
	public Material getRandomMaterialForFaction(Faction faction)
	{
		foreach (FactionMaterials entry in factionMaterials) {
			if (entry.faction == faction && entry.materials.Length > 0) {
				return entry.materials[Random.Range(0, entry.materials.Length)];
			}
		}
		return null;
	}
}
