/*
 * Keeps the tracka animals and cat skins the player owns, plus the selected skin, and stores them
 * through GameSaveManager as id arrays. Start seeds the default skin, then reloads the saved ids.
 * Reloading adds entries without saving. The add methods skip ids that are already owned. Every
 * save rebuilds the whole status from the lists, so currentCatSkin must be set before any save.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTrackaInventory : MonoBehaviour {
	/// <summary>
	/// Set only by the instance whose parent belongs to the local player, so other players' copies
	/// never replace it.
	/// </summary>
	public static PlayerTrackaInventory current;

	public List<TrackaAnimal> trackas = new List<TrackaAnimal>();
	[HideInInspector]
	public int currentWheelIndex;

	[HideInInspector]
	public int currentCatIndex;
	[HideInInspector]
	public Skin currentCatSkin;
	[HideInInspector]
	public List<Skin> ownedCatSkins = new List<Skin>();

	private void Start() {
		// Needs a parent object that has a NetworkIdentity component.
		if(gameObject.transform.parent.GetComponent<UnityEngine.Networking.NetworkIdentity>().isLocalPlayer){
			current = this;
		}

		// The default skin is added before loading, so skin 0 is owned even when the save lacks
		// it; loading then skips it as a duplicate.
		setDefaultCatSkin();
		loadTrackaInventoryStatus();

	}

	/// <summary>
	/// Matches by id rather than by reference, and scans the whole list even after a match.
	/// </summary>
	public bool checkIfTrackaIsOwned(TrackaAnimal tracka) {
		bool foundMatch = false;
		foreach(TrackaAnimal curTracka in trackas) {
			if (curTracka.id == tracka.id) {
				foundMatch = true;
			}
		}
		return foundMatch;
	}

	public bool addTrackaToInventory(TrackaAnimal tracka, bool shouldSave) {
		bool foundMatch = checkIfTrackaIsOwned (tracka);
		if (!foundMatch) {
			trackas.Add(tracka);
			
			if(shouldSave) {
				saveTrackaInventoryStatus ();
			}
		}

		// Enables the toggle only when the very first tracka arrives, that is, when the count goes
		// from 0 to 1.
		if(!foundMatch && trackas.Count == 1 && TrackaCatButton.shared != null) {
			TrackaCatButton.shared.enableToggle();
		}
		return !foundMatch;
	}

	public void setDefaultCatSkin() {
		Skin skin = SkinRegistry.registry.getSkinWithTypeAndId(SkinType.cat, 0);
		addCatSkinToInventory (skin, false);
		currentCatSkin = skin;
		currentCatIndex = 0;
	}

	public bool checkIfCatSkinIsOwned(Skin catSkin) {
		bool foundMatch = false;
		foreach(Skin curSkin in ownedCatSkins) {
			if (curSkin.id == catSkin.id) {
				foundMatch = true;
			}
		}
		return foundMatch;
	}

	public bool addCatSkinToInventory(Skin catSkin, bool shouldSave) {
		bool foundMatch = checkIfCatSkinIsOwned (catSkin);
		
		if (!foundMatch) {
			ownedCatSkins.Add(catSkin);
			if(shouldSave) {
				saveTrackaInventoryStatus ();

				// The achievement is checked only on adds that save, so loading a full collection
				// does not award it.
				if (ownedCatSkins.Count == SkinRegistry.registry.catSkins.Length) {
					VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.CatPerson);
					SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.CatPerson);
				}
			}
		}

		return !foundMatch;
	}

	public void setSelectedCatSkin(Skin catSkin) {
		currentCatSkin = catSkin;
		if(TrackaCat.currentCat != null) {
			TrackaCat.currentCat.catMesh.material = currentCatSkin.skinMaterial;
		}
	}

	public void saveTrackaInventoryStatus() {
		List<int> trackaIds = new List<int> ();
		foreach (TrackaAnimal tracka in trackas) {
			trackaIds.Add(tracka.id);
		}

		List<int> catSkinIds = new List<int> ();
		foreach (Skin catSkin in ownedCatSkins) {
			catSkinIds.Add(catSkin.id);
		}

		TrackaInventoryStatus status = new TrackaInventoryStatus ();
		status.ownedTrackaIds = trackaIds.ToArray ();
		status.ownedCatSkinIds = catSkinIds.ToArray ();
		// Throws if currentCatSkin is null, so setDefaultCatSkin or a load must run first.
		status.selectedSkinId = currentCatSkin.id;
		GameSaveManager.Instance.SetTrackaInventoryStatus (status);
	}

	/// <summary>
	/// Writes a status listing every registered tracka and cat skin without changing the in-memory
	/// lists; with leaveOne, the skin with id 8 is omitted.
	/// </summary>
	public void saveCompletedTrackaInventoryStatus(bool leaveOne) {
		List<int> trackaIds = new List<int> ();
		List<int> catSkinIds = new List<int> ();

		Skin[] catSkins = SkinRegistry.registry.catSkins;
		foreach(Skin catSkin in catSkins) {
			if(!leaveOne || catSkin.id != 8) {
				catSkinIds.Add(catSkin.id);
			}
		}
		TrackaAnimal[] trackaAnimals = TrackaRegistry.registry.trackaArray;
		foreach(TrackaAnimal tracka in trackaAnimals) {
			trackaIds.Add(tracka.id);
		}
		
		TrackaInventoryStatus status = new TrackaInventoryStatus ();
		status.ownedTrackaIds = trackaIds.ToArray ();
		status.ownedCatSkinIds = catSkinIds.ToArray ();
		status.selectedSkinId = currentCatSkin.id;
		GameSaveManager.Instance.SetTrackaInventoryStatus (status);
	}

	/// <summary>
	/// Resets memory to the default skin only and hands GameSaveManager a fresh empty status.
	/// </summary>
	public void clearTrackaInventoryStatusButDontSave() {
		trackas.Clear ();
		ownedCatSkins.Clear ();
		currentWheelIndex = 0;
		setDefaultCatSkin ();
		TrackaInventoryStatus status = new TrackaInventoryStatus ();
		GameSaveManager.Instance.SetTrackaInventoryStatus (status);
	}

	public void loadTrackaInventoryStatus () {
		TrackaInventoryStatus status = GameSaveManager.Instance.GetTrackaInventoryStatus ();
		foreach (int trackaId in status.ownedTrackaIds) {
			addTrackaToInventory(TrackaRegistry.registry.getTrackaWithId(trackaId), false);
		}

		// j is the position in the saved skin array, so saved ids [0, 3, 5] with 5 selected give
		// currentCatIndex 2; if the selected id is absent, the default selection stays.
		int j = 0;
		foreach (int catSkinId in status.ownedCatSkinIds) {
			addCatSkinToInventory(SkinRegistry.registry.getSkinWithTypeAndId(SkinType.cat, catSkinId), false);
			
			if (status.selectedSkinId == catSkinId) {
				currentCatSkin = SkinRegistry.registry.getSkinWithTypeAndId (SkinType.cat, catSkinId);
				currentCatIndex = j;
			}

			j += 1;
		}
	}

	public int getNumberOfOwnedSkins() {
		return ownedCatSkins.Count;
	}
}
