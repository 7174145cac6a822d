/*
 * Hosts the leaderboard screen with four category tabs that all drive a single shared
 * LeaderboardTabView. Init selects a category by simulating a click on its tab button. Each
 * On…TabActivated handler hides the tab view, swaps the top strip sprite, shows the view again and
 * re-initialises it with that category's enum value. Hiding the panel or changing orientation is
 * forwarded to the tab view.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanel : BasePanel
{
    [SerializeField] private Sprite line_0;
    [SerializeField] private Sprite line_1;
    [SerializeField] private Sprite line_2;
    [SerializeField] private Sprite line_3;
    [SerializeField] private Image topTabBG;

    //Tabs
    [SerializeField] private TabButton tabButton_0;
    [SerializeField] private TabButton tabButton_1;
    [SerializeField] private TabButton tabButton_2;
    [SerializeField] private TabButton tabButton_3;

    /// <summary>
    /// One view serves all four categories; the handlers only change the enum passed to its Init
    /// and the strip sprite.
    /// </summary>
    [SerializeField] private LeaderboardTabView tab_0;

    public override void Hide()
    {
        base.Hide();
        HideAllTabs();
    }
    
    public void Init(LeaderboardTabEnum currentTab)
    {
        ActivateTab(currentTab);
    }

    /// <summary>
    /// Enum values not listed in the switch leave every tab button untouched.
    /// </summary>
    private void ActivateTab(LeaderboardTabEnum _newTab)
    {
        switch (_newTab)
        {
            case LeaderboardTabEnum.ESport_1:
                tabButton_0.OnTabClick();
                break;
            case LeaderboardTabEnum.ESport_2:
                tabButton_1.OnTabClick();
                break;
            case LeaderboardTabEnum.ESport_3:
                tabButton_2.OnTabClick();
                break;
            case LeaderboardTabEnum.ESport_4:
                tabButton_3.OnTabClick();
                break;
        }
    }

    public void OnClickBackButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    /// <summary>
    /// The view is hidden, then shown, before Init, so Init runs against a freshly shown panel;
    /// Init then picks the daily, weekly or all-time sub-tab.
    /// </summary>
    public void OnBasicTabActivated()
    {
        HideAllTabs();
        SetLineBG(line_0);
        tab_0.Show(this);
        tab_0.Init(LeaderboardTabEnum.ESport_1);
    }

    public void OnLowKeyTabActivated()
    {
        HideAllTabs();
        SetLineBG(line_1);
        tab_0.Show(this);
        tab_0.Init(LeaderboardTabEnum.ESport_2);
    }

    public void OnBoujeeTabActivated()
    {
        HideAllTabs();
        SetLineBG(line_2);
        tab_0.Show(this);
        tab_0.Init(LeaderboardTabEnum.ESport_3);
    }

    public void OnGoatTabActivated()
    {
        HideAllTabs();
        SetLineBG(line_3);
        tab_0.Show(this);
        tab_0.Init(LeaderboardTabEnum.ESport_4);
    }

    public void OnLeaderboardClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
    }

    private void HideAllTabs()
    {
        tab_0.Hide();
    }

    /// <summary>
    /// A null sprite or missing background image leaves the current strip sprite in place.
    /// </summary>
    private void SetLineBG(Sprite _newSprite)
    {
        if(topTabBG != null && _newSprite != null)
        {
            topTabBG.sprite = _newSprite;
        }
    }

    /// <summary>
    /// The tab view reloads on orientation change because its rows per page depend on orientation.
    /// </summary>
    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);


        tab_0.OnOrientationChange(_newOrientatio);
    }
}
