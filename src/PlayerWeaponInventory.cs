/*
 * Keeps the player's weapon belt, owned grenades, weapon skins and per-type ammo counts, and keeps
 * the HUD ammo text, cursor state and achievement awards in step with them. Start fills the belt
 * and default grenade and skin, then in single player loads the saved status over them. Trigger
 * collisions with pickups add weapons, grenades or ammo, and new weapons or grenades are saved at
 * once. Firing spends ammo through useAmmoForWeaponType. getInventoryStatus and
 * setStateFromInventoryStatus turn the inventory into an InventoryStatus and back.
 * clearInventoryState records the current holster and grenade choice in the previous* fields, and
 * a later restore with onRespawn set brings that choice back.
 */
using UnityEngine;

using System.Linq;

using System.Collections;

using System.Collections.Generic;

using UnityEngine.UI;


public class PlayerWeaponInventory : WeaponInventory
{
	/// <summary>
	/// Set in Start only by the instance whose parent is the local player, so other scripts reach
	/// the local inventory through it.
	/// </summary>
	public static PlayerWeaponInventory current;

	[HideInInspector]
  public List<WeaponHolsterSlot> holsterSlots = new List<WeaponHolsterSlot>();

	[HideInInspector]
	public List<Grenade> ownedGrenades = new List<Grenade>();

	[HideInInspector]
	public Grenade selectedGrenade;

	[HideInInspector]
	public int selectedGrenadeIndex;

	[HideInInspector]
	public List<Skin> ownedWeaponSkins = new List<Skin>();

	[HideInInspector]
	public Skin selectedSkin;

	[HideInInspector]
	public int selectedSkinIndex;

  // is the player's selected weapon in it's holster
  [HideInInspector]
	public bool weaponHolstered;


  // the current weapon type the player is holding
	[HideInInspector]
	public WeaponType selectedWeaponType;


    // the weapon type in the player's holster
  [HideInInspector]
	public WeaponType holsteredWeaponType;

	/// <summary>
	/// Set by clearInventoryState before it wipes the inventory, and read by
	/// setStateFromInventoryStatus when onRespawn is true to restore the holster type, the weapon
	/// sub id, the index in the holster and the grenade that were selected before.
	/// </summary>
	[HideInInspector]
  public WeaponType previousHolsteredWeaponType;
	[HideInInspector]
    public float previousHolsteredWeaponSubId;
	[HideInInspector]
	public int previousStateWeaponInHolsterIndex;
	[HideInInspector]
	public int previousStateGrenadeIndex;

	/// <summary>
	/// Found by scene path only for the local or non-networked player, and used by the ammo methods
	/// to show the count of the holstered weapon.
	/// </summary>
	[HideInInspector]
	public GameObject weaponButton;
	[HideInInspector]
	private PlayerSyncOverflow sync;
	[HideInInspector]
	public Animator outlineCanvasAnimator;
	[HideInInspector]
	public InventoryStatus tempInventoryStatus;

	public GameObject ammoPickupPopupPrefab;
	public GameObject weaponPickupPopupPrefab;
	public GameObject grenadePickupPopupPrefab;

	/// <summary>
	/// Set while the out-of-ammo notice is on screen, so repeated empty trigger pulls don't stack
	/// sounds and image toggles.
	/// </summary>
	private bool showingEmpty;
	private AudioSource audioSource;

	/// <summary>
	/// Ammo pools, one per weapon type. Pickups raise them with no upper cap, and firing lowers
	/// them to no less than zero.
	/// </summary>
	public int grenadeAmmo;
	public int pistolAmmo;
	public int rifleAmmo;
	public int specialAmmo;
	public int sniperAmmo;

	public AudioClip emptyAmmo;
	public AudioClip sheathSword;
	public AudioClip holsterGun;
	public AudioClip ammoCollect;

	/// <summary>
	/// Found in Start by scene path only for the local or non-networked player. The grenade ammo
	/// text is written through it.
	/// </summary>
	private GameObject grenadeButton;

