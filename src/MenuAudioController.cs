/*
 * Connects the main menu's audio settings UI to two AudioMixers and the saved GameAudioSettings.
 * Start loads the saved values into the mixers, then into the sliders and the mute toggle. The
 * setter callbacks write mixer parameters and ApplicationModel, turn any value below -34 into
 * silence at -80, and set hasBeenChanged. checkIfChangedAndSave writes the slider values back only
 * when something changed. leaveMenu starts a one-second fade of the menu music.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MenuAudioController : MonoBehaviour
{
    public static MenuAudioController shared;

    public AudioMixer mainMixer;
    public AudioMixer crowdMixer;
    public bool muted = false;
    public Slider musicSlider;
    public Slider sfxSlider;
    public Slider crowdSlider;
    public Slider masterSlider;
    public Toggle audioMutedButton;

    public bool initLoad = false;
    public bool hasBeenChanged = false;

    public GameAudioSettings settings;
  
    void Start()
    {
        shared = this;
        loadAudioStatus();
    }
    
   

    public void loadAudioStatus()
    {
        GameAudioSettings audioSettings = GameSaveManager.Instance.GetGameAudioSettings();
        // If slider or toggle callbacks are wired to the setters, the assignments below invoke
        // them. initLoad keeps those calls from marking the settings as changed, and it must be
        // cleared at the end of this method.
        initLoad = true;
        mainMixer.SetFloat("MusicVolume", audioSettings.musicVolume); 
        mainMixer.SetFloat("SFXVolume", audioSettings.SFXVolume);
        mainMixer.SetFloat("MasterVolume", audioSettings.masterVolume);
        crowdMixer.SetFloat("MenuSetVolume", audioSettings.crowdVolume);
        muted = audioSettings.isMuted;
        // Muting after the volumes are written lets a saved mute override the master volume just
        // applied.
        MuteMaster(muted);

        musicSlider.value = audioSettings.musicVolume;
        sfxSlider.value = audioSettings.SFXVolume;
        crowdSlider.value = audioSettings.crowdVolume;
        masterSlider.value = audioSettings.masterVolume;
        audioMutedButton.isOn = muted;
        
        initLoad = false;
    }

    public void saveAudioStatus()
    {
        // Only these five fields are overwritten on the fetched settings object, so other stored
        // fields are kept.
        GameAudioSettings audioSettings = GameSaveManager.Instance.GetGameAudioSettings();
        audioSettings.isMuted = muted;
        audioSettings.musicVolume = musicSlider.value;
        audioSettings.SFXVolume = sfxSlider.value;
        audioSettings.crowdVolume = crowdSlider.value;
        audioSettings.masterVolume = masterSlider.value;

        GameSaveManager.Instance.SetGameAudioSettings(audioSettings);
    }

    public void SetMenuMusicVolume(float value)
    {
        if (!initLoad)
        { hasBeenChanged = true; }
        mainMixer.SetFloat("MusicVolume", value);
        ApplicationModel.musicVolume = value;
        // Values under -34 become silence. For example, a slider at -35 sets the mixer and
        // ApplicationModel to -80, while -34 stays -34. The slider keeps -35, and that slider
        // value is what gets saved.
        if (value < -34)
        {
          
            mainMixer.SetFloat("MusicVolume", -80);
            ApplicationModel.musicVolume = -80;
        }
    }

    public void SetMenuSFXVolume(float value)
    {
        if (!initLoad)
        { hasBeenChanged = true; }
        mainMixer.SetFloat("SFXVolume", value);
        ApplicationModel.sfxVolume = value;
        if (value < -34)
        {
            mainMixer.SetFloat("SFXVolume", -80);
            ApplicationModel.sfxVolume = -80;
        }
    }

    public void SetCrowdVolume(float value)
    {
        if (!initLoad)
        { hasBeenChanged = true; }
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
        if (!initLoad)
        { hasBeenChanged = true; }
        ApplicationModel.masterVolume = value;
        // While muted, only ApplicationModel is updated and no clamp applies. For example, setting
        // -40 while muted stores -40, and MuteMaster(false) later applies -40 to the mixer.
        if (!ApplicationModel.isMuted)
        {
            mainMixer.SetFloat("MasterVolume", value);
            if (value < -34)
            {
                mainMixer.SetFloat("MasterVolume", -80);
                ApplicationModel.masterVolume = -80;
            }
        }
    }

    public void MuteMaster(bool value)
    {
        if (!initLoad)
        { hasBeenChanged = true; }
        if (value == true)
        {
            mainMixer.SetFloat("MasterVolume", -80);
            ApplicationModel.isMuted = true;
            muted = true;
        }
        else
        {
            // Unmuting restores the last master level recorded in ApplicationModel, not the slider
            // value.
            mainMixer.SetFloat("MasterVolume", ApplicationModel.masterVolume);
            ApplicationModel.isMuted = false;
            muted = false;
        }
    }

    public void leaveMenu()
    {
        StartCoroutine(fadeOutMainMusic());
    }

    /// <summary>
    /// Returns true only when a save happened and clears the flag, so repeated calls save at most
    /// once per change.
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

    /// <summary>
    /// Lowers MenuMusicVolume from -25 toward -65 over one second of real time, so Time.timeScale
    /// does not affect it. At timer 0.5 it writes -45. The loop ends before writing -65, so the
    /// last value is the one from the final frame under one second.
    /// </summary>
    private IEnumerator fadeOutMainMusic() {
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0.0f;
        float time = 1.0f;

        while (timer < time) {
            mainMixer.SetFloat("MenuMusicVolume", (-25.0f - (40.0f * (timer / time))));
            timer += (Time.realtimeSinceStartup - lastTime);
            lastTime = Time.realtimeSinceStartup;

            yield return null;
        }

    }

}
