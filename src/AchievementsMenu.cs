/*
 * Fills the single-player achievements screen with "done/total" counters and two scrollable lists:
 * one of missions that can award ninja or ronin, and one of tourism spots. Awake caches UI
 * references by hierarchy path and deactivates the object outside single-player. Each time the
 * screen is enabled, fillInUIOverTime starts three coroutines one frame apart. Each coroutine
 * yields between sections or rows, so the work is spread over many frames. Every counter reads a
 * singleton manager or registry, and when that singleton is null its text keeps whatever it showed
 * before.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsMenu:MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened menu.
	/// </summary>
	public static AchievementsMenu shared;

	public GameObject roninjaListItemPrefab;
	public GameObject tourismListItemPrefab;

	private Transform roninjaListParent;
	private Transform tourismListParent;

	private ScrollRect roninjaScrollRect;
	private ScrollRect tourismScrollRect;

	private Text mainMissionsText;
	private Text sideMissionsText;
	private Text guardPostsText;
	private Text ninjaText;
	private Text roninText;
	private Text roninjaText;
	private Text catsText;
	private Text coatsText;
	private Text skinsText;
	private Text weaponsText;
	private Text cashPickupsText;
	private Text secretDoorText;
	private Text tokyoTourismText;

	// Use this for initialization
	void Awake ()
	{
		shared = this;

		// These paths are relative to the parent, because the two lists are siblings of this
		// object rather than its children.
		roninjaListParent = transform.parent.FindChild ("RoninjaMissionsGroup/ListHolder/ScrollArea/LayoutGroup");
		tourismListParent = transform.parent.FindChild ("Where'sThatGroup/ListHolder/ScrollArea/LayoutGroup");

		// The ScrollRect sits on the layout group's parent (ScrollArea), and it is later handed to
		// each row's button so drags on a row still scroll the list.
		roninjaScrollRect = roninjaListParent.parent.GetComponent <ScrollRect> ();
		tourismScrollRect = tourismListParent.parent.GetComponent <ScrollRect> ();
		
		mainMissionsText = transform.FindChild ("Missions/MainMissions/Text_Number_MainMissions").GetComponent <Text>();
		sideMissionsText = transform.FindChild ("Missions/SideMissions/Text_Number_Sidemissions").GetComponent <Text>();
		guardPostsText = transform.FindChild ("Missions/Guardposts/Text_Number_Guardposts").GetComponent <Text>();
		ninjaText = transform.FindChild ("Roninja/Text_Number_Ninja").GetComponent <Text>();
		roninText = transform.FindChild ("Roninja/Text_Number_Ronin").GetComponent <Text>();
		roninjaText = transform.FindChild ("Roninja/Text_Number_Roninja").GetComponent <Text>();
		catsText = transform.FindChild ("Collectables/Cats/Text_Number_Cats").GetComponent <Text>();
		coatsText = transform.FindChild ("Collectables/Coats/Text_Number_Coats").GetComponent <Text>();
		skinsText = transform.FindChild ("Collectables/GunSkins/Text_Number_GunSkins").GetComponent <Text>();
		weaponsText = transform.FindChild ("Collectables/Weapons/Text_Number_Weapons").GetComponent <Text>();
		cashPickupsText = transform.FindChild ("Collectables/Cashdrops/Text_Number_Cashdrops").GetComponent <Text>();
		secretDoorText = transform.FindChild ("Collectables/Portals/Text_Number_Portals").GetComponent <Text>();
		tokyoTourismText = transform.FindChild ("Collectables/WheresThat/Text_Number_WheresThat").GetComponent <Text>();

		// OnEnable repeats this game-type check, so the fill coroutines only ever start in
		// single-player.
		if (ApplicationModel.gameType != GameType.singlePlayer) {
			gameObject.SetActive (false);
		}
	}

	void OnEnable ()
	{
		if (ApplicationModel.gameType == GameType.singlePlayer) {
			// This runs on every enable, so counters and lists are rebuilt each time the screen is
			// shown.
			StartCoroutine (fillInUIOverTime ());
		}
	}
	
	/// <summary>
	/// StartCoroutine returns after the started coroutine's first yield, so the three fills run
	/// interleaved, each started one frame after the previous one, rather than one after another.
	/// </summary>
	private IEnumerator fillInUIOverTime ()
	{
		StartCoroutine (updateAchievementsProgress ());
		yield return null;
		StartCoroutine (populateMissionsList());
		yield return null;
		StartCoroutine (populateTourismList());

	}
	
	/// <summary>
	/// Totals come from availableMissionDetails, with null entries skipped. Main and side missions
	/// are split by isStory. The completed main and side counts come from listOfCompletedDetails,
	/// while the ninja, ronin and roninja numerators are simply the counts of the manager's id
	/// lists.
	/// </summary>
	private IEnumerator updateAchievementsProgress ()
	{
		int mainMissions = 0;
		int sideMissions = 0;
		int ninjaMissions = 0;
		int roninMissions = 0;
		int roninjaMissions = 0;
		if (MissionManager.manager != null) {
			for (int i=0; i<MissionManager.manager.availableMissionDetails.Length; i++) {
				MissionDetails deets = MissionManager.manager.availableMissionDetails [i];
				if (deets != null) {
					if (deets.isStory) {
						mainMissions ++;
					} else {
						sideMissions ++;
					}
					if (deets.canGetNinja) {
						ninjaMissions ++;
					}
					if (deets.canGetRonin) {
						roninMissions ++;
					}
					// A mission with both flags counts toward all three totals. For example,
					// missions A (both), B (ninja only) and C (neither) give ninja 2, ronin 1 and
					// roninja 1.
					if (deets.canGetRonin && deets.canGetNinja) {
						roninjaMissions ++;
					}
				}
			}
			int completedMainMissions = 0;
			int completedSideMissions = 0;
			for (int i=0; i< MissionManager.manager.listOfCompletedDetails.Count; i++) {
				MissionDetails deets = MissionManager.manager.listOfCompletedDetails [i];
				if (deets != null) {
					if (deets.isStory) {
						completedMainMissions ++;
					} else {
						completedSideMissions ++;
					}
				}
			}
			mainMissionsText.text = "" + completedMainMissions + "/" + mainMissions;
			sideMissionsText.text = "" + completedSideMissions + "/" + sideMissions;
			ninjaText.text = "" + MissionManager.manager.listOfNinjadIds.Count + "/" + ninjaMissions;
			roninText.text = "" + MissionManager.manager.listOfRoninedIds.Count + "/" + roninMissions;
			roninjaText.text = "" + MissionManager.manager.listOfRoninjadIds.Count + "/" + roninjaMissions;
		}
		// Each yield splits the sections into separate frames.
		yield return null;
		if (GuardPostManager.manager != null) {
			guardPostsText.text = "" + GuardPostManager.manager.clearedGuardPostIds.Count + "/" + GuardPostManager.manager.startingGuardPosts.Length;
		}
		yield return null;
		// Weapons and skins are only updated when all four singletons exist, including the grenade
		// registry.
		if (PlayerWeaponInventory.current != null && WeaponRegistry.registry != null && SkinRegistry.registry != null && GrenadeRegistry.registry != null) {
			int numberOfAvailableWeapons = 0;
			int numberOfOwnedWeapons = 0;
			for (int i=0; i<WeaponRegistry.registry.weaponArray.Length; i ++) {
				Weapon weapon = WeaponRegistry.registry.weaponArray [i];
				if (weapon != null) {
					numberOfAvailableWeapons ++;
					if (PlayerWeaponInventory.current.checkIfWeaponExists (weapon)) {
						numberOfOwnedWeapons ++;
					}
				}
			}
			// Grenades are added to the weapon totals. For example, 10 weapons and 3 grenades,
			// with 5 weapons and 1 grenade owned, show "6/13".
			for (int i=0; i<GrenadeRegistry.registry.grenadeArray.Length; i ++) {
				Grenade nade = GrenadeRegistry.registry.grenadeArray [i];
				if (nade != null) {
					numberOfAvailableWeapons ++;
					if (PlayerWeaponInventory.current.checkIfGrenadeIsOwned (nade)) {
						numberOfOwnedWeapons ++;
					}
				}
			}
			int numberOfAvailableSkins = 0;
			int numberOfOwnedSkins = 0;
			for (int i =0; i< SkinRegistry.registry.weaponSkins.Length; i ++) {
				Skin skin = SkinRegistry.registry.weaponSkins [i];
				if (skin != null) {
					numberOfAvailableSkins ++;
					if (PlayerWeaponInventory.current.checkIfSkinIsOwned (skin)) {
						numberOfOwnedSkins ++;
					}
				}
			}
			weaponsText.text = "" + numberOfOwnedWeapons + "/" + numberOfAvailableWeapons;
			skinsText.text = "" + numberOfOwnedSkins + "/" + numberOfAvailableSkins;
		}
		yield return null;
		// Coat ownership is checked against PlayerClothing, while the coat list comes from
		// SkinRegistry.
		if (PlayerClothing.current != null && SkinRegistry.registry != null) {
			int numberOfAvailableCoats = 0;
			int numberOfOwnedCoats = 0;
			for (int i =0; i< SkinRegistry.registry.coatSkins.Length; i ++) {
				Skin skin = SkinRegistry.registry.coatSkins [i];
				if (skin != null) {
					numberOfAvailableCoats ++;
					if (PlayerClothing.current.checkIfCoatIsOwned (skin)) {
						numberOfOwnedCoats ++;
					}
				}
			}
			coatsText.text = "" + numberOfOwnedCoats + "/" + numberOfAvailableCoats;
		}
		yield return null;
		// Cat skins are checked against PlayerTrackaInventory rather than the weapon inventory.
		if (PlayerTrackaInventory.current != null && SkinRegistry.registry != null) {
			int numberOfAvailableCats = 0;
			int numberOfOwnedCats = 0;
			for (int i =0; i< SkinRegistry.registry.catSkins.Length; i ++) {
				Skin skin = SkinRegistry.registry.catSkins [i];
				if (skin != null) {
					numberOfAvailableCats ++;
					if (PlayerTrackaInventory.current.checkIfCatSkinIsOwned (skin)) {
						numberOfOwnedCats ++;
					}
				}
			}
			catsText.text = "" + numberOfOwnedCats + "/" + numberOfAvailableCats;
		}
		yield return null;
		// The last three counters take preformatted strings straight from their controllers.
		if (CollectibleRegistry.shared != null) {
			cashPickupsText.text = CollectibleRegistry.shared.getCashCollectiblesText ();
		}
		yield return null;
		if (SecretDoorController.shared != null) {
			secretDoorText.text = SecretDoorController.shared.getSecretDoorsString ();
		}
		yield return null;
		if (TokyoTourismController.shared != null) {
			tokyoTourismText.text = TokyoTourismController.shared.getTokyoTourismString ();
		}

	}
	
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the child loop can destroy while it
	/// iterates, and the old rows vanish once this frame ends.
	/// </summary>
	private IEnumerator populateMissionsList () {
		// first clear out the previous ones.
		foreach (Transform prevItem in roninjaListParent) {
			Destroy (prevItem.gameObject);
		}
		// next instantiate the initial ones.
		if (MissionManager.manager != null) {
			
			for (int i=0; i<MissionManager.manager.availableMissionDetails.Length; i++) {
				MissionDetails deets = MissionManager.manager.availableMissionDetails [i];
				if (deets != null ) {
					// Only missions that can award ninja, ronin or both get a row.
					if (deets.canGetNinja || deets.canGetRonin) {
						GameObject roninjaItem = Instantiate (roninjaListItemPrefab, Vector3.zero,
						                                      Quaternion.identity)as GameObject;
						roninjaItem.transform.SetParent (roninjaListParent);
						// SetParent keeps the world transform by default, which can alter the
						// local scale under a scaled canvas, so the scale is reset to 1.
						roninjaItem.transform.localScale = new Vector3 (1, 1, 1);
						Transform details = roninjaItem.transform.FindChild ("RoninjaDetails");
						Text missionNameText = details.FindChild ("TextMissionName").GetComponent <Text>();
						missionNameText.text = deets.getLocalisedMissionName ();
						
						ButtonPassEventToScrollRect rectParent = roninjaItem.transform.FindChild("MissionListButton").GetComponent <ButtonPassEventToScrollRect> ();
						if (rectParent) {
							rectParent.mainScroll = roninjaScrollRect;
						}
						if (details != null) {
							Animator detailsAnim = details.GetComponent <Animator> ();
							// Three cases follow. With both flags set, all three animator bools
							// are driven. With ninja only, the ronin and roninja images are
							// hidden. Otherwise the row must be ronin-only, because the check
							// above guarantees at least one flag, so the ninja and roninja images
							// are hidden.
							if (deets.canGetRonin && deets.canGetNinja) {
								bool roninDone = MissionManager.manager.checkIfMissionWithIdIsRonined (deets.missionId);
								bool ninjaDone = MissionManager.manager.checkIfMissionWithIdIsNinjad (deets.missionId);
								detailsAnim.SetBool ("ninjaDone", ninjaDone);
								detailsAnim.SetBool ("roninDone", roninDone);
								// Roninja counts as done only when both the ronin and ninja parts
								// are done for this mission id.
								detailsAnim.SetBool ("roninjaDone", roninDone && ninjaDone);
							} else if (deets.canGetNinja) {
								details.FindChild ("Image_Roninja").gameObject.SetActive (false);
								details.FindChild ("Image_Ronin").gameObject.SetActive (false);
								bool ninjaDone = MissionManager.manager.checkIfMissionWithIdIsNinjad (deets.missionId);
								detailsAnim.SetBool ("ninjaDone", ninjaDone);
							} else {
								details.FindChild ("Image_Roninja").gameObject.SetActive (false);
								details.FindChild ("Image_Ninja").gameObject.SetActive (false);
								bool roninDone = MissionManager.manager.checkIfMissionWithIdIsRonined (deets.missionId);
								detailsAnim.SetBool ("roninDone", roninDone);
							}
						}
						// One row is built per frame.
						yield return null;
					}
				}
			}
		}
	}
	
	

	
	/// <summary>
	/// Builds one row for each non-null tourism trigger, in the same way as the missions list,
	/// after clearing the old rows.
	/// </summary>
	private IEnumerator populateTourismList () {
		// first clear out the previous ones.
		foreach (Transform prevItem in tourismListParent) {
			Destroy (prevItem.gameObject);
		}
		// next instantiate the initial ones.
		if (TokyoTourismController.shared != null) {
			for (int i=0; i<TokyoTourismController.shared.tourismTriggers.Count; i++) {
				TokyoTourismTrigger deets = TokyoTourismController.shared.tourismTriggers [i];
				if (deets != null) {
					GameObject tourismItem = Instantiate (tourismListItemPrefab, Vector3.zero,
					                                      Quaternion.identity)as GameObject;
					tourismItem.transform.SetParent (tourismListParent);
					tourismItem.transform.localScale = new Vector3 (1, 1, 1);
					
					ButtonPassEventToScrollRect rectParent = tourismItem.transform.FindChild("MissionListButton").GetComponent <ButtonPassEventToScrollRect> ();
					if (rectParent) {
						rectParent.mainScroll = tourismScrollRect;
					}
					
					Transform details = tourismItem.transform.FindChild ("WheresThatDetails");
					Text tourismText = details.FindChild ("TextWheresThatName").GetComponent <Text>();
					tourismText.text = deets.getTourismName ();
					
					// Only clicked spots set "done"; other rows keep the animator's default state.
					if (deets.hasBeenClicked) {
						Animator detailsAnim = details.GetComponent <Animator> ();
						if (detailsAnim) {
							detailsAnim.SetBool ("done", true);
						}
					}
					yield return null;
				}
			}
		}
	}
}
