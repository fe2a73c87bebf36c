using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's wardrobe: owned outfits and coat skins, the outfit worn and the coat's skin. The
/// local player's wardrobe is current; in single player it is saved and loaded with the slot.
/// Outfit 0 and coat skin 0 are always owned.
/// </summary>
public class PlayerClothing : MonoBehaviour
{
	public static PlayerClothing current;

	[HideInInspector]
	public List<Outfit> ownedOutfits = new List<Outfit>();
	[HideInInspector]
	public List<Skin> ownedCoatSkins = new List<Skin>();
	[HideInInspector]
	public Skin selectedCoatSkin;
	[HideInInspector]
	public int currentCoatIndex;
	[HideInInspector]
	public int currentWheelIndex;
	[HideInInspector]
	public int currentOutfitId;

	// Set by modes where the look changes at each respawn, and by scenes that fix the look.
	public bool randomiseAppreanceOnDeath;
	public bool preventChanges;

	public SkinnedMeshRenderer skinRenderer;
	public GameObject coat;
	public Renderer coatRenderer;

	Animator anim;

	void Awake()
	{
		anim = GetComponent<Animator>();
		if (skinRenderer == null && transform.Find("Skin") != null) {
			skinRenderer = transform.Find("Skin").GetComponent<SkinnedMeshRenderer>();
		}
	}

	void Start()
	{
		if (transform.parent != null) {
			UnityEngine.Networking.NetworkIdentity identity = transform.parent.GetComponent<UnityEngine.Networking.NetworkIdentity>();
			if (identity == null || identity.isLocalPlayer) {
				current = this;
			}
		}

		addOutfitToWardrobe(OutfitRegistry.registry.getOutfitWithId(0), false);
		Skin defaultCoat = SkinRegistry.registry.getSkinWithTypeAndId(SkinType.coat, 0);
		addCoatSkinToWardrobe(defaultCoat, false);
		selectedCoatSkin = defaultCoat;

		if (ApplicationModel.gameType == GameType.singlePlayer && current == this) {
			loadClothingInventoryStatus();
		}
	}

	public bool checkIfOutfitIsOwned(Outfit outfit)
	{
		foreach (Outfit owned in ownedOutfits) {
			if (owned.id == outfit.id) {
				return true;
			}
		}
		return false;
	}

	public bool checkIfCoatIsOwned(Skin skin)
	{
		foreach (Skin owned in ownedCoatSkins) {
			if (owned.id == skin.id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the outfit unless one with its id is owned; true when it was added.
	/// </summary>
	public bool addOutfitToWardrobe(Outfit outfit, bool shouldSave)
	{
		if (outfit == null || checkIfOutfitIsOwned(outfit)) {
			return false;
		}
		ownedOutfits.Add(outfit);
		if (shouldSave) {
			saveClothingInventoryStatus();
		}
		return true;
	}

	public bool addCoatSkinToWardrobe(Skin skin, bool shouldSave)
	{
		if (skin == null || checkIfCoatIsOwned(skin)) {
			return false;
		}
		ownedCoatSkins.Add(skin);
		if (shouldSave) {
			saveClothingInventoryStatus();
		}
		return true;
	}

	public List<Outfit> getOwnedOutfitsWithoutCivilian()
	{
		List<Outfit> outfits = new List<Outfit>();
		foreach (Outfit outfit in ownedOutfits) {
			if (!outfit.isCivilian) {
				outfits.Add(outfit);
			}
		}
		return outfits;
	}

	/// <summary>
	/// Puts on the owned outfit with this id; an outfit not owned changes nothing.
	/// </summary>
	public void changeToClothingOfType(int outfitId)
	{
		foreach (Outfit outfit in ownedOutfits) {
			if (outfit.id == outfitId) {
				currentOutfitId = outfitId;
				if (skinRenderer != null) {
					if (outfit.outfitMesh != null) {
						skinRenderer.sharedMesh = outfit.outfitMesh;
					}
					if (outfit.outfitMaterial != null) {
						skinRenderer.sharedMaterial = outfit.outfitMaterial;
					}
				}
				return;
			}
		}
	}

	public void setSelectedCoatSkin(Skin skin)
	{
		selectedCoatSkin = skin;
		if (coatRenderer != null) {
			coatRenderer.material = skin.skinMaterial;
		}
		if (current == this && ApplicationModel.gameType == GameType.singlePlayer) {
			saveClothingInventoryStatus();
		}
	}

	public void toggleCoat()
	{
		if (coat != null) {
			coat.SetActive(!coat.activeSelf);
		}
	}

	/// <summary>
	/// A crowd look: material and mesh by their index in the outfit registry.
	/// </summary>
	public void setAppearance(int matInd, int skinInd, bool animated)
	{
		if (skinRenderer != null) {
			skinRenderer.sharedMaterial = OutfitRegistry.registry.allMaterials[matInd];
			skinRenderer.sharedMesh = OutfitRegistry.registry.allMeshes[skinInd];
		}
		if (animated && anim != null) {
			anim.SetTrigger("changeAppearance");
		}
	}

	/// <summary>
	/// A random crowd look, sent to the other players by the sync.
	/// </summary>
	public void randomiseAppearance(bool animated)
	{
		int matInd = Random.Range(0, OutfitRegistry.registry.allMaterials.Length);
		int skinInd = Random.Range(0, OutfitRegistry.registry.allMeshes.Length);
		PlayerSyncOverflow overflow = transform.parent != null ? transform.parent.GetComponent<PlayerSyncOverflow>() : null;
		if (overflow != null) {
			overflow.SetAppearance(matInd, skinInd, animated);
		} else {
			setAppearance(matInd, skinInd, animated);
		}
	}

	public void saveClothingInventoryStatus()
	{
		List<int> outfitIds = new List<int>();
		foreach (Outfit outfit in ownedOutfits) {
			outfitIds.Add(outfit.id);
		}
		List<int> coatSkinIds = new List<int>();
		foreach (Skin skin in ownedCoatSkins) {
			coatSkinIds.Add(skin.id);
		}

		ClothingInventoryStatus status = new ClothingInventoryStatus();
		status.ownedClothingIds = outfitIds.ToArray();
		status.ownedCoatSkinIds = coatSkinIds.ToArray();
		status.selectedSkinId = selectedCoatSkin != null ? selectedCoatSkin.id : 0;
		GameSaveManager.Instance.SetClothingInventoryStatus(status);
	}

	public void loadClothingInventoryStatus()
	{
		ClothingInventoryStatus status = GameSaveManager.Instance.GetClothingInventoryStatus();
		foreach (int outfitId in status.ownedClothingIds) {
			addOutfitToWardrobe(OutfitRegistry.registry.getOutfitWithId(outfitId), false);
		}
		int index = 0;
		foreach (int skinId in status.ownedCoatSkinIds) {
			addCoatSkinToWardrobe(SkinRegistry.registry.getSkinWithTypeAndId(SkinType.coat, skinId), false);
			if (status.selectedSkinId == skinId) {
				selectedCoatSkin = SkinRegistry.registry.getSkinWithTypeAndId(SkinType.coat, skinId);
				currentCoatIndex = index;
			}
			index++;
		}
		if (selectedCoatSkin != null && coatRenderer != null) {
			coatRenderer.material = selectedCoatSkin.skinMaterial;
		}
	}
}
