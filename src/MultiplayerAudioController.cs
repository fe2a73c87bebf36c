/*
 * Connects the in-match audio settings UI to two AudioMixers and the saved GameAudioSettings. It
 * loads on Start, applies slider and toggle changes to the mixers and ApplicationModel, and saves
 * on disable. There is no load guard here, and MuteMaster always sets hasBeenChanged, so the load
 * in Start leaves the flag set. The first OnDisable after loading therefore saves and requests an
 * autosave.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MultiplayerAudioController : MonoBehaviour
{
    public static MultiplayerAudioController controller;

    public AudioMixer mainMixer;
    public AudioMixer crowdMixer;
    public bool muted = false;
    public Slider musicSlider;
    public Slider sfxSlider;
    public Slider masterSlider;
    public Slider crowdSlider;
    public Toggle audioMutedButton;

    public bool hasBeenChanged = false;
    

    void Start()
    {
        controller = this;
        loadAudioStatus();
    }

    /// <summary>
    /// Leaving the settings saves their changes and asks for an autosave, as the main menu does.
    /// </summary>
    void OnDisable()
    {
        if (checkIfChangedAndSave())
        {
            GameSaveManager.Instance.RequestAutoSave();
        }
    }

    public void loadAudioStatus()
    {
        GameAudioSettings audioSettings = GameSaveManager.Instance.GetGameAudioSettings();
        
        mainMixer.SetFloat("MusicVolume", audioSettings.musicVolume);
        mainMixer.SetFloat("SFXVolume", audioSettings.SFXVolume);
        mainMixer.SetFloat("MasterVolume", audioSettings.masterVolume);
        crowdMixer.SetFloat("MenuSetVolume", audioSettings.crowdVolume);
        muted = audioSettings.isMuted;
        // Muting after the volumes lets a saved mute override the master volume written just
        // above.
        MuteMaster(muted);

        musicSlider.value = audioSettings.musicVolume;
        sfxSlider.value = audioSettings.SFXVolume;
        crowdSlider.value = audioSettings.crowdVolume;
        masterSlider.value = audioSettings.masterVolume;
        audioMutedButton.isOn = muted;               
    }

    public void saveAudioStatus()
    {
        // Fetches the stored settings and overwrites only these five fields, so other fields keep
        // their stored values.
        GameAudioSettings audioSettings = GameSaveManager.Instance.GetGameAudioSettings();

        audioSettings.isMuted = muted;
        audioSettings.musicVolume = musicSlider.value;
        audioSettings.SFXVolume = sfxSlider.value;
        audioSettings.crowdVolume = crowdSlider.value;
        audioSettings.masterVolume = masterSlider.value;

        GameSaveManager.Instance.SetGameAudioSettings(audioSettings);        
    }

    public void SetMusicVolume(float value)
    {
		hasBeenChanged = true;
        mainMixer.SetFloat("MusicVolume", value);
        ApplicationModel.musicVolume = value;
        // Values under -34 become silence at -80. For example, -35 gives -80 while -34 is kept;
        // the slider still holds -35, and that is the value saved.
        if(value<-34)
        {
            mainMixer.SetFloat("MusicVolume", -80);
            ApplicationModel.musicVolume = -80;
        }
    }

    public void SetSFXVolume(float value)
    {
		hasBeenChanged = true;
		mainMixer.SetFloat("SFXVolume", value);
        ApplicationModel.sfxVolume = value;
        if (value<-34)
        {
            mainMixer.SetFloat("SFXVolume", -80);
            ApplicationModel.sfxVolume = -80;
        }
    }

    public void SetCrowdVolume(float value)
    {
        hasBeenChanged = true;
        crowdMixer.SetFloat("MenuSetVolume", value);
        ApplicationModel.crowdVolume = value;
        if (value < -34)
        {
            crowdMixer.SetFloat("MenuSetVolume", -80);
            ApplicationModel.crowdVolume = -80;
        }
    }

    public void SetMasterVolume(float value)
    {
		hasBeenChanged = true;
		ApplicationModel.masterVolume = value;
        // While muted, only ApplicationModel.masterVolume changes and no clamp applies. Unmuting
        // through MuteMaster then applies that stored level.
        if(!ApplicationModel.isMuted)
        {
            mainMixer.SetFloat("MasterVolume", value);
            if (value<-34)
            {
                mainMixer.SetFloat("MasterVolume", -80);
                ApplicationModel.masterVolume = -80;
            }
        }
    }

    public void MuteMaster(bool value)
    {
		hasBeenChanged = true;
		if (value == true)
        {
            mainMixer.SetFloat("MasterVolume", -80);
            ApplicationModel.isMuted = true;
            muted = true;
        }
        else
        {
            // Unmuting restores ApplicationModel.masterVolume rather than reading the slider.
            mainMixer.SetFloat("MasterVolume", ApplicationModel.masterVolume);
            ApplicationModel.isMuted = false;
            muted = false;
        }
    }

    /// <summary>
    /// Saves only when a change was recorded and clears the flag. The return value tells OnDisable
    /// whether to request an autosave.
    /// </summary>
    public bool checkIfChangedAndSave()
    {
        if (hasBeenChanged)
        {
            saveAudioStatus();
            hasBeenChanged = false;
            return true;
        }

        return false;
    }
}
