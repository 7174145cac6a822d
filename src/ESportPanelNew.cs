/*
 * Shows a panel of four competition tabs. Each tab pairs a TabButton with an ESportTabElement.
 * ActivateTab hides every tab, sets the top background sprite and then shows either the tab's
 * content or a required-level message, depending on the button's IsLocked. PassRestrictions
 * refreshes the lock icons from the level rules; it runs at the end of Init and on each level-up
 * event, which Awake subscribes to and Close unsubscribes from. Init stops at a no-connection
 * popup when the user is not logged in, keeps asking for a display name while it is empty, and can
 * jump to the tab of the latest ended tournament.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ESportPanelNew : BasePanel
{
  [SerializeField]
  private Sprite line_0;

  [SerializeField]
  private Sprite line_1;

  [SerializeField]
  private Sprite line_2;

  [SerializeField]
  private Sprite line_3;

  [SerializeField]
  private Image topTabBG;

  [SerializeField]
  private TabButton eSportTabButton_0;

  [SerializeField]
  private TabButton ESportTabButton_1;

  [SerializeField]
  private TabButton ESportTabButton_2;

  [SerializeField]
  private TabButton ESportTabButton_3;

  [SerializeField]
  private ESportTabElement eSportTab_0;

  [SerializeField]
  private ESportTabElement eSportTab_1;

  [SerializeField]
  private ESportTabElement eSportTab_2;

  [SerializeField]
  private ESportTabElement eSportTab_3;

  [SerializeField]
  private GameObject leaderboardButton;

  [SerializeField]
  private TextMeshProUGUI lockDescription;

  /// <summary>
  /// Leaderboard id of the active tab; ActivateTab sets it and OnLeaderboardClick passes it to
  /// LeaderboardPanel.
  /// </summary>
  private LeaderboardTabEnum currentTab;

  /// <summary>
  /// ActivateTab sets this even when the chosen tab is locked and its content stays hidden.
  /// </summary>
  public ESportTabElement SelectedESportTab { get; internal set; }

  /// <summary>
  /// Filled in Awake so PassRestrictions can walk the four buttons by tab kind.
  /// </summary>
  private Dictionary<ESportTabEnum, TabButton> restrictionMap = new Dictionary<ESportTabEnum, TabButton>();

  /// <summary>
  /// Raised only after the server accepts a new display name.
  /// </summary>
  public Callbacks.EmptyCallback OnNameEntered;

  protected override void Awake()
  {
    base.Awake();

    // Dictionary.Add throws on a duplicate key, so these four adds must run once per instance.
    restrictionMap.Add(ESportTabEnum.Basic, this.eSportTabButton_0);
    restrictionMap.Add(ESportTabEnum.LowKey, ESportTabButton_1);
    restrictionMap.Add(ESportTabEnum.Boujee, ESportTabButton_2);
    restrictionMap.Add(ESportTabEnum.Goat, ESportTabButton_3);

    // Lets the lock icons change as soon as the player levels up while the panel exists.
    Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent += this.PassRestrictions;
  }

  private void PassRestrictions() 
  {
    foreach (KeyValuePair<ESportTabEnum, TabButton> item in restrictionMap)
    {
      bool passRestriction = Scripts.Services.LevelRestrictions.BaseRestriction.PassRestriction(Scripts.Services.LevelRestrictions.RestrictionType.ESportTab, item.Key);
      // The lock image is shown when the level rule for that tab is not passed.
      item.Value.SetActiveLockImage(!passRestriction);
    }
  }

  public void Init(bool activateLatestTournament = false)
  {
    // The Basic tab is activated before the login check, so the first tab is set up even beneath
    // the no-connection popup.
    ActivateTab(ESportTabEnum.Basic);
    this.eSportTabButton_0.SetSelected();
    if (!AccountManager.UserLogedIn)
    {
      this.ProcessNoConnectionToPlayfab(PlayfabWrapper.NoInternetError);
      return;
    }

    // An empty display name opens the name prompt and the tutorial check; the prompt does not
    // block the rest of Init.
    if (string.IsNullOrEmpty(Scripts.Core.Types.Singleton<PlayerData>.Instance.AccountManager.DisplayName))
    {
      this.UpdateTitleName();
      TutorialManager.CheckToStartESportTutorial();
    }

    ActivateTab(ESportTabEnum.Basic);
    this.eSportTabButton_0.SetSelected();

    if (activateLatestTournament)
    {
      ActivateLatestTournament();
    }

    // Lock icons are refreshed last, after ActivateTab has already read IsLocked to choose between
    // content and lock text.
    PassRestrictions();
  }

  public void ActivateLatestTournament()
  {
    // Find returns the first record in list order with a nonzero end time that is already past;
    // when none matches, null keeps the Basic tab active.
    var previousLeaderboard = Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.ESports.EsportsRecords.Find(x => x.endsAt != 0 && TimeUtil.LongToTime(x.endsAt) < TimeUtil.UtcNow);
    if (previousLeaderboard != null)
    {
      // The record ID is matched against the enum name, so an ID of "ESport_2" selects LowKey; an
      // ID that matches none of the four changes nothing.
      if (previousLeaderboard.ID == LeaderboardTabEnum.ESport_1.ToString())
      {
        ActivateTab(ESportTabEnum.Basic);
        eSportTabButton_0.SetSelected();
      }
      else if (previousLeaderboard.ID == LeaderboardTabEnum.ESport_2.ToString()) 
      {
        ActivateTab(ESportTabEnum.LowKey);
        ESportTabButton_1.SetSelected();
      }
      else if (previousLeaderboard.ID == LeaderboardTabEnum.ESport_3.ToString())
      {
        ActivateTab(ESportTabEnum.Boujee);
        ESportTabButton_2.SetSelected();
      }
      else if (previousLeaderboard.ID == LeaderboardTabEnum.ESport_4.ToString())
      {
        ActivateTab(ESportTabEnum.Goat);
        ESportTabButton_3.SetSelected();
      }
    }
  }

  private void UpdateTitleName()
  {
    // Every rejection path reopens this prompt, either directly or from a popup's OK action, so
    // the player is asked again until a name is accepted or cancel closes the panel.
    string title = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TITLE);
    string description = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_DESCRIPTION);
    string placeholder = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_PLACEHOLDER);
    string okButtonText = LocalizationProvider.GetString(StringKey.OK);
    string cancelButtonText = LocalizationProvider.GetString(StringKey.CANCEL);

    MainController.ShowInputPopup(title, description, placeholder,
        (string newName) =>
        {
          // Empty input reopens the prompt with no message.
          if (string.IsNullOrEmpty(newName))
          {
            UpdateTitleName();
          }
          else
          {
            // Names of three characters or fewer are refused: "abc" gets the too-short popup,
            // while "abcd" is sent to the server.
            if (newName.Length <= 3)
            {
              string popupTitle = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TOO_SHORT_TITLE);
              string popupDescription = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TOO_SHORT_DESCRIPTION, newName);
              string okButton = LocalizationProvider.GetString(StringKey.OK);
              MainController.ShowConfirmPopup(popupTitle, popupDescription, UpdateTitleName, okButton);
            }
            else
            {
              PlayfabWrapper.SetPlayerName(newName,
                  (PlayFab.ClientModels.UpdateUserTitleDisplayNameResult result) =>
                  {
                    Logger.Log("name upadted to " + result.DisplayName);
                    // The cached name is taken from the server result, not from the typed text.
                    Scripts.Core.Types.Singleton<PlayerData>.Instance.AccountManager.DisplayName = result.DisplayName;
                    OnNameEntered?.Invoke();
                  },
                   (PlayFab.PlayFabError error) =>
                   {
                     // An unavailable service goes to the no-connection popup, which closes the
                     // panel.
                     if (error.Error == PlayFab.PlayFabErrorCode.ServiceUnavailable)
                     {
                       ProcessNoConnectionToPlayfab(error);
                     }
                     else if (error.Error == PlayFab.PlayFabErrorCode.ProfaneDisplayName)
                     {
                       string popupTitle = LocalizationProvider.GetString(StringKey.ESPORT_PROFANE_NAME_TITLE);
                       string popupDescription = LocalizationProvider.GetString(StringKey.ESPORT_PROFANE_NAME_DESCRIPTION, newName);
                       string okButton = LocalizationProvider.GetString(StringKey.OK);
                       MainController.ShowConfirmPopup(popupTitle, popupDescription, UpdateTitleName, okButton);
                     }
                     else
                     {
                       // Every error other than unavailable service or a profane name is reported
                       // with the name-exists texts.
                       string popupTitle = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_EXISTS_TITLE);
                       string popupDescription = LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_EXISTS_DESCRIPTION, newName);
                       string okButton = LocalizationProvider.GetString(StringKey.OK);
                       MainController.ShowConfirmPopup(popupTitle, popupDescription, UpdateTitleName, okButton);
                     }                       
                   }
                   );
            }
          }
        },
         okButtonText,
         Close,
         cancelButtonText
        );
  }

  private void ProcessNoConnectionToPlayfab(PlayFab.PlayFabError error)
  {
    // Closing this popup closes the panel as well; the error is then handed to AccountManager with
    // an empty callback.
    MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION)
           .AddDescriptionIcon("icon_desc_no connection")
           .AddCloseActions(Close);

    AccountManager.ProcessError(error, null, () => { });
  }

  /// <summary>
  /// Each case sets the selected tab, the leaderboard id, the background and the button state. A
  /// value outside the four cases leaves all tabs hidden and currentTab unchanged.
  /// </summary>
  private void ActivateTab(ESportTabEnum _newTab)
  {
    HideAllTabs();
    switch (_newTab)
    {
      case ESportTabEnum.Basic:
        this.SelectedESportTab = eSportTab_0;
        currentTab = LeaderboardTabEnum.ESport_1;
        SetLineBG(line_0);
        ShowTabContent(_newTab, eSportTabButton_0.IsLocked, eSportTab_0);
        eSportTabButton_0.SetSelected(true);
        break;

      case ESportTabEnum.LowKey:
        this.SelectedESportTab = eSportTab_1;
        currentTab = LeaderboardTabEnum.ESport_2;
        SetLineBG(line_1);
        ShowTabContent(_newTab, ESportTabButton_1.IsLocked, eSportTab_1);
        ESportTabButton_1.SetSelected(true);
        break;

      case ESportTabEnum.Boujee:
        this.SelectedESportTab = eSportTab_2;
        currentTab = LeaderboardTabEnum.ESport_3;
        SetLineBG(line_2);
        ShowTabContent(_newTab, ESportTabButton_2.IsLocked, eSportTab_2);
        ESportTabButton_2.SetSelected(true);
        break;

      case ESportTabEnum.Goat:
        this.SelectedESportTab = eSportTab_3;
        currentTab = LeaderboardTabEnum.ESport_4;
        SetLineBG(line_3);
        ShowTabContent(_newTab, ESportTabButton_3.IsLocked, eSportTab_3);
        ESportTabButton_3.SetSelected(true);
        break;
    }
  }

  private void ShowTabContent(ESportTabEnum tabEnum, bool locked, BaseTabPanel baseTabPanel)
  {
    // The leaderboard button and the lock text are always in opposite states.
    leaderboardButton.SetActive(!locked);
    lockDescription.gameObject.SetActive(locked);

    if (locked)
    {
      // string.Format fills the localized template with the level required for this tab.
      int reqiuredLvl = Scripts.Core.Types.Singleton<SettingsProvider>.Instance.LevelRestrictions.GetESportTabRequiredLevel(tabEnum);
      lockDescription.text = string.Format(LocalizationProvider.GetString(StringKey.ESPORT_REQUIRED_LEVEL), reqiuredLvl);
    }
    else
    {
      // Passes this panel to the tab when it is shown; locked tabs are never shown.
      baseTabPanel.Show(this);
    }
  }

  public void OnClickBackButton()
  {
    SoundsPlayer.Instance.OnButtonClick();
    Close();
  }

  public void OnBasicTabActivated()
  {
    ActivateTab(ESportTabEnum.Basic);
  }

  public void OnLowKeyTabActivated()
  {
    ActivateTab(ESportTabEnum.LowKey);
  }

  public void OnBoujeeTabActivated()
  {
    ActivateTab(ESportTabEnum.Boujee);
  }

  public void OnGoatTabActivated()
  {
    ActivateTab(ESportTabEnum.Goat);
  }

  public void OnLeaderboardClick()
  {
    // Opens the leaderboard for the tab last set by ActivateTab.
    ScreenController.Instance.Show<LeaderboardPanel>(false).Init(currentTab);
  }

  public void OnChangeNameClick()
  {
    UpdateTitleName();
  }

  private void HideAllTabs()
  {
    this.eSportTab_0.Hide();
    this.eSportTab_1.Hide();
    this.eSportTab_2.Hide();
    this.eSportTab_3.Hide();
  }

  private void SetLineBG(Sprite _newSprite)
  {
    // If either the image or the sprite is missing, the previous background stays.
    if (this.topTabBG != null && _newSprite != null)
    {
      this.topTabBG.sprite = _newSprite;
    }
  }

  /// <summary>
  /// Forwards orientation to all four tabs, including the hidden ones.
  /// </summary>
  protected override void OnChangeOrientation(Orientation _newOrientatio)
  {
    base.OnChangeOrientation(_newOrientatio);
    this.eSportTab_0.OnOrientationChange(_newOrientatio);
    this.eSportTab_1.OnOrientationChange(_newOrientatio);
    this.eSportTab_2.OnOrientationChange(_newOrientatio);
    this.eSportTab_3.OnOrientationChange(_newOrientatio);
  }

  public override void Close()
  {
    base.Close();
    // Removes the level-up handler that Awake added.
    Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent -= this.PassRestrictions;
  }
}
