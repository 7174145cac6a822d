/*
 * Shows one leaderboard category with daily, weekly and all-time sub-tabs. Selecting a sub-tab
 * stores the period and calls LoadLeaderboard. That clears the list, shows a loading indicator and
 * asks Leaderboard for the data, where a cache hit answers at once. A shared request counter drops
 * answers from loads that have been superseded. The answer fills the scroll list, sets rows per
 * page by orientation, turns vertical snapping on or off and shows an empty or failure message.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class LeaderboardTabView : BaseTabPanel
{
    /// <summary>
    /// Rows per page: 6 in horizontal orientation, 13 in vertical.
    /// </summary>
    private const int ITEM_PER_PAGE_HORIZONTAL = 6;
    private const int ITEM_PER_PAGE_VERTICAL = 13;

    [SerializeField] private AnimationLoadingText animationLoadingText;
    [SerializeField] private ScrollRectExtentionLeaderboardModel scrollRectExtentionLeaderboardModel;
    [SerializeField] private VerticalScrollSnap verticalScrollSnap;
    [SerializeField] private BaseTabBar baseTabBar;
    [SerializeField] private TabButton tabButton_0;
    [SerializeField] private TabButton tabButton_1;
    [SerializeField] private TabButton tabButton_2;
    [SerializeField] private TextMeshProUGUI messageText;

    /// <summary>
    /// Static, so it is shared by every instance. Each load takes the next number, and a callback
    /// applies its result only if no later load has started. For example, loads 4 and 5 start; when
    /// 4's answer arrives the counter is 5, so it is ignored.
    /// </summary>
    private static int loaderCounter = 0;
    private LeaderboardTabEnum currentLeaderboardTab;
    private LeaderboardType currentLeaderboardType;
    private Leaderboard leaderboardModel;

    /// <summary>
    /// Overwritten from the current orientation each time a load succeeds.
    /// </summary>
    private int itemPerPage = ITEM_PER_PAGE_HORIZONTAL;

    public LeaderboardTabView()
    {
        leaderboardModel = new Leaderboard();
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);
    }

    /// <summary>
    /// Init does not load by itself. It presses the sub-tab for the remembered period, so switching
    /// category keeps, for example, Weekly selected.
    /// </summary>
    public void Init(LeaderboardTabEnum _currentLeaderboardTab)
    {
        currentLeaderboardTab = _currentLeaderboardTab;

        switch (currentLeaderboardType)
        {
            case LeaderboardType.Daily:
                baseTabBar.OnTabButtonPress(tabButton_0);
                break;
            case LeaderboardType.Weekly:
                baseTabBar.OnTabButtonPress(tabButton_1);
                break;
            case LeaderboardType.AllTime:
                baseTabBar.OnTabButtonPress(tabButton_2);
                break;
        }
    }

    public void OnDailyTabActicatad()
    {
        currentLeaderboardType = LeaderboardType.Daily;
        LoadLeaderboard();
    }

    public void OnWeekTabActicatad()
    {
        currentLeaderboardType = LeaderboardType.Weekly;
        LoadLeaderboard();
    }

    public void OnAllTimeTabActicatad()
    {
        currentLeaderboardType = LeaderboardType.AllTime;
        LoadLeaderboard();
    }

    /// <summary>
    /// The leaderboard name comes from the current category and period, so both fields must be set
    /// before calling.
    /// </summary>
    private void LoadLeaderboard()
    {
        loaderCounter++;
        int requestCounter = loaderCounter;

        messageText.text = string.Empty;

        // The list is emptied first so rows from the previous category or period don't stay
        // visible while loading.
        scrollRectExtentionLeaderboardModel.SetupListOfModels(new System.Collections.Generic.List<LeaderboardItemModel>());
        animationLoadingText.ShowLoading();
        // The name takes the form "{category}_{period}"; for example, ESport_1 with Daily gives
        // "ESport_1_Daily".
        leaderboardModel.GetLeaderboard(Leaderboard.GetLeaderboardName(currentLeaderboardTab, currentLeaderboardType),
              new Action<LeaderboardModel>((LeaderboardModel result) =>
                {
                    // On a cache hit this runs synchronously inside GetLeaderboard, so the counter
                    // still matches.
                    if(loaderCounter == requestCounter)
                    {
                        animationLoadingText.HideLoading();

                        scrollRectExtentionLeaderboardModel.PageElements = UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? ITEM_PER_PAGE_HORIZONTAL : ITEM_PER_PAGE_VERTICAL;                        
                        scrollRectExtentionLeaderboardModel.SetupListOfModels(result.Places);

                        itemPerPage = UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? ITEM_PER_PAGE_HORIZONTAL : ITEM_PER_PAGE_VERTICAL;
                        int pagesCount = Mathf.CeilToInt(result.Places.Count);
                        // Snapping is enabled only when there are more places than fit on one
                        // page; otherwise it is switched off.
                        if (pagesCount > itemPerPage)
                        {
                            int elementNotInPage = pagesCount % itemPerPage;
                            if(elementNotInPage > 0)
                            {
                                pagesCount -= elementNotInPage + 1;
                            }

                            verticalScrollSnap.enabled = true;
                            verticalScrollSnap.Init(pagesCount);
                        }
                        else
                        {
                            verticalScrollSnap.enabled = false;
                        }

                        // An empty but successful result shows the empty message instead of the
                        // failure text.
                        if(result.Places.Count == 0)
                        {
                            messageText.text = LocalizationProvider.GetString(StringKey.LEADERBOARD_EMPTY);
                        }
                    }
                }),
              new Callbacks.EmptyCallback(()=>
                {
                    // The failure text is stale-guarded like success, so an old failed request
                    // cannot overwrite a newer result.
                    if (loaderCounter == requestCounter)
                    {
                        messageText.text = LocalizationProvider.GetString(StringKey.LEADERBOARD_FAIL_LOAD);
                        animationLoadingText.HideLoading();
                    }
                })
        );
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// The list is reloaded so page size matches the new orientation; within the cache window the
    /// data comes from the cache.
    /// </summary>
    public override void OnOrientationChange(Orientation _newOrientation)
    {
        base.OnOrientationChange(_newOrientation);

        LoadLeaderboard();
    }
}
