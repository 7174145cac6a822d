/*
 * Fixed sources carry the sound effects (soundSource, one-shots) and the music (musicSource,
 * looped tracks and stingers). Each looping sound gets an extra AudioSource added to this object,
 * and the caller must pass it back to StopPlay. Volumes come from GameSettingsData on Start and
 * again whenever either volume event fires, while ForceDisableVolume holds both at zero.
 */
using UnityEngine;

/// <summary>
/// Plays sounds and music at the volumes set in GameSettingsData.
/// </summary>
public class SoundsPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioSource soundSource;

    [SerializeField]
    private AudioSource musicSource;

    [SerializeField]
    private AudioClip buttonClickClip;

    [SerializeField]
    private AudioClip enviromentMusic;

    [SerializeField]
    private AudioClip battleMusic;

    [SerializeField]
    private AudioClip battleBossMusic;

    private static SoundsPlayer instance;

    private bool volumeDisabled;

    public static SoundsPlayer Instance
    {
        get
        {
            // Searches the scene when no instance is cached yet, for example if called before
            // Awake or after the cached object was destroyed. It returns null if no SoundsPlayer
            // exists.
            if (instance == null)
            {
                instance = FindObjectOfType<SoundsPlayer>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // The first SoundsPlayer to wake keeps the slot. A later one leaves it as it is.
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        // Both events share one handler because UpdateVolume always resets both sources. The
        // direct call sets the starting volumes.
        GameSettingsData.Instance.onSoundVolumeChanged += UpdateVolume;
        GameSettingsData.Instance.onMusicVolumeChanged += UpdateVolume;
        UpdateVolume();
    }

    private void OnDestroy()
    {
        GameSettingsData.Instance.onSoundVolumeChanged -= UpdateVolume;
        GameSettingsData.Instance.onMusicVolumeChanged -= UpdateVolume;
    }

    public void OnButtonClick()
    {
        PlaySound(buttonClickClip);
    }

    public void PlaySound(AudioClip _clip)
    {
        soundSource.PlayOneShot(_clip);
    }

    /// <summary>
    /// Loops _clip on a source of its own until StopPlay gets that source.
    /// </summary>
    public AudioSource PlaySoundLoop(AudioClip _clip)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = _clip;
        source.loop = true;
        // The loop copies the sound volume only once. UpdateVolume never touches added sources, so
        // later volume changes or ForceDisableVolume do not reach loops that are already playing.
        source.volume = soundSource.volume;
        source.Play();
        return source;
    }

    public void StopPlay(AudioSource _source)
    {
        if (_source != null)
        {
            _source.Stop();
            // This removes the component itself, so the reference the caller holds is no longer
            // usable afterwards.
            Destroy(_source);
        }
    }

    /// <summary>
    /// A short musical cue over the music, at music volume.
    /// </summary>
    public void PlaySoundStringer(AudioClip _clip)
    {
        musicSource.PlayOneShot(_clip);
    }

    public void StartEnviromentMusic()
    {
        PlayMusic(enviromentMusic);
    }

    public void StartBattleMusic()
    {
        PlayMusic(battleMusic);
    }

    public void StartBattleBossMusic()
    {
        PlayMusic(battleBossMusic);
    }

    /// <summary>
    /// Mutes everything for the rest of the session, whatever the settings say.
    /// </summary>
    public void ForceDisableVolume()
    {
        volumeDisabled = true;
        UpdateVolume();
    }

    private void PlayMusic(AudioClip _clip)
    {
        // Play restarts from the beginning, even when the same clip is already playing.
        musicSource.clip = _clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    private void UpdateVolume()
    {
        // Nothing in this class clears volumeDisabled.
        soundSource.volume = volumeDisabled ? 0f : GameSettingsData.Instance.SoundVolume;
        musicSource.volume = volumeDisabled ? 0f : GameSettingsData.Instance.MusicVolume;
    }
}
