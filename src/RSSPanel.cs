/*
 * Shows a scrollable grid of video cards built from a JSON list kept in title data. Init shows a
 * loading indicator, sets the grid's column count for the current orientation, and asks
 * AccountManager.LoadRssTheatre for title data. On success, the "RSSTheater" entry is parsed into
 * a VideosHolder, sorted newest first, and turned into one card per video cloned from a template
 * card. An empty, unparsable or failing entry shows a "no videos" message. A load error shows a
 * bad-connection popup, and dismissing that popup also closes this panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VideosHolder
{
    public List<RSSVideoModel> videos;

    /// <summary>
    /// Sorts the videos newest first, in place. Each video's publishedAt string is first converted
    /// into publishedAtDateTime. A string that fails to convert gets DateTime.MinValue, so those
    /// videos sort to the end.
    /// </summary>
    public void SortByDateTime()
    {
        if (videos != null && videos.Count > 0)
        {
            for (int i = 0; i < videos.Count; i++)
            {
                var video = videos[i];

                try
                {
                    video.publishedAtDateTime = Convert.ToDateTime(video.publishedAt);
                }
                catch
                {
                    video.publishedAtDateTime = DateTime.MinValue;
                }
            }

            // The lambda's parameters are declared as (y, x) and then compared as x against y,
            // which reverses the order: a later timestamp comes before an earlier one.
            videos.Sort((y, x) => x.publishedAtDateTime.CompareTo(y.publishedAtDateTime));
        }
    }
}

public class RSSPanel : BasePanel
{
    [SerializeField] GameObject showReplayGameObjects;
    [SerializeField] GridLayoutGroup contentLayoutGroup;
    [SerializeField] AnimationLoadingText loadingText;
    [SerializeField] RectTransform contentGrid;
    [SerializeField] RSSVideoCard mainCard;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] private TextMeshProUGUI noVideosText;
    VideosHolder videosHolder;
    /// <summary>
    /// Tracks the cards instantiated so far, so that a later AddVideoCards call can destroy them
    /// before building the new set.
    /// </summary>
    List<RSSVideoCard> addedCards = new List<RSSVideoCard>();

    public void Init()
    {
        loadingText.ShowLoading();
        showReplayGameObjects.SetActive(EveryplayWraper.Instance.RecordIsSuported);
        UpdateGrid(UIRoot.Instance.CurrentOrientation);
        AccountManager.LoadRssTheatre((titleData) =>
        {
            loadingText.HideLoading();

            string str = string.Empty;

            // If the key is absent, only the loading indicator is hidden and no message is shown.
            if(titleData.Data.TryGetValue("RSSTheater", out str))
            {
                if(string.IsNullOrEmpty(str))
                {
                    NoVideos();
                    return;
                }

                // Any exception from parsing, from reading the count, from sorting or from
                // creating cards ends in the catch below, which shows the no-videos message.
                try
                {
                    videosHolder = JsonUtility.FromJson<VideosHolder>(str);

                    if(videosHolder.videos.Count == 0)
                    {
                        NoVideos();
                        return;
                    }

                    videosHolder.SortByDateTime();

                    AddVideoCards(videosHolder);
                }
                catch(Exception e)
                {
                    NoVideos();
                    Debug.Log(e.StackTrace);
                }
            }
        }, (error) =>
        {
            Debug.LogError("LoadRssTheatre load fail, ShowBadConnectionPopup");
            loadingText.HideLoading();
            ConfirmPopupPanel badConnectionPopup = MainController.ShowBadConnectionPopup(null);
            // Closing the popup also closes this panel.
            badConnectionPopup.AddCloseActions(Close);
        });
    }

    public void OnBackButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    /// <summary>
    /// Rebuilds the grid from scratch: it destroys the previous cards, then clones mainCard under
    /// contentGrid once per video, activates each clone, and gives it its model. Cards appear in
    /// list order, so sorting has to happen before this call.
    /// </summary>
    public void AddVideoCards(VideosHolder _videosHolder)
    {
        if(addedCards.Count > 0)
        {
            foreach(RSSVideoCard rsc in addedCards)
            {
                Destroy(rsc.gameObject);
            }

            addedCards.Clear();
        }

        foreach(RSSVideoModel rm in _videosHolder.videos)
        {
            RSSVideoCard newCard = Instantiate(mainCard, contentGrid);
            newCard.gameObject.SetActive(true);
            newCard.Init(rm);
            addedCards.Add(newCard);
        }

        // The scroll reset runs a frame later, once the layout group has placed the new cards.
        StartCoroutine(RepositionGrid());
    }

    IEnumerator RepositionGrid()
    {
        yield return null;
        // In a ScrollRect, a vertical normalized position of 1 is the top, so the newest video is
        // in view.
        scrollRect.verticalNormalizedPosition = 1;
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        UpdateGrid(_newOrientatio);
    }

    /// <summary>
    /// Portrait uses a single column; Landscape and any other orientation use two columns.
    /// </summary>
    void UpdateGrid(Orientation _orientatio)
    {
        switch (_orientatio)
        {
            case Orientation.Portrait:
                contentLayoutGroup.constraintCount = 1;
                break;
            case Orientation.Landscape:
            default:
                contentLayoutGroup.constraintCount = 2;
                break;
        }
    }

    public void OnReplaysButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        EveryplayWraper.Instance.ShowLastFeed();
    }

    void NoVideos()
    {
        noVideosText.text = "No videos, try again later";
    }
}
