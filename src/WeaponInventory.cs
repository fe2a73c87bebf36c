using System.Collections.Generic;
using UnityEngine;

public class WeaponInventory : MonoBehaviour { 

    //Names that this agent can use...
    public string[] possibleWeaponNames;


    //Allows me to know what weapon this agent is wieldiung in SWAT or not. Should refactor this later.
    [HideInInspector]
    public float selectedSubId;      //SWAT -only. WpnSubId's = 0 or 1.

    [HideInInspector]
    public float selectedWeaponId;  //Used to know which weapon is being wielded in SWAT. WpnClass.

    //This should be refactored so that I can use the selectedWeapon type
    [HideInInspector]
    public Weapon selectedWeapon; 

    //true if this agent can hold a shield, else no.
    public bool isShieldAgent;

    //Not sure I even need this anymore... But in case i do, keep it
    public bool shouldStartWithWeaponOut = false;

	private bool hasInit = false;

    //List of the Weapon Types
    //This should be made private, but I need it for SWAT to show in the inspector...
    [HideInInspector]
    public List<Weapon> availableWeapons = new List<Weapon>();

    //Inits the list of weapons using the strings
    //can do on designtime since strings are fairly static...
    public virtual void Start() {
		// init may already have been called by another script; the flag stops a second run adding
		// every weapon twice.
		if(!hasInit) {
			init();
		}
    }

    //Sets the default selected weapon
    //Mostly used for SWAT/NPC agent setup but also used for out of combat agents
    //that have randomized weapons
    public virtual void setDefaultSelectedWeapon() {
        // Random.Range with ints excludes the max, so the index is 0..Count-1; at least one name
        // must resolve or this throws.
        int randomId = Random.Range(0, availableWeapons.Count);
        selectedWeapon = availableWeapons[randomId];
        selectedSubId = selectedWeapon.weaponSubId; //Keeping for now, but not a fan of selected weapons, will refactor out.
        // Stores the enum's integer value in a float field.
        selectedWeaponId = (int)selectedWeapon.weaponClass; //Keeping for now, but not a fan of selected weapons, will refactor out.
    }

    //init method that sets up weapons
    public void init() {
        foreach(string strName in possibleWeaponNames) {
            // Names the registry does not return are skipped without notice.
            Weapon temp = WeaponRegistry.registry.getWeaponWithName(strName);
            if(temp != null) {
                availableWeapons.Add(temp);
            }
        }

        setDefaultSelectedWeapon();
		hasInit = true;
    }

    //Allowing this though as it is used by SWAT
    public void setSelectedWeapon(Weapon weap) {
        selectedWeapon = weap;
    }
}
