/*
 * Holds sound volume, music volume, their enabled flags and one more toggle as a singleton that is
 * created on first access. The values are loaded from PlayerPrefs at that point, defaulting to
 * full volume with everything enabled. The volume getters report 0 while the matching flag is off,
 * and each audio setter raises the matching change event. Nothing is written back until Save is
 * called.
 */
using UnityEngine;

public class GameSettingsData
{
    #region PlayerPrefs keys
    private const string SOUND_VOLUME_KEY = "SettingsSoundVolume";
    private const string SOUND_ENABLED_VOLUME_KEY = "SettingsSoundEnabledVolume";
    private const string MUSIC_VOLUME_KEY = "SettingsMusicVolume";
    private const string MUSIC_ENABLED_VOLUME_KEY = "SettingsMusicEnabledVolume";
    private const string EVERYPLAY_ENAMBLES_KEY = "SettingsEveryplayEnabled";
    #endregion

    /// <summary>
    /// Created on the first read of Instance; the private constructor prevents any other copy from
    /// being made.
    /// </summary>
    private static GameSettingsData instance;

    private float soundVolume;
    private bool soundEnabled;

    private float musicVolume;
    private bool musicEnabled;
    private bool everyplayEnabled;

    public event Callbacks.EmptyCallback onSoundVolumeChanged;
    public event Callbacks.EmptyCallback onMusicVolumeChanged;

    private GameSettingsData()
    {
        LoadSettings();
    }

    public static GameSettingsData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameSettingsData();
            }
            return instance;
        }
    }

    /// <summary>
    /// The stored volume is kept while sound is off, so turning sound back on restores the earlier
    /// level.
    /// </summary>
    public float SoundVolume
    {
        get
        {
            if (!SoundEnabled)
            {
                return 0.0f;
            }
            return soundVolume;
        }
        set
        {
            soundVolume = value;
            if (onSoundVolumeChanged != null)
                onSoundVolumeChanged();
        }
    }

    /// <summary>
    /// Toggling also raises onSoundVolumeChanged, because the effective SoundVolume changes with
    /// it.
    /// </summary>
    public bool SoundEnabled
    {
        get
        {
            return soundEnabled;
        }
        set
        {
            soundEnabled = value;
            if (onSoundVolumeChanged != null)
                onSoundVolumeChanged();
        }
    }

    public float MusicVolume
    {
        get
        {
            if (!MusicEnabled)
            {
                return 0.0f;
            }
            return musicVolume;
        }
        set
        {
            musicVolume = value;
            if (onMusicVolumeChanged != null)
                onMusicVolumeChanged();
        }
    }

    /// <summary>
    /// Like SoundEnabled, toggling raises the music event because MusicVolume's reported value
    /// depends on it.
    /// </summary>
    public bool MusicEnabled
    {
        get
        {
            return musicEnabled;
        }
        set
        {
            musicEnabled = value;
            if (onMusicVolumeChanged != null)
                onMusicVolumeChanged();
        }
    }
    
    /// <summary>
    /// Unlike the audio settings, this setter raises no event.
    /// </summary>
    public bool EveryplayEnabled
    {
        get
        {
            return everyplayEnabled;
        }
        set
        {
            everyplayEnabled = value;
        }
    }

    /// <summary>
    /// The enabled flags are stored as ints; any stored value other than 1 loads as false.
    /// </summary>
    private void LoadSettings()
    {
        soundVolume = PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1.0f);
        soundEnabled = PlayerPrefs.GetInt(SOUND_ENABLED_VOLUME_KEY, 1) == 1 ? true : false;
        musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1.0f);
        musicEnabled = PlayerPrefs.GetInt(MUSIC_ENABLED_VOLUME_KEY, 1) == 1 ? true : false;
        everyplayEnabled = PlayerPrefs.GetInt(EVERYPLAY_ENAMBLES_KEY, 1) == 1 ? true : false;
    }

    /// <summary>
    /// Writes the raw volumes, not the 0 reported while a channel is disabled, then flushes
    /// PlayerPrefs.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, soundVolume);
        PlayerPrefs.SetInt(SOUND_ENABLED_VOLUME_KEY, soundEnabled ? 1 : 0);
        PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, musicVolume);
        PlayerPrefs.SetInt(MUSIC_ENABLED_VOLUME_KEY, musicEnabled ? 1 : 0);
        PlayerPrefs.SetInt(EVERYPLAY_ENAMBLES_KEY, everyplayEnabled ? 1 : 0);
        PlayerPrefs.Save();
    }
}
