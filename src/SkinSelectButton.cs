/*
 * A carousel that shows one owned skin of the typeCarousel kind (weapon, cat or coat). OnEnable
 * copies the owned skins and stored index from the matching inventory and displays that skin
 * without writing back. nextPressed only fires the image animator trigger. The actual change
 * happens in switchImages, which ImageSwapCallback.imgHidden relays to: it advances the index with
 * wrap-around and saves the new skin and index to the inventory.
 */
using System;
using System.Linq;
using System.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkinSelectButton : MonoBehaviour {
    public SkinType typeCarousel;
    public Skin selectedSkin;
    /// <summary>
    /// Replaced with a copy of the owned list each time the carousel is enabled and the matching
    /// inventory exists.
    /// </summary>
    public Skin[] skins;
    [HideInInspector]
    public int currentIndex;

    //References
    [HideInInspector]
    public Image skinImage;
    [HideInInspector]
    public string skinName;

    [HideInInspector]
    public Text skinNameText;

    private Animator imgAnim;

    /// <summary>
    /// Caches the animator, label and image by fixed child names; setSelectedSkin depends on
    /// skinImage and skinNameText being found here.
    /// </summary>
    void Awake() {
        this.imgAnim = this.transform.FindChild("Skin_Image_Wrapper").GetComponent<Animator>();
        this.skinNameText = this.transform.FindChild("TextButton").GetComponent<Text>();
        this.skinImage = this.transform.FindChild("Skin_Image_Wrapper/Skin_Image").GetComponent<Image>();

    }

    void OnEnable() {
        switch (this.typeCarousel) {
            case SkinType.weapon:
                if (PlayerWeaponInventory.current != null) {
                    this.skins = PlayerWeaponInventory.current.ownedWeaponSkins.ToArray();
                    this.currentIndex = PlayerWeaponInventory.current.selectedSkinIndex;
                    // The bounds check skips the display when the stored index is past the end;
                    // with 2 skins and index 2, nothing is shown.
                    if (this.skins.Length > 0 && this.skins.Length > this.currentIndex) {
                        this.setSelectedSkin(this.skins[this.currentIndex], false);
                    }
                }
                break;
            case SkinType.cat:
                if (PlayerTrackaInventory.current != null) {
                    this.skins = PlayerTrackaInventory.current.ownedCatSkins.ToArray();
                    this.currentIndex = PlayerTrackaInventory.current.currentCatIndex;
                    if (this.skins.Length > 0 && this.skins.Length > this.currentIndex) {
                        this.setSelectedSkin(this.skins[this.currentIndex], false);
                    }
                }
                break;
            case SkinType.coat:
                if (PlayerClothing.current != null) {
                    this.skins = PlayerClothing.current.ownedCoatSkins.ToArray();
                    this.currentIndex = PlayerClothing.current.currentCoatIndex;
                    if (this.skins.Length > 0 && this.skins.Length > this.currentIndex) {
                        this.setSelectedSkin(this.skins[this.currentIndex], false);
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Repeats the same bounds-checked display, using whatever skins and index the component holds
    /// when no inventory filled them in OnEnable.
    /// </summary>
    void Start() {
        if (this.skins.Length > 0 && this.skins.Length > this.currentIndex) {
            this.setSelectedSkin(this.skins[this.currentIndex], false);
        }
    }


    /// <summary>
    /// With updatePlayer false, only the image and label change. With true, the skin and
    /// currentIndex are also saved to the matching inventory, and that step is skipped silently
    /// when the inventory is absent.
    /// </summary>
    public void setSelectedSkin(Skin skin, bool updatePlayer) {
        this.selectedSkin = skin;
        this.skinImage.sprite = skin.shopImage;
        string tokenString = String.Empty;
        if (updatePlayer) {
            switch (this.typeCarousel) {
                case SkinType.weapon:
                    if (PlayerWeaponInventory.current != null) {
                        PlayerWeaponInventory.current.setSelectedWeaponSkin(skin);
                        PlayerWeaponInventory.current.selectedSkinIndex = this.currentIndex;
                    }
                    break;
                case SkinType.cat:
                    if (PlayerTrackaInventory.current != null) {
                        PlayerTrackaInventory.current.setSelectedCatSkin(skin);
                        PlayerTrackaInventory.current.currentCatIndex = this.currentIndex;
                    }
                    break;
                case SkinType.coat:
                    if (PlayerClothing.current != null) {
                        PlayerClothing.current.setSelectedCoatSkin(skin);
                        PlayerClothing.current.currentCoatIndex = this.currentIndex;
                    }
                    break;
            }
        }

        // The label reads as the localised skin type, a dash, then the localised name.
        skinNameText.text = skin.getLocalisedSkinType () + " - " + skin.getLocalisedDisplayName ();
    }

    public void nextPressed() {

        // Only starts the animation; the skin is not changed until switchImages runs.
        this.imgAnim.SetTrigger("mapImageChangeTrigger");
    }

    /// <summary>
    /// Steps forward by one: with 3 skins, index 2 becomes 3, which equals Length and wraps to 0.
    /// An index that is still negative wraps to the last skin. skins must be non-empty for the
    /// final lookup, and the result is saved to the player.
    /// </summary>
    public void switchImages() {

        this.currentIndex++;
        if (this.currentIndex == this.skins.Length) {
            this.currentIndex = 0;
        }

        if (this.currentIndex < 0) {
            this.currentIndex = this.skins.Length - 1;
        }
        this.setSelectedSkin(this.skins[this.currentIndex], true);
    }
}
