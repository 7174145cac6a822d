/*
 * Shows one video feed entry: Init stores the model, fills the titles and starts a coroutine that
 * downloads the thumbnail into the raw image. Update rewrites the age label every frame from the
 * publish time. A click plays a sound, raises VideoViewedEvent and opens the video URL. The
 * visibility callbacks hide the background and content while no camera sees the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Scripts.Services.Achievements.Events;

public class RSSVideoCard : MonoBehaviour
{
    #region data

    [SerializeField] private TextMeshProUGUI channelTitle;
    [SerializeField] private TextMeshProUGUI videoTitle;
    [SerializeField] private TextMeshProUGUI timeText;
    [SerializeField] private RawImage ravImage;
    [SerializeField] private Image bgImage;
    [SerializeField] private GameObject content;
    #endregion

    private RSSVideoModel modelToInit;

    public void Init(RSSVideoModel _modelToInit)
    {
        this.modelToInit = _modelToInit;
        this.UpdateUI();
    }

    public void OnButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        EventsSystem.ProccessEvent(new VideoViewedEvent());

        Application.OpenURL(this.modelToInit.OpenURL);
    }

    private void UpdateUI()
    {
        this.videoTitle.text = this.modelToInit.videoTitle;
        this.channelTitle.text = this.modelToInit.channelTitle;
        StartCoroutine(LoadImageIntoTexture(this.modelToInit.thumbnail));
    }

    void Update()
    {
        if(this.modelToInit != null)
        {
            if (timeText != null)
            {
                var timeDif = System.DateTime.UtcNow - this.modelToInit.publishedAtDateTime;
                // An hour or more shows the day/hour span with the localized ago text (26 hours
                // has Days 1); under an hour, e.g. 45 minutes, shows the recently text.
                if (timeDif.Days > 0 || timeDif.Hours > 0)
                {
                    this.timeText.text = string.Format("{0} {1}", TimeUtil.StringTimeFromSpanDayHour(timeDif), LocalizationProvider.GetString(StringKey.AGO));
                }
                else
                {
                    this.timeText.text = LocalizationProvider.GetString(StringKey.RECENTLY);
                }
            }
        }
    }

    System.Collections.IEnumerator LoadImageIntoTexture(string url)
    {
        // Start a download of the given URL 
        Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        var www = new WWW(url);

        // wait until the download is done 
        yield return www;

        // Load the texture and resize it accordingly
        www.LoadImageIntoTexture(tex);

        // Assigned only after the download finishes; until then the raw image keeps whatever
        // texture it had.
        this.ravImage.texture = tex;
    }


    private void OnBecameVisible()
    {
        SetVisible(true);
    }

    private void OnBecameInvisible()
    {
        SetVisible(false);
    }

    /// <summary>
    /// Unity sends OnBecameVisible and OnBecameInvisible when a renderer on this object changes
    /// visibility to cameras.
    /// </summary>
    private void SetVisible(bool _visible)
    {
        this.bgImage.enabled = _visible;
        this.content.SetActive(_visible);
    }
}
