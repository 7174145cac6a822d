/*
 * Runs the city map screen. Showing it hides the action sub-panel, centres the map on home the
 * first time in the app's run, and checks the daily reward before starting any available tutorial.
 * It also listens for remote account loads and refreshes counters. Building buttons hide the
 * sub-panel and open the matching screen. After showing and after orientation changes, a coroutine
 * briefly relaxes the scroll rect and then clamps its position back into range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CityMapPanel : BasePanel
{
    [SerializeField]
    private ScrollRectEnsureVisible scrollRectEnsureVisible;
    [SerializeField]
    private RectTransform mapCenterRectTransform;
    [SerializeField]
    private RectTransform homeRectTransform;

    /// <summary>
    /// subPanel with action buttons
    /// </summary>
    [SerializeField]
    public SubInventoryPanel subInventoryPanel;

    [SerializeField]
    public GameObject subInventoryPanelGO;

    [SerializeField]
    private RectTransform officeRectTransform;
    [SerializeField]
    private RectTransform storeRectTransform;
    [SerializeField]
    private RectTransform esportRectTransform;
    [SerializeField]
    private RectTransform rssRectTransform;
    [SerializeField]
    private RectTransform prisonRectTransform;
    [SerializeField]
    private RectTransform expoRectTransform;
    [SerializeField]
    private RectTransform mallRectTransform;
    [SerializeField]
    private RectTransform musicFestRectTransform;
    [SerializeField]
    private RectTransform jobsRectTransform;

    /// <summary>
    /// Static, so it is shared by all instances and stays true for the rest of the app's run once
    /// set; only the first Show centres on home.
    /// </summary>
    private static bool firstOpen = false;

    public RectTransform StoreRect
    {
        get { return storeRectTransform; }
    }

    public RectTransform EsportRect
    {
        get { return esportRectTransform; }
    }

    public RectTransform OfficeRect
    {
        get { return officeRectTransform; }
    }

    public RectTransform HomeRect
    {
        get { return homeRectTransform; }
    }

    public RectTransform RSSTheatreRect
    {
        get { return rssRectTransform; }
    }

    public RectTransform PrisonRect
    {
        get { return prisonRectTransform; }
    }

    public RectTransform ExpoRect
    {
        get { return expoRectTransform; }
    }

    public RectTransform MallRect
    {
        get { return mallRectTransform; }
    }

    public RectTransform MusicFestRect
    {
        get { return musicFestRectTransform; }
    }

    public RectTransform JobsRect
    {
        get { return jobsRectTransform; }
    }

    protected override void Awake()
    {
        base.Awake();
        blockInputClose = true;
    }

    private void FirstOpen()
    {
        if (!firstOpen)
        {
            firstOpen = true;
            MoveToTarget(homeRectTransform);
        }
    }

    public override void Show()
    {
        base.Show();
        subInventoryPanel.ForceHidePanel();
        FirstOpen();

        // The daily reward check runs on every Show, and its completion callback starts any
        // available tutorial.
        DailyReward.CheckDailyReward(OnCheckDailyRewardComplete);

        // Added on every Show and removed in Hide, so Show and Hide must stay paired or the
        // handler is added more than once.
        AccountManager.OnLoadRemoteAccount += OnLoadRemoteAccount;
        UpdateCounters();

        // StartCoroutine needs an active GameObject, so the scroll reset is skipped while the
        // panel is inactive in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ResetSroll());
        }
    }

    private void OnCheckDailyRewardComplete()
    {
        TutorialManager.StartAvailableTutorial();
    }

    public void UpdateCounters()
    {
        subInventoryPanel.UpdateCounters();
    }

    public override void Hide()
    {
        base.Hide();
        AccountManager.OnLoadRemoteAccount -= OnLoadRemoteAccount;
    }

    /// <summary>
    /// Runs after a remote account load: it rechecks the daily reward and refreshes counters,
    /// guarding against a missing sub-panel reference.
    /// </summary>
    private void OnLoadRemoteAccount()
    {
        DailyReward.CheckDailyReward(OnCheckDailyRewardComplete);
        if (subInventoryPanel != null)
        {
            subInventoryPanel.UpdateCounters();
        }
    }

    /// <summary>
    /// A null target is ignored; otherwise centring is delegated to the scroll helper.
    /// </summary>
    public void MoveToTarget(RectTransform targerRectTransform)
    {
        if (targerRectTransform == null)
        {
            return;
        }

        scrollRectEnsureVisible.CenterOnTargerDelay(targerRectTransform, false);
    }

    public void OnSettingsButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<SettingsMenuPanel>(false);
    }

    public void OnSelectSquadButtonClicked(string levelName)
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        // Looks up the level setup by exact name; when none matches, a popup names the missing
        // level and the roll panel is not opened.
        LevelSetup levelSetup = MainController.Instance.LevelSetups.Find((setup) => setup.Name.Equals(levelName));
        if (levelSetup == null)
        {
            MainController.ShowConfirmPopup("bad level setup", "no such level seting in settings " + levelName);
            return;
        }
        ScreenController.Instance.Show<RollPanel>(true).Init(levelSetup);
    }

    public void OnESportButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<ESportPanelNew>(true).Init(false);
    }

    public void OnShopButtonClicked()
    {
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<ShopPanel>(true).Init(ShopTabEnum.ParcelTab);
    }

    public void OnJobsButtonClicked()
    {
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<Scripts.UI.Panels.Jobs.JobsPanel>(true);
    }

    public void OnInventoryButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<CharacterInventoryPanel>(true).Init();
    }

    public void OnRSSTheatreButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<RSSPanel>(true).Init();
    }

    public void OnPrisonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Debug.Log("OnPrisonClick");
    }

    public void OnExpoClick()
    {
        // Opens the platform achievements UI, then loads achievements and logs each one's id,
        // progress, completion, last report date and matched type.
        PlayGamesPlatform.Instance.ShowAchievementsUI();
        SoundsPlayer.Instance.OnButtonClick();

        Debug.Log("OnExpoClick");
        Social.LoadAchievements((IAchievement[] achievements) =>
        {
            foreach (IAchievement achievement in achievements)
            {
                // The type starts at First and is replaced by the first enum value from 1 to 15
                // whose achievement ID equals this achievement's id.
                Scripts.Services.Achievements.AchievementType type = Scripts.Services.Achievements.AchievementType.First;
                for (int t = 1; t < 16; t++)
                {
                    var achievementId = Scripts.Services.Achievements.AchievementManager.GetAchievemnentIDByType((Scripts.Services.Achievements.AchievementType)t);
                    if (achievementId.Equals(achievement.id))
                    {
                        type = (Scripts.Services.Achievements.AchievementType)t;
                        break;
                    }
                }
                Debug.LogFormat("{0} : {1} : {2} : {3} type = {4}", achievement.id,
                    achievement.percentCompleted, achievement.completed, achievement.lastReportedDate, type);

            }

        });


    }
    private static Action<IAchievement[]> akk;

    /// <summary>
    /// The input close button on this screen quits the application instead of closing the panel.
    /// </summary>
    public override void CloseByInputButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Application.Quit();
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ResetSroll());
        }
    }

    /// <summary>
    /// For one frame the scroll rect is elastic with zero elasticity; it is then clamped again and
    /// both normalized positions are limited to 0..1, so a horizontal position of 1.2 becomes 1 and
    /// -0.1 becomes 0.
    /// </summary>
    private IEnumerator ResetSroll()
    {
        scrollRectEnsureVisible.Scroll.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;
        scrollRectEnsureVisible.Scroll.elasticity = 0;
        yield return null;
        scrollRectEnsureVisible.Scroll.movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;

        float clampedX = Mathf.Clamp01(scrollRectEnsureVisible.Scroll.horizontalNormalizedPosition);
        float clampedY = Mathf.Clamp01(scrollRectEnsureVisible.Scroll.verticalNormalizedPosition);

        scrollRectEnsureVisible.Scroll.normalizedPosition = new Vector2(clampedX, clampedY);
    }
}
