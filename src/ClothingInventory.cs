/*
 * Gives an agent a random material and mesh for its "Skin" renderer from the shared
 * OutfitRegistry. Awake finds the renderer and picks a mesh set by checking for deboned skeleton
 * joints. Start then applies the outfit unless shouldIgnoreStartFunction is set, and
 * reInitClothing repeats the choice for managers that set the faction fields after spawning. With
 * shouldOverwriteFaction and a non-zero factionIntToPreset, the material comes from that faction's
 * set and FactionDetails is overwritten; otherwise any registry material can be chosen.
 */
using UnityEngine;

public class ClothingInventory : MonoBehaviour {

	public bool usesAllSkins =true;
	public bool usesAllMeshes = true;
	public string materialsFolderSuffix;
	public string meshesFolderSuffix;	
	public MeshToUseType meshType;

	[HideInInspector]
	public Material[] materialsToUse;
	[HideInInspector]
	public Mesh[] meshesToUse;
	/// <summary>
	/// Together with factionIntToPreset, this forces a faction outfit; both are set by other
	/// scripts rather than in the inspector.
	/// </summary>
	[HideInInspector]
	public bool shouldOverwriteFaction;
	[HideInInspector]
	public int factionIntToPreset;
	[HideInInspector]
	public SkinnedMeshRenderer skinMeshRenderer;

	//so other scripts can overwrite me..... (tut)
	[HideInInspector]
	public bool shouldIgnoreStartFunction;

	//this is so managers can call me after the agents have spawned.
	public void reInitClothing(){
		if (shouldOverwriteFaction) {

			// A preset of zero changes nothing here, so usesAllSkins and the suffix keep their
			// earlier values.
			if (factionIntToPreset != 0) {
				//overwrite our details, set appropriate stuffs we need to set.
				usesAllSkins = false;
				materialsFolderSuffix = factionIntToPreset.ToString ();
				FactionDetails factionD = GetComponent<FactionDetails> ();
				if (factionD != null) {
					factionD.faction = (Faction)factionIntToPreset;
				}
			}
		} else {
			// With no override, the suffix is cleared and all skins are allowed again, undoing any
			// faction preset from an earlier call.
			materialsFolderSuffix = null;
			usesAllSkins = true;
		}

		if (usesAllSkins) {
			materialsToUse = OutfitRegistry.registry.allMaterials;
			// The int overload excludes the upper bound, so 8 materials give an index from 0 to 7;
			// with none, the length check below leaves the current material.
			int skinKeyPath = Random.Range (0, materialsToUse.Length);
			if (materialsToUse.Length > 0) {
				skinMeshRenderer.sharedMaterial = materialsToUse [skinKeyPath];	
			}
		} else {
			// The suffix works only as a flag here: the material is picked by faction number, not
			// by the suffix text.
			if (materialsFolderSuffix != null && materialsFolderSuffix != string.Empty) {
				skinMeshRenderer.sharedMaterial = OutfitRegistry.registry.getRandomMaterialForFaction ((Faction)factionIntToPreset);
			}
		}

		switch (meshType) {
		case MeshToUseType.regularMeshes:
			meshesToUse = OutfitRegistry.registry.allMeshes;
			break;
		case MeshToUseType.debonedCivilians:
			meshesToUse = OutfitRegistry.registry.allDebonedCivilianMeshes;
			break;
		case MeshToUseType.debonedBodyGuards:
			meshesToUse = OutfitRegistry.registry.allDebonedBGMeshes;
			break;
		}
		// Uses the set chosen by the switch; an empty set keeps the renderer's existing mesh.
		int meshKeyPath = Random.Range (0, meshesToUse.Length);
		if (meshesToUse.Length > 0) {
			skinMeshRenderer.sharedMesh = meshesToUse [meshKeyPath];
		}

	}

	/// <summary>
	/// Runs before Start and reInitClothing, so the renderer and meshType are ready whenever either
	/// one applies the outfit.
	/// </summary>
	void Awake(){
		//find the skin ( need to be on awake to check against deboned NPCs)
		skinMeshRenderer = transform.Find("Skin").GetComponent<SkinnedMeshRenderer>();
		//check if the model uses the deboned skeleton
		if (transform.FindChild ("RootJoint/RD_SpineVert") != null || transform.FindChild("RootJoint/D_Spine_Top") != null) {
			//we gots debones...
			if (GetComponent<BodyGuardPathing> ()) {
				// Either deboned joint path means a deboned skeleton; a BodyGuardPathing component
				// then picks bodyguard meshes over civilian ones.
				meshType = MeshToUseType.debonedBodyGuards;
			} else {
				meshType = MeshToUseType.debonedCivilians;
			}
		}else {
			meshType = MeshToUseType.regularMeshes;
		}
	}

	void Start () {
		// Set by another script that calls reInitClothing itself, so the outfit is not applied
		// twice.
		if (!shouldIgnoreStartFunction) {
			FactionDetails thisFaction = GetComponent<FactionDetails> ();
			if (shouldOverwriteFaction) {
				
				if (factionIntToPreset != 0) {
					//overwrite our details, set appropriate stuffs we need to set.
					usesAllSkins = false;
					materialsFolderSuffix = factionIntToPreset.ToString ();
					if (thisFaction != null) {
						thisFaction.faction = (Faction)factionIntToPreset;
						// Unlike reInitClothing, Start also empties the agent's path targets when
						// it forces a faction and a FactionDetails is present.
						GetComponent<AgentPathing> ().pathTargets = new GameObject[0];
					}
				}
			} else {
				// With no override, a non-zero faction already on FactionDetails is copied in;
				// usesAllSkins is left alone, so that faction only matters when usesAllSkins was
				// already false.
				if (thisFaction != null) {
					if (thisFaction.faction != 0) {
						factionIntToPreset = (int)thisFaction.faction;
					}
				}
			}

			if (usesAllSkins) {
				materialsToUse = OutfitRegistry.registry.allMaterials;
				int skinKeyPath = Random.Range(0, materialsToUse.Length);
				if(materialsToUse.Length>0)
				{
					skinMeshRenderer.sharedMaterial = materialsToUse[skinKeyPath];	
				}
			} else {
				if (materialsFolderSuffix != null && materialsFolderSuffix != string.Empty) {
					skinMeshRenderer.sharedMaterial = OutfitRegistry.registry.getRandomMaterialForFaction ((Faction)factionIntToPreset);
				}
			}
				
			switch (meshType) {
			case MeshToUseType.regularMeshes:
				meshesToUse = OutfitRegistry.registry.allMeshes;
				break;
			case MeshToUseType.debonedCivilians:
				meshesToUse = OutfitRegistry.registry.allDebonedCivilianMeshes;
				break;
			case MeshToUseType.debonedBodyGuards:
				meshesToUse = OutfitRegistry.registry.allDebonedBGMeshes;
				break;
			}
			int meshKeyPath = Random.Range(0, meshesToUse.Length);
			if(meshesToUse.Length>0){
				skinMeshRenderer.sharedMesh = meshesToUse[meshKeyPath];
			}
		}
	}
}
