/*
 * Binds the settings menu to the GameSettingsData instance, pushing stored values into the
 * controls on Show and writing user changes back. The sound and music sliders double as on/off
 * switches: dragging to zero disables the channel, dragging above zero re-enables it with that
 * volume. Settings are saved on Close, when the app pauses and when it loses focus.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Scripts.UI.Components;

public class SettingsMenuPanel : BasePanel
{
    [SerializeField]
    private Sprite soundOnSprite;
    [SerializeField]
    private Sprite soundOffSprite;
    [SerializeField]
    private Sprite musicOnSprite;
    [SerializeField]
    private Sprite musicOffSprite;

    [SerializeField]
    private Image soundImage;
    [SerializeField]
    private Image musicImage;

    [SerializeField]
    private Button soundToggleButton;
    [SerializeField]
    private Button musicToggleButton;

    [SerializeField]
    private Slider soundSlider;
    [SerializeField]
    private Slider musicSlider;
    [SerializeField]
    private Toggle replayToggle;

    [SerializeField]
    private TextMeshProUGUI versionText;
    [SerializeField]
    private LocalizedButton termsOfServiceButton;
    [SerializeField]
    private LocalizedButton privacyPolicyButton;

    /// <summary>
    /// Null until the first Show; SaveSettings checks for this, but the value and toggle handlers
    /// assume Show has already run.
    /// </summary>
    private GameSettingsData playerSettingsData;

    public override void Show()
    {
        base.Show();
        playerSettingsData = GameSettingsData.Instance;
        UpdateUIFromSettings();
        termsOfServiceButton.Initialize(StringKey.TERMS_OF_SERVICE, OnClickTermsOfService);
        privacyPolicyButton.Initialize(StringKey.PRIVACY_POLICY, OnClickPrivacyPolicy);
    }

    private void UpdateUIFromSettings()
    {
        soundSlider.value = playerSettingsData.SoundVolume;
        UpdateSoundUI();
        musicSlider.value = playerSettingsData.MusicVolume;
        UpdateMusicUI();

        versionText.text = string.Empty;

        // The replay toggle is hidden when recording is unsupported, yet its state is still loaded
        // from settings.
        replayToggle.gameObject.SetActive(EveryplayWraper.Instance.RecordIsSuported);
        replayToggle.isOn = playerSettingsData.EveryplayEnabled;
    }

    public override void Close()
    {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();

        SaveSettings();
    }

    /// <summary>
    /// Unity message; saves when the app is backgrounded, since Close may never be called then.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            SaveSettings();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if(!focus)
        {
            SaveSettings();
        }
    }

    private void SaveSettings()
    {
        if (playerSettingsData != null)
        {
            playerSettingsData.Save();
        }
    }

    /// <summary>
    /// Enabled at volume 0.6 and dragged to 0 disables sound but keeps 0.6 stored, so re-enabling
    /// restores it; disabled and dragged to 0.4 stores 0.4 and enables sound.
    /// </summary>
    public void OnSoundValueChange()
    {
        float soundValue = soundSlider.value;
        if (playerSettingsData.SoundEnabled)
        {
            if (soundValue == 0.0f)
            {
                playerSettingsData.SoundEnabled = !playerSettingsData.SoundEnabled;
            }
            else
            {
                playerSettingsData.SoundVolume = soundValue;
            }
        }
        else
        {
            if (soundSlider.value > 0.0f)
            {
                playerSettingsData.SoundVolume = soundValue;
                playerSettingsData.SoundEnabled = true;
            }
            else
            {
                soundSlider.value = 0.0f;
                playerSettingsData.SoundEnabled = false;
            }
        }
        UpdateSoundUI();
    }

    public void OnReplayButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        playerSettingsData.EveryplayEnabled = replayToggle.isOn;
    }

    /// <summary>
    /// Turning sound off moves the slider to zero without touching the stored volume, so turning it
    /// back on restores the earlier level.
    /// </summary>
    public void OnSoundToggleClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        playerSettingsData.SoundEnabled = !playerSettingsData.SoundEnabled;
        if (playerSettingsData.SoundEnabled)
        {
            soundSlider.value = playerSettingsData.SoundVolume;
        }
        else
        {
            soundSlider.value = 0.0f;
        }
    }

    private void UpdateSoundUI()
    {
        bool enabled = playerSettingsData.SoundEnabled;
        soundImage.sprite = enabled ? soundOnSprite : soundOffSprite;
    }

    /// <summary>
    /// Same enable and volume rules as OnSoundValueChange, applied to music.
    /// </summary>
    public void OnMusicValueChange()
    {
        float musicValue = musicSlider.value;
        if (playerSettingsData.MusicEnabled)
        {
            if (musicValue == 0.0f)
            {
                playerSettingsData.MusicEnabled = !playerSettingsData.MusicEnabled;
            }
            else
            {
                playerSettingsData.MusicVolume = musicValue;
            }
        }
        else
        {
            if (musicSlider.value > 0.0f)
            {
                playerSettingsData.MusicVolume = musicValue;
                playerSettingsData.MusicEnabled = true;
            }
            else
            {
                musicSlider.value = 0.0f;
                playerSettingsData.MusicEnabled = false;
            }
        }
        UpdateMusicUI();
    }

    public void OnMusicToggleClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        playerSettingsData.MusicEnabled = !playerSettingsData.MusicEnabled;
        if (playerSettingsData.MusicEnabled)
        {
            musicSlider.value = playerSettingsData.MusicVolume;
        }
        else
        {
            musicSlider.value = 0.0f;
        }
    }

    private void UpdateMusicUI()
    {
        bool enabled = playerSettingsData.MusicEnabled;
        musicImage.sprite = enabled ? musicOnSprite : musicOffSprite;
    }

    public void OnClickAccountLogin()
    {
        ScreenController.Instance.Show<AccountPanel>(false);
        SoundsPlayer.Instance.OnButtonClick();
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void OnClickResetPurchase()
    {
        SoundsPlayer.Instance.OnButtonClick();
    }

    public void OnClickHowToPlay()
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<HelpPanel>(false);
    }

    /// <summary>
    /// Both handlers open the publisher's legal pages in the system browser.
    /// </summary>
    private void OnClickTermsOfService()
    {
        Application.OpenURL("https://www.publisher.example/terms-of-service");
    }
    private void OnClickPrivacyPolicy()
    {
        Application.OpenURL("https://www.publisher.example/privacy-policy");
    }
}
