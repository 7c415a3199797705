/*
 * Keeps the music and sound levels and the delete-button switch in PlayerPrefs. The static getters
 * read these without a window, defaulting to full volume and hidden delete buttons. Start shows
 * the stored values before adding listeners, so loading them writes nothing back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The settings window: the stored music and sound volumes (0..1) and the switch that shows the delete buttons.</summary>
public class IxrinixSettingsWindow : MonoBehaviour
{
    private const string sfxLevelKey = "SFX_LEVEL";
    private const string musicLevelKey = "MUSIC_LEVEL";
    private const string deleteButtonsKey = "DELETE_BUTTONS_ENABLED";

    public static event Action<bool> onToggledDeleteButtonsVisible;

    public static float GetStoredSfxLevel()
    {
        return PlayerPrefs.GetFloat(sfxLevelKey, 1f);
    }

    public static float GetStoredMusicLevel()
    {
        return PlayerPrefs.GetFloat(musicLevelKey, 1f);
    }

    public static bool AreDeleteButtonsEnabled()
    {
        // Anything other than a stored 1 counts as hidden.
        return PlayerPrefs.GetInt(deleteButtonsKey, 0) == 1;
    }

    public Toggle deleteButtonsToggle;
    public Slider musicSlider;
    public Slider sfxSlider;

    void Start()
    {
        deleteButtonsToggle.isOn = AreDeleteButtonsEnabled();
        deleteButtonsToggle.onValueChanged.AddListener(SetDeleteButtonsVisible);
        musicSlider.value = GetStoredMusicLevel();
        musicSlider.onValueChanged.AddListener(SetMusicLevel);
        sfxSlider.value = GetStoredSfxLevel();
        sfxSlider.onValueChanged.AddListener(SetSfxLevel);
    }

    public void SetMusicLevel(float level) { StoreLevel(musicLevelKey, "musicLevel", level); }

    public void SetSfxLevel(float level) { StoreLevel(sfxLevelKey, "sfxLevel", level); }

    // Keeps the level (0..1) and sets the mixer's parameter in decibels.
    private static void StoreLevel(string key, string mixerParameter, float level)
    {
        PlayerPrefs.SetFloat(key, level);
        PlayerPrefs.Save();
        // AudioMixer.SetFloat returns false and changes nothing if masterMixer exposes no
        // parameter named "musicLevel" or "sfxLevel".
        IxrinixAudioManager.Instance.masterMixer.SetFloat(mixerParameter, VolumeConverter.LinearToDecibel(level));
    }

    public void SetDeleteButtonsVisible(bool visible)
    {
        PlayerPrefs.SetInt(deleteButtonsKey, visible ? 1 : 0);
        PlayerPrefs.Save();
        if (onToggledDeleteButtonsVisible != null)
        {
            // Listeners hear of the switch only after it is saved, so a call to
            // AreDeleteButtonsEnabled inside a handler already gets the new value.
            onToggledDeleteButtonsVisible(visible);
        }
    }
}