	void Awake(){
		// PlayerSyncOverflow sits on the parent object, and isLocal on it decides which instance
		// changes inventory state.
		sync = transform.parent.GetComponent<PlayerSyncOverflow>();
		audioSource = GetComponent<AudioSource>();

		GameObject outlineCanvasGroup = GameObject.Find("OutlineCanvasGroup");
		if (outlineCanvasGroup != null){
			outlineCanvasAnimator = outlineCanvasGroup.GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Order matters: the belt, default grenade and default skin are built first, and in single
	/// player the saved status is loaded over them. Grenade id 0 is therefore always
	/// ownedGrenades[0], and a saved id 0 is skipped as a duplicate.
	/// </summary>
	public override void Start(){
		if (this.transform.parent.GetComponent<UnityEngine.Networking.NetworkIdentity>().isLocalPlayer)
		{
			current = this;
		}

		base.Start();
		populateBeltWithAvailableWeapons();
    setDefaultGrenade();
 		setDefaultWeaponSkin();

		if (ApplicationModel.gameType == GameType.singlePlayer) {
			loadInventoryStatus();
		}

		if (sync.isLocal() || !GetComponent<PlayerMovement>().isNetworked) {
			weaponButton = GameObject.Find("00_BasicFunctionality/CanvasSinglePlayer/SystemScaler/MainWeaponCanvasGroup");
			grenadeButton = GameObject.Find("00_BasicFunctionality/CanvasSinglePlayer/SystemScaler/GrenadeCanvasGroup");

			// Written after loading, so it shows the loaded grenade count rather than the
			// inspector value.
			grenadeButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + grenadeAmmo + "";
		}
	}

  // set the default weapon as holstered
  public override void setDefaultSelectedWeapon(){
    weaponHolstered = true;
  }

  // fill the holsters with the weapon slots listed in the available weapons
  public void populateBeltWithAvailableWeapons() {
    // Each weapon is added without saving. A duplicate class and sub id pair is quietly skipped by
    // addWeaponToBelt.
    for (int i = 0; i < availableWeapons.Count; i++) {
		  Weapon weapon = availableWeapons[i];
			this.addWeaponToBelt(weapon, false);
    }
  }

  // initialize to the default grenade
  public void setDefaultGrenade() {
    // Id 0 is the default grenade. It goes in first, so selectedGrenadeIndex 0 points at it.
    Grenade grenade = GrenadeRegistry.registry.getGrenadeWithId(0);
    this.addGrenadeToInventory(grenade, false);
   	selectedGrenade = grenade;
		selectedGrenadeIndex = 0;
  }

  // initialize to the default weapon skin
  public void setDefaultWeaponSkin() {
    Skin skin = SkinRegistry.registry.getSkinWithTypeAndId(SkinType.weapon, 0);
    this.addSkinToInventory(skin, false);
   	selectedSkin = skin;
		selectedSkinIndex = 0;
  }


  // actually set the weapon skin
	public void setSelectedWeaponSkin(Skin weaponSkin) {
	  selectedSkin = weaponSkin;

    if (PlayerWeaponSwitch.current != null) {
      if (PlayerWeaponSwitch.current.currentWeaponObject != null) {

        WeaponGameObject weaponObject = PlayerWeaponSwitch.current.currentWeaponObject;
        if (weaponObject && weaponObject.skin != null) {
			  weaponObject.skin.material = weaponSkin.skinMaterial;
        }
      }
    }
	}




  // check if a grenade is in owned grenade collection
	public bool checkIfGrenadeIsOwned(Grenade grenade) {
		// Matches by id, not by reference, so a different Grenade instance with the same id counts
		// as owned.
		bool inInventory = false;
		foreach (Grenade g in ownedGrenades) {
	     	if (g.id == grenade.id) {
	        inInventory = true;
	     	}
		}

		return inInventory;
	}

  // check if a skin is in owned skins collection
	public bool checkIfSkinIsOwned(Skin skin) {
		bool inInventory = false;
		foreach (Skin s in ownedWeaponSkins) {
	     	if (s.id == skin.id) {
	        inInventory = true;
	     	}
		}

		return inInventory;
	}

  // if a grenade is not in the grenade collection, add it
  // and add ammo
	public bool addGrenadeToInventory(Grenade grenade, bool shouldSave) {
		bool isOwned = checkIfGrenadeIsOwned(grenade);
		if (!isOwned) {
			ownedGrenades.Add(grenade);

			if (shouldSave) {
				this.saveInventoryStatus();
				if (this.getNumberOfOwnedWeaponsAndGrenades() == WeaponRegistry.registry.weaponArray.Length + GrenadeRegistry.registry.grenadeArray.Length) {
					VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.WeaponCollector);
					SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.WeaponCollector);
				}
			}
		}

		return !isOwned;
	}

  // if a skin is not in the skin collection, add it
	public bool addSkinToInventory(Skin skin, bool shouldSave) {
		// Returns true only for a new skin. Saving happens only when shouldSave is set, and there
		// is no achievement check here.
		bool isOwned = checkIfSkinIsOwned(skin);
		if (!isOwned) {
			ownedWeaponSkins.Add(skin);

			if (shouldSave) {
				this.saveInventoryStatus();
			}
		}

		return !isOwned;
	}


