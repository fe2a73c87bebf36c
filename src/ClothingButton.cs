/*
 * Lets the player switch between one chosen outfit and outfit 0, using a Toggle and a hotkey.
 * Start keeps the toggle disabled until an outfit id is assigned, and does that itself with the
 * second owned outfit when the player owns more than one. Update flips the toggle on the clothing
 * key, unless a menu is open, the player is frozen in an animation, or the player is on the first
 * mission. The toggle's value is handed to changeClothingToIdSet, which picks the outfit and plays
 * the matching rotation animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClothingButton:MonoBehaviour
{
	
	public static ClothingButton shared;

	public int clothingIdToChangeTo;
	
	private Animator clothingImageAnim;
	private Animator rotationAnim;
	
	[HideInInspector]public bool clothingSet;
	
	[HideInInspector]public Toggle tog;
	
	void Start ()
	{
		shared = this;
		
		clothingImageAnim = transform.FindChild ("ButtonImage/ClothingImage").GetComponent <Animator>();
		rotationAnim = transform.FindChild ("ButtonImage/Rotate_MaskImage").GetComponent <Animator>();
		
		tog = GetComponent <Toggle>();
		// The toggle stays non-interactable until enableButton runs, so the hotkey in Update does
		// nothing before then.
		tog.interactable = false;
		
		if (PlayerClothing.current != null && PlayerClothing.current.ownedOutfits.Count > 1){
			
			enableButton (PlayerClothing.current.ownedOutfits[1].id);
			PlayerClothing.current.currentWheelIndex = 1;
		}
	}
	
	void Update () {
		if (!GameShortcuts.anyMenuShown () && GameControls.controls.clothingButtonPressed ()) {
			
			if (!PlayerMovement.current.frozenInAnim && !PlayerMovement.current.onFirstMission) {
				if (tog.interactable) {
					manuallySetToggle (!clothingSet);
				}
			}
		}
	}
	
	public void changeClothingToIdSet (bool toggleValue) {
		
		clothingSet = toggleValue;
		
		if (clothingSet) {
			//toggle on the clothing for the clothing id..
			PlayerClothing.current.changeToClothingOfType (clothingIdToChangeTo);
			rotationAnim.SetTrigger ("on");
		} else {
			//toggle to regular clothing
			PlayerClothing.current.changeToClothingOfType (0);
			rotationAnim.SetTrigger ("off");
		}
	}
	
	public void hideNotification () {
		transform.parent.GetComponent <Animator> ().SetTrigger ("closeNewClothing");
	}
	
	public void enableButton (int id) {
		tog.interactable = true;
		setButtonId (id);
	}
	
	public void manuallySetToggle (bool toggleValue){
		tog.isOn = toggleValue;
		clothingSet = toggleValue;
	}
	
	/// <summary>
	/// The id is truncated for the outfit change, but the animator gets the raw float. For example,
	/// 2.7 stores id 2 while "outfitID" becomes 2.7.
	/// </summary>
	public void setButtonId (float clotingId) {
		clothingIdToChangeTo = (int) clotingId;
		clothingImageAnim.SetFloat ("outfitID", clotingId);
	}
	
}
