using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Applies stored music, SFX and mute preferences to the tutorial mixer and its controls, and
/// writes changes back.
/// </summary>
public class TutorialAudioController : MonoBehaviour {

	public AudioMixer tutorialMixer;
	public bool muted;
	public Slider musicSlider;
	public Slider sfxSlider;
	public Toggle audioMutedButton;
	
	// Use this for initialization
	private void Start () 
	{
		//Sets tutorial music and sfx volume to the stored players preferences
		tutorialMixer.SetFloat ("MusicVolume", PlayerPrefs.GetFloat("MusicVolume"));
		// Missing keys read as 0, i.e. 0 dB and not muted.
		tutorialMixer.SetFloat ("SFXVolume", PlayerPrefs.GetFloat("SFXVolume"));
		//Sets tutorial sound to muted based off the stored players audio preferences
		muted = PlayerPrefs.GetInt("isMuted") == 1;
		// Also writes isMuted back to PlayerPrefs.
		MuteTutorial (muted);
		//Move the slider to the correct music level according to the stored preferences
		musicSlider.value = PlayerPrefs.GetFloat ("MusicVolume");
		//Move the slider to the correct sfx volume level according to the stored preferences
		sfxSlider.value = PlayerPrefs.GetFloat("SFXVolume");
		//Check the audio muted box if that was the stored audio preference
		audioMutedButton.isOn = muted;
	}

	//Sets the volume of the tutorial music
	public void SetTutorialMusicVolume(float value)
	{

		tutorialMixer.SetFloat ("MusicVolume", value);

		//Store the current music volume in PlayerPrefs
		ApplicationModel.musicVolume = value;
		// The raw value is stored first and is overwritten below when under -39.
		PlayerPrefs.SetFloat ("MusicVolume", value);

		//Set the mixer to negative 80dB (effectively muting the music) if -40 is reached on the slider
		if (value < -39) 
		{
			// Anything below -39 snaps to -80 in both mixer and prefs. A slider of -39.5 is stored
			// as -80.
			tutorialMixer.SetFloat ("MusicVolume", -80f);

			//Store the current music volume in PlayerPrefs
			ApplicationModel.musicVolume = -80f;
			PlayerPrefs.SetFloat ("MusicVolume", -80f);
		}
	}
	
	//Sets the volume of the tutorials sfx
	public void SetTutorialSFXVolume(float value)
	{
		tutorialMixer.SetFloat ("SFXVolume", value);

		//Store the current sfx volume in PlayerPrefs
		ApplicationModel.sfxVolume = value;
		PlayerPrefs.SetFloat ("SFXVolume", value);

		//Set the mixer to negative 80dB (effectively muting the sfx) if -40 is reached on the slider
		if (value < -39) 
		{
			// Same snapping as music: below -39 becomes -80.
			tutorialMixer.SetFloat ("SFXVolume", -80f);
			
			//Store the current sfx volume in PlayerPrefs
			ApplicationModel.sfxVolume = -80f;
			PlayerPrefs.SetFloat ("SFXVolume", -80f);
		}
	}

	//Sets the tutorial sound to mute or not
	public void MuteTutorial(bool value)
	{
		//If the boolean is true, set the master volume of the game to -80dB (effectively muting it) 
		if (value == true) 
		{
			tutorialMixer.SetFloat ("MasterVolume", -80f);

			//Store the mute audio as true in PlayerPrefs
			ApplicationModel.isMuted = true;
			PlayerPrefs.SetInt("isMuted", 1);

			muted = true;
		} 
		//Else if the boolean is false, set the master volume of the game to the players remembered level before muting 
		else 
		{
			// Unmuting restores ApplicationModel.masterVolume, not a value from PlayerPrefs.
			tutorialMixer.SetFloat ("MasterVolume", ApplicationModel.masterVolume);

			//Store the mute audio as false in PlayerPrefs
			ApplicationModel.isMuted = false;
			PlayerPrefs.SetInt("isMuted", 0);

			muted = false;
		}
	}
}