  // check if a weapon exists in the holster slots
  public bool checkIfWeaponExists(Weapon weapon) {
		bool weaponExists = false;
   	foreach (WeaponHolsterSlot holsterSlot in this.holsterSlots) {
   		if (holsterSlot.holsterType == weapon.weaponClass) {
		    foreach (Weapon w in holsterSlot.weapons) {
		      if (w.weaponSubId == weapon.weaponSubId) {
		        weaponExists = true;
		      }
		    }
   		}
   	};

   	return weaponExists;
  }


  // if a weapon is not in the list of holstered weapons, add it
	public bool addWeaponToBelt(Weapon weapon, bool shouldSave) {
		bool holsterHasType = false;
   	foreach (WeaponHolsterSlot holsterSlot in this.holsterSlots) {
   		if (holsterSlot.holsterType == weapon.weaponClass) {
		    bool foundExisting = false;
		    foreach (Weapon w in holsterSlot.weapons) {
		      if (w.weaponSubId == weapon.weaponSubId) {
		        foundExisting = true;
		      }
		    }

		    if (foundExisting) {
		      return false;
		    }

		    holsterSlot.weapons.Add(weapon);
				holsterHasType = true;
   		}
   	};

   	

    // No slot of this class existed, so a new slot is made with the weapon as its only and current
    // entry, at index 0. Slots are thus created in the order their classes are first seen.
    if (!holsterHasType) {
        WeaponHolsterSlot newSlot = new WeaponHolsterSlot();
        newSlot.holsterType = weapon.weaponClass;
        newSlot.weapons.Add(weapon);
				newSlot.current = weapon;

				newSlot.currentIndex = 0;

        this.holsterSlots.Add(newSlot);
    }


    // Saving, and the achievement check that comes with it, happens only for pickups. Filling the
    // belt at startup or on restore passes false.
    if (shouldSave) {
			this.saveInventoryStatus();
			if (this.getNumberOfOwnedWeaponsAndGrenades() == WeaponRegistry.registry.weaponArray.Length + GrenadeRegistry.registry.grenadeArray.Length) {
				VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.WeaponCollector);
				SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.WeaponCollector);
			}
    }

    return true;
	}

  // get all weapons of a specific weapon type
	public Weapon[] getWeaponsOfTypeFromBelt(WeaponType type) {
   	// Returns an empty array when no slot has the type. ToArray copies the slot's list, so callers
   	// can't change the belt through the result.
   	List<Weapon> holsteredWeaponList = new List<Weapon>();

   	for (int i = 0; i < holsterSlots.Count; i++) {
   		if (holsterSlots[i].holsterType == type) {
   			holsteredWeaponList = holsterSlots[i].weapons;
   		}
   	}

   	return holsteredWeaponList.ToArray();
	}

  // get the holster slot for a specific weapon type
  public WeaponHolsterSlot getHolsterSlotForType(WeaponType type) {
	   foreach (WeaponHolsterSlot holsterSlot in this.holsterSlots) {
	   		if (holsterSlot.holsterType == type) {
	   			return holsterSlot;
	   		}
	   };

	   // Null means the player owns no weapon of this type, and callers must check for it.
	   return null;
  }




  // get the current ammo count for a specific weapon type
	public int getAmmoOfType(WeaponType type) {
    int weaponAmmo = 0;
    switch(type)
    {
				case (WeaponType.pistol) :
            weaponAmmo = pistolAmmo;
						break;
				case (WeaponType.rifle) :
            weaponAmmo = rifleAmmo;
						break;
				case (WeaponType.special) :
            weaponAmmo = specialAmmo;
						break;
				case (WeaponType.sniper) :
            weaponAmmo = sniperAmmo;
						break;
				case (WeaponType.grenade) :
            weaponAmmo = grenadeAmmo;
						break;

        default:
            weaponAmmo = 0;
            break;
    }
    return weaponAmmo;
	}

  // collision checks for pickups
	public void OnTriggerEnter(Collider other)
  {
      // Pickups are told apart by collider name. The pad notice and the suck-up effect run on
      // every instance, but ammo is changed only for the local player.
      if (other.name == "AmmoBoxCollider")
      {
      	AmmoPickup pickup = other.GetComponent<AmmoPickup>();

        if (pickup.parentPad != null)
        {
          pickup.parentPad.ammoPickedUp();
        }

        pickup.suckUpToObject(gameObject);

        if (sync.isLocal())
        {
	    		this.addAmmoForWeaponType(pickup.ammoAmount, pickup.ammoType);
	        StartCoroutine(waitToPopupAmmo(pickup.ammoType, pickup.ammoAmount));
	    	}
      }

      if (other.name == "GunPickupCollider")
      {
	      WeaponPickup pickup = other.GetComponent<WeaponPickup>();
				GrenadePickup grenade = other.GetComponent<GrenadePickup>();

				// If both components are present, the grenade pickup wins and the weapon pickup is
				// ignored.
				if (grenade){
		      if (grenade.parentPad != null)
		      {
		      	grenade.parentPad.weaponPickedUp();
		      }

		      if (sync.isLocal())
		      {
		      	Grenade newGrenade = GrenadeRegistry.registry.getGrenadeWithId((int)grenade.grenadeId);
			    	bool grenadeWasAdded = this.addGrenadeToInventory(newGrenade, true);

		      	// A new grenade shows the weapon popup and updates collectibles. An already owned
		      	// one shows an ammo popup, and its starting ammo is added in either case.
		      	if (grenadeWasAdded)
					  {
								StartCoroutine(waitToPopupWeapon(WeaponType.grenade, newGrenade.id));

								CollectibleRegistry.tryUpdateCollectibleStatus();
						}
						else
						{
								StartCoroutine(waitToPopupAmmo(WeaponType.grenade, grenade.ammoToStart));
						}

	        	this.addAmmoForWeaponType(grenade.ammoToStart, WeaponType.grenade);
	      	}

	      	grenade.suckUpToObject(gameObject);
				} else if (pickup) {
		      if (pickup.parentPad != null)
		      {
		      	pickup.parentPad.weaponPickedUp();
		      }

		      if (sync.isLocal())
		      {
		      	Weapon weapon = WeaponRegistry.registry.getWeaponWithTypeAndId(pickup.weaponType, pickup.weaponId);
			    	bool weaponWasAdded = this.addWeaponToBelt(weapon, true);

		      	// Same rule as for grenades: a new weapon shows the weapon popup, a duplicate
		      	// shows the ammo popup, and the pickup's starting ammo is added either way.
		      	if (weaponWasAdded)
					  {
								StartCoroutine(waitToPopupWeapon(weapon.weaponClass, weapon.weaponSubId));

								CollectibleRegistry.tryUpdateCollectibleStatus();
						}
						else
						{
								StartCoroutine(waitToPopupAmmo(pickup.weaponType, pickup.ammoToStart));
						}

	        	this.addAmmoForWeaponType(pickup.ammoToStart, pickup.weaponType);
	      	}

	      	pickup.suckUpToObject(gameObject);
				}
      }
  }

  // pop up for the collected ammo
  IEnumerator waitToPopupAmmo(WeaponType ammoType, int ammoAmount)
  {
    // The half-second delay holds the popup back, and it spawns where the player is when the delay
    // ends, not where the pickup was.
    yield return new WaitForSeconds(0.5f);

    var popup = Instantiate(ammoPickupPopupPrefab, transform.position, Quaternion.identity) as GameObject;
    popup.GetComponent<AmmoPickupPopup>().setDisplayWithTypeAndAmount(ammoType, ammoAmount);
  }

  // popup for the collected weapon
	IEnumerator waitToPopupWeapon(WeaponType weaponType, float subId)
	{
    yield return new WaitForSeconds(0.5f);

		// Grenades use their own popup prefab, which takes only the id. Every other type goes
		// through the weapon popup with its type and sub id.
		if (weaponType == WeaponType.grenade) {
      var popup = Instantiate(grenadePickupPopupPrefab, transform.position, Quaternion.identity) as GameObject;
      popup.GetComponent<GrenadePickupPopup>().setDisplayWithTypeAndAmount(subId);
		} else {
      var popup = Instantiate(weaponPickupPopupPrefab, transform.position, Quaternion.identity) as GameObject;
      popup.GetComponent<WeaponPickupPopup>().setDisplayWithTypeAndAmount(weaponType, subId);
		}
	}

  // consume one ammo when the player fires a weapon
  public bool useAmmoForWeaponType(WeaponType weaponType) {
  	if (sync.isLocal() || !GetComponent<PlayerMovement>().isNetworked) {
	    switch(weaponType)
	    {
					case (WeaponType.pistol) :
		        if (pistolAmmo > 0) {
							pistolAmmo--;
			      	// The main weapon button's text is written whatever the holstered type, so it
			      	// shows the pool just spent.
			      	weaponButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + pistolAmmo + "";
							return true;
						} else {
				      StartCoroutine(displayAmmoEmptyNotice(weaponButton));
						}
		        break;

					case (WeaponType.rifle) :
		        if (rifleAmmo > 0) {
							rifleAmmo--;
			      	weaponButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + rifleAmmo + "";
							return true;
						} else {
				      StartCoroutine(displayAmmoEmptyNotice(weaponButton));
						}
		        break;

					case (WeaponType.special) :
		        if (specialAmmo > 0) {
							specialAmmo--;
			      	weaponButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + specialAmmo + "";
							return true;
						} else {
				      StartCoroutine(displayAmmoEmptyNotice(weaponButton));
						}
		        break;

					case (WeaponType.sniper) :
		        if (sniperAmmo > 0) {
							sniperAmmo--;
			      	weaponButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + sniperAmmo + "";
							return true;
						} else {
				      StartCoroutine(displayAmmoEmptyNotice(weaponButton));
						}
		        break;

					case (WeaponType.grenade) :
		        if (grenadeAmmo > 0) {
							grenadeAmmo--;
			      	grenadeButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + grenadeAmmo + "";
							return true;
						} else {
				      StartCoroutine(displayAmmoEmptyNotice(grenadeButton));
						}
		        break;
	    }
  	}

  	return false;
  }

  // check if there is enough ammo of a given weapon type
  public bool checkAmmoForWeaponType(WeaponType weaponType, int ammoAmount) {
    switch(weaponType)
    {
				case (WeaponType.pistol) :
	        if (pistolAmmo >= ammoAmount) {
            return true;
	        }
	        break;
				case (WeaponType.rifle) :
	        if (rifleAmmo >= ammoAmount) {
            return true;
	        }
	        break;
				case (WeaponType.special) :
	        if (specialAmmo >= ammoAmount) {
            return true;
	        }
	        break;
				case (WeaponType.sniper) :
	        if (sniperAmmo >= ammoAmount) {
            return true;
	        }
	        break;
				case (WeaponType.grenade) :
	        if (grenadeAmmo >= ammoAmount) {
            return true;
	        }
	        break;
    }

    return false;
  }

  // add ammo for a given weapon type
  public void addAmmoForWeaponType(int amountToAdd, WeaponType weaponType) {
  	// Only the local or non-networked instance changes ammo, so remote copies keep their own
  	// counts.
  	if (this.sync.isLocal() || !GetComponent<PlayerMovement>().isNetworked) {
	    switch(weaponType)
	    {
					case (WeaponType.pistol) :
	            this.pistolAmmo += amountToAdd;
			        break;
					case (WeaponType.rifle) :
	            this.rifleAmmo += amountToAdd;
			        break;
					case (WeaponType.special) :
	            this.specialAmmo += amountToAdd;
			        break;
					case (WeaponType.sniper) :
	            this.sniperAmmo += amountToAdd;
			        break;
					case (WeaponType.grenade) :
	            this.grenadeAmmo += amountToAdd;
			        break;
	    }

	    // The grenade text always updates. The main button updates only when the ammo matches the
	    // holstered type; otherwise it would show a pool the player isn't holding.
	    if (weaponType == WeaponType.grenade){
		    grenadeButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + grenadeAmmo + "";
	    } else if (holsteredWeaponType == weaponType) {
		    weaponButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + getAmmoOfType(weaponType) + "";
	    }
  	}
  }

  // switch the holstered weapon to a given weapon type
  // hides the laser sight and sets the special cursor state for special weapons
  public void switchHolsteredWeaponTo(WeaponType weaponType) {
  	this.holsteredWeaponType = weaponType;

  	MouseCursorScript.shared.hideLaserSight();
		MouseCursorScript.shared.isObstructed = false;
  	MouseCursorScript.shared.animator.SetBool("isObstructed", false);
  	GuiCursorScript.shared.mainAnim.SetBool("isObstructed", false);

  	if (weaponType == WeaponType.special) {
  		GuiCursorScript.shared.shouldFollowRealMousePos = true;
  		GuiCursorScript.shared.mainAnim.SetBool("isSpecial", true);
  		MouseCursorScript.shared.animator.SetBool("isSpecial", true);
  		MouseCursorScript.shared.modifiedAnimator.SetBool("isSpecial", true);

  		PlayerMarkerController.controller.planarAnimator.GetComponent<Animator>().SetBool("isSpecial", true);
  	} else {
  		GuiCursorScript.shared.shouldFollowRealMousePos = false;
  		GuiCursorScript.shared.mainAnim.SetBool("isSpecial", false);
  		MouseCursorScript.shared.animator.SetBool("isSpecial", false);
  		MouseCursorScript.shared.modifiedAnimator.SetBool("isSpecial", false);

  		PlayerMarkerController.controller.planarAnimator.GetComponent<Animator>().SetBool("isSpecial", false);
  	}
  }

	// change the current weapon type
  public void setSelectedWeaponType(WeaponType weaponType) {
		// The sound is picked from the type being left, before selectedWeaponType is replaced: a
		// sheath sound when leaving melee, a holster sound for anything else.
		if (selectedWeaponType == WeaponType.melee) {
			audioSource.clip = sheathSword;
			audioSource.Play();
		} else {
			audioSource.clip = holsterGun;
			audioSource.Play();
		}
  	this.selectedWeaponType = weaponType;

    WeaponHolsterSlot holsterSlot = getHolsterSlotForType(this.selectedWeaponType);
    // With no slot for the type, selectedWeapon keeps its old value. Only the local instance sends
    // the choice through sync.
    if (holsterSlot != null) {
	    this.selectedWeapon = holsterSlot.current;

	    if (sync.isLocal())
	    {
	    	sync.SetSelectedWeapon(holsterSlot.current.weaponClass, holsterSlot.current.weaponSubId);
	    }
    }
	}

  // change the current weapon type and id
  public void setSelectedWeaponTypeAndSubId(WeaponType type, float subId) {
    // Looks up the weapon in the registry directly, without checking that it is on the belt, and
    // sends nothing to sync.
    this.selectedWeapon = WeaponRegistry.registry.getWeaponWithTypeAndId(type, subId);
  }

  // set the selected grenade index
	public void setSelectedGrenadeIndex(int nadeIndex) {
		selectedGrenadeIndex = nadeIndex;
	}

  // show the "you're out of ammo" notice
	IEnumerator displayAmmoEmptyNotice(GameObject buttonObject) {
		// The flag blocks overlapping runs, so rapid empty shots play the sound and show the image
		// once per 0.2 seconds.
		if (!showingEmpty) {
			showingEmpty = true;
			audioSource.clip = emptyAmmo;
			audioSource.Play();
		  buttonObject.transform.Find("NoAmmoImage").GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.2f);
			showingEmpty = false;

      buttonObject.transform.Find("NoAmmoImage").GetComponent<Image>().enabled = false;
		}
	}



  // get an assembled inventory status from the current player inventory status,
  // to save the inventory
	public InventoryStatus getInventoryStatus() {

		// holsters
    List<HolsterDetails> holsterDetailsArray = new List<HolsterDetails>();

		// One list is reused for every slot. ToArray copies it before the next Clear, so each
		// HolsterDetails keeps its own sub ids.
		List<float> holsterSlotSubIds = new List<float>();
    foreach (WeaponHolsterSlot holsterSlot in this.holsterSlots) {
		  holsterSlotSubIds.Clear();
		  foreach (Weapon w in holsterSlot.weapons) {
		    holsterSlotSubIds.Add(w.weaponSubId);
		  }

      HolsterDetails holsterDetails = new HolsterDetails();
      holsterDetails.holsterType = holsterSlot.holsterType;
      holsterDetails.currentIndex = holsterSlot.currentIndex;
      holsterDetails.subIds = holsterSlotSubIds.ToArray();

      holsterDetailsArray.Add(holsterDetails);
    };

    
    // grenades
  	List<int> grenadeIdList = new List<int>();
		foreach (Grenade grenade in ownedGrenades) {
  		grenadeIdList.Add(grenade.id);
		};


		// weapon skins
  	List<int> idList = new List<int>();
		foreach (Skin skin in ownedWeaponSkins) {
  		idList.Add(skin.id);
		};

		// inventory status
  	InventoryStatus inventoryStatus = new InventoryStatus();
  	inventoryStatus.holsterSlots = holsterDetailsArray.ToArray();
  	// The saved selection is the holstered type, not selectedWeaponType. The restore code sets
  	// both from this one value.
  	inventoryStatus.selectedHolster = this.holsteredWeaponType;

  	inventoryStatus.grenadeIds = grenadeIdList.ToArray();
  	inventoryStatus.selectedGrenadeIndex = this.selectedGrenadeIndex;

  	inventoryStatus.weaponSkinIds = idList.ToArray();

  	inventoryStatus.grenadeAmmo = this.grenadeAmmo;
  	inventoryStatus.pistolAmmo = this.pistolAmmo;
  	inventoryStatus.rifleAmmo = this.rifleAmmo;
  	inventoryStatus.specialAmmo = this.specialAmmo;
  	inventoryStatus.sniperAmmo = this.sniperAmmo;

  	inventoryStatus.selectedSkinId = this.selectedSkin.id;

  	// Juice lives in PlayerJuice, but it is saved with the inventory so one record restores both.
  	inventoryStatus.juiceAmount = PlayerJuice.current.currentJuice;

  	return inventoryStatus;
	}

  // clear the inventory status
	public InventoryStatus clearInventoryState(){
		// The current choice is recorded before anything is cleared, so
		// setStateFromInventoryStatus with onRespawn can restore it. This needs a slot for
		// holsteredWeaponType that has a current weapon.
		previousStateGrenadeIndex = selectedGrenadeIndex;
		previousHolsteredWeaponType = holsteredWeaponType;
		WeaponHolsterSlot currentHolsterSlot = getHolsterSlotForType(holsteredWeaponType);
		previousStateWeaponInHolsterIndex = currentHolsterSlot.currentIndex;
		previousHolsteredWeaponSubId = currentHolsterSlot.current.weaponSubId;

		// availableWeapons is emptied before populateBeltWithAvailableWeapons runs, so that loop
		// adds nothing and the belt stays empty. Only the default grenade and skin come back.
		availableWeapons.Clear();
		holsterSlots.Clear();

		ownedGrenades.Clear();
		ownedWeaponSkins.Clear();

  	grenadeAmmo = 0;
  	pistolAmmo = 0;
  	rifleAmmo = 0;
  	specialAmmo = 0;
  	sniperAmmo = 0;

		populateBeltWithAvailableWeapons();
		setDefaultGrenade();
		setDefaultWeaponSkin();

  	// The returned status carries only the five ammo fields, all zero here. Holsters, grenades and
  	// skins are left at their default values.
  	InventoryStatus inventoryStatus = new InventoryStatus();
  	inventoryStatus.grenadeAmmo = grenadeAmmo;
  	inventoryStatus.pistolAmmo = pistolAmmo;
  	inventoryStatus.rifleAmmo = rifleAmmo;
  	inventoryStatus.specialAmmo = specialAmmo;
  	inventoryStatus.sniperAmmo = sniperAmmo;

		return inventoryStatus;
	}

  // initialize UI values
	public void initWeaponUI(){
		// Does nothing unless both HUD buttons were found, which happens only for the local or
		// non-networked player.
		if (grenadeButton != null && weaponButton != null) {
	    grenadeButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + grenadeAmmo + "";
    	weaponButton.transform.Find("AmmoText").GetComponent<Text>().text = string.Empty + getAmmoOfType(selectedWeaponType) + "";
		}
	}

  // set local player inventory from dumped inventory status
	public void setStateFromInventoryStatus(InventoryStatus inv, bool onRespawn){
		// i walks the belt in step with inv.holsterSlots, so the i-th saved holster sets the i-th
		// belt slot. That holds when the belt starts empty, because addWeaponToBelt then creates
		// slots in saved order.
		int i = 0;

		bool checkRespawn = false;

		foreach (HolsterDetails holster in inv.holsterSlots) {
		  foreach (float subId in holster.subIds) {
		  	if (onRespawn) {
		  		// On respawn, a holster that holds the weapon selected before the clear gets its
		  		// old index in the holster back, and it becomes the selected holster.
		  		if (previousHolsteredWeaponType == holster.holsterType && previousHolsteredWeaponSubId == subId) {
		  			checkRespawn = true;
		  		}
		  	}

				this.addWeaponToBelt(WeaponRegistry.registry.getWeaponWithTypeAndId(holster.holsterType, subId), false);
		  }

   		if (checkRespawn) {
   			inv.selectedHolster = previousHolsteredWeaponType;
   			holsterSlots[i].currentIndex = previousStateWeaponInHolsterIndex;
   			checkRespawn = false;
   		} else {
			  holsterSlots[i].currentIndex = holster.currentIndex;
		  }

		  // Guards against an out-of-range index. For example, a saved index of 3 on a slot
		  // holding 2 weapons falls back to weapons[0], and an empty slot gets a null current.
		  if (holsterSlots[i].currentIndex < holsterSlots[i].weapons.Count) {
		    holsterSlots[i].current = holsterSlots[i].weapons[holsterSlots[i].currentIndex];
		  } else {
		    if (holsterSlots[i].weapons.Count > 0) {
		      holsterSlots[i].current = holsterSlots[i].weapons[0];
		    } else {
		      holsterSlots[i].current = null;
		    }
		  }

		  i++;
		}

   	// Setting the holster also resets cursor and animator state through switchHolsteredWeaponTo
   	// before the weapon switch script changes the shown weapon.
   	this.selectedWeaponType = inv.selectedHolster;
   	this.switchHolsteredWeaponTo(inv.selectedHolster);
   	PlayerWeaponSwitch.current.changeToWeaponType(this.holsteredWeaponType);

		PlayerJuice.current.updateJuiceBarAmount(inv.juiceAmount);

   	bool checkRespawnGrenade = false;
		foreach (int grenadeId in inv.grenadeIds) {
			// The saved grenade index is restored when onRespawn is set and some saved grenade id
			// equals previousStateGrenadeIndex. Otherwise the saved selectedGrenadeIndex is used.
			if (onRespawn && previousStateGrenadeIndex == grenadeId) {
				checkRespawnGrenade = true;
			}
	    this.addGrenadeToInventory(GrenadeRegistry.registry.getGrenadeWithId(grenadeId), false);
		}

		if (!checkRespawnGrenade) {
	   	this.selectedGrenadeIndex = inv.selectedGrenadeIndex;
	   	// The index is used directly as a position in ownedGrenades, which holds the default
	   	// grenade first, then the saved ids in order, with duplicates skipped.
	   	this.selectedGrenade = ownedGrenades[this.selectedGrenadeIndex];
	   	PlayerWeaponSwitch.current.changeGrenade();
   	} else {
   		this.selectedGrenadeIndex = previousStateGrenadeIndex;
	   	this.selectedGrenade = ownedGrenades[previousStateGrenadeIndex];
	   	PlayerWeaponSwitch.current.changeGrenade();
   	}

   	int skinIndex = 0;
		// skinIndex counts saved ids, including ones skipped as already owned, and is recorded
		// when the id matches the saved selected skin.
		foreach (int skinId in inv.weaponSkinIds) {
      this.addSkinToInventory(SkinRegistry.registry.getSkinWithTypeAndId(SkinType.weapon, skinId), false);
      if (inv.selectedSkinId == skinId) {
      	this.selectedSkin = SkinRegistry.registry.getSkinWithTypeAndId(SkinType.weapon, skinId);
      	this.selectedSkinIndex = skinIndex;
      }
      skinIndex++;
		}

  	// Ammo is set last, after the adds above, and initWeaponUI then shows the restored counts.
  	this.grenadeAmmo = inv.grenadeAmmo;
  	this.pistolAmmo = inv.pistolAmmo;
  	this.rifleAmmo = inv.rifleAmmo;
  	this.specialAmmo = inv.specialAmmo;
  	this.sniperAmmo = inv.sniperAmmo;

  	this.initWeaponUI();
	}


  // save the current player inventory
  public void saveInventoryStatus() {
  	// Builds the whole status from the current fields and gives it to the save manager.
  	GameSaveManager.Instance.SetInventoryStatus(this.getInventoryStatus());
  }

  // clear the player inventory
	public void clearInventoryStatusButDontSave() {
  	// Sends the save manager the status from clearInventoryState, which has zero ammo and default
  	// values elsewhere, while the live inventory is reset.
  	GameSaveManager.Instance.SetInventoryStatus(this.clearInventoryState());
	}

  // load the player inventory and set the state
  public void loadInventoryStatus() {
  	// The loaded status is applied with onRespawn false, so the previous* fields are not used.
  	InventoryStatus status = GameSaveManager.Instance.GetInventoryStatus();
  	this.setStateFromInventoryStatus(status, false);
  }

  // get the total number of owned weapons and grenades
  public int getNumberOfOwnedWeaponsAndGrenades() {
  	// Counts every weapon in every slot plus every owned grenade. For example, slots of 2 and 3
  	// weapons with 1 grenade give 6. The achievement checks compare this total with the registry
  	// sizes.
  	int number = 0;
  	for (int i = 0; i < holsterSlots.Count; i++) {
	    number = number + holsterSlots[i].weapons.Count;
  	}
  	number = number + ownedGrenades.Count;

   	return number;
  }

  // the total number of skins
  public int getNumberOfOwnedSkins() {
  	return ownedWeaponSkins.Count;
  }
}
