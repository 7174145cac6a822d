/*
 * Persistent app bootstrapper: the first instance survives scene loads and, in Awake, starts
 * connectivity, privacy, AppsFlyer, settings, PlayFab login and ads. It routes the login outcome
 * to the city map, the tutorial and jobs. It counts time spent outside a game. It keeps started
 * and completed game counters in PlayerPrefs, which fire one-off tutorial events at set counts. It
 * also offers static helpers that open and initialize confirm, input and app-update popups through
 * ScreenController.
 */
using System.Collections.Generic;
using Scripts.Services.AppsFlyer;
using UnityEngine;
using PlayFab.ClientModels;
using Scripts.Core.Types;
using Scripts.Services.Achievements;
using Scripts.Services.ForceUpdate;
using Scripts.Services.InternetReachability;
using Scripts.Services.Jobs;
using Scripts.Services.Privacy;

public class MainController : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the two game counters, read in Awake and written on each increment.
    /// </summary>
    private const string GAMES_STARTED_COUNT = "@gamesStarted";
    private const string GAMES_COMPLITED_COUNT = "@gamesComplited";

    public static MainController Instance;
    
    public List<LevelSetup> LevelSetups;
    public LevelSetup TutorialLevelSetup;

    public IGameModeSetting gameModeSettings;

    public float distanceToSkipSQR = 450;

    public float TimeInMenu { get; internal set; }

    public static int GamesStarted { get; internal set; }
    public static int GamesComplited { get; internal set; }

    private void Awake()
    {
       // Any later copy is destroyed immediately and returns before service setup runs again, so
       // one instance persists across scene loads.
       if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);
        
        SingletonMonoBehaviour<InternetReachabilityService>.Instance.Initialize(InspectorType.Ping);
        
        PrivacyService.FetchStatus();
        
        AppsFlyerService.Initialize();
        
        // Local settings load first, with StoreManager.Instance.Init as their callback. The login
        // call then takes OnPlayfabLoginOk for success and CheckAppVersionOffline for the other
        // outcome.
        SettingsProvider.Instance.LoadLocalSettings(StoreManager.Instance.Init);
        PlayerData.Instance.LoginToPlayfab(OnPlayfabLoginOk, CheckAppVersionOffline);
        
        Application.targetFrameRate = 60;
        
        AdsManager.Init();
        
        TimeInMenu = 0;
        // Counters are restored from PlayerPrefs, defaulting to 0 on first launch, so the event
        // thresholds count across sessions.
        GamesStarted = PlayerPrefs.GetInt(GAMES_STARTED_COUNT, 0);
        GamesComplited = PlayerPrefs.GetInt(GAMES_COMPLITED_COUNT, 0);
    }

    private void OnApplicationFocus(bool isFocus)
    {
        // Privacy status is fetched again each time the app regains focus, not when it loses
        // focus.
        if (!isFocus) return;
        PrivacyService.FetchStatus();
    }

    private void Update()
    {
        // Menu time accumulates only while no GameManager exists; GameLevelStarted resets it to 0.
        if (GameManager.Instance != null) return;
        TimeInMenu += Time.deltaTime;
    }

    public void GameLevelStarted()
    {
        TimeInMenu = 0;
    }

    /// <summary>
    /// Success path: reload inventory and character state, reset any in-progress job and load
    /// achievements, then request server settings. The map, tutorial and jobs start only once
    /// OnReloadSettings runs.
    /// </summary>
    private void OnPlayfabLoginOk(LoginResult _loginResult)
    {
        Debug.LogWarningFormat("user id = {0}", _loginResult.PlayFabId);
        InventoryManager.ReloadPlayerInventory();
        InventoryManager.CheckDeadCharacters();

        Singleton<JobsService>.Instance.ResetInProgressJob();

        AchievementManager.Init(PlayerData.Instance.DataModel.Achievements.Achievements);
        
        SettingsProvider.Instance.ReloadSettingsFromServer(OnReloadSettings);
    }

    void OnReloadSettings()
    {
        ShowMap();

        TutorialManager.ContinueTutorial();
        Singleton<JobsService>.Instance.Initialize();
    }

    /// <summary>
    /// OnPlayfabLoginFailed is handed to ForceUpdateService as its callback rather than called
    /// directly here.
    /// </summary>
    void CheckAppVersionOffline()
    {
        SingletonMonoBehaviour<ForceUpdateService>.Instance.CheckAppVersionOffline(OnPlayfabLoginFailed);
    }

    /// <summary>
    /// Offline fallback: shows the map and starts the tutorial and jobs as OnReloadSettings does,
    /// but skips the inventory reload and achievement setup of the success path.
    /// </summary>
    private void OnPlayfabLoginFailed()
    {
        ShowMap();
        InventoryManager.CheckDeadCharacters();
        Singleton<JobsService>.Instance.ResetInProgressJob();
        Debug.LogError("login failed");
        
        TutorialManager.ContinueTutorial();
        Singleton<JobsService>.Instance.Initialize();
    }

    /// <summary>
    /// Closes the introduction and loader panels only if they exist, then shows the city map.
    /// </summary>
    void ShowMap()
    {
        IntroductionPanel _introductionPanel = ScreenController.Instance.GetExistPanel<IntroductionPanel>();
        if (_introductionPanel != null)
        {
            _introductionPanel.Close();
        }
        
        LoaderPanel _loaderPanel = ScreenController.Instance.GetExistPanel<LoaderPanel>();
        if (_loaderPanel != null)
        {
            _loaderPanel.Close();
        }

        ScreenController.Instance.Show<CityMapPanel>();
    }

    /// <summary>
    /// Each overload gets a panel through ScreenController and returns whatever the panel's Init
    /// returns, so callers can keep configuring the popup.
    /// </summary>
    public static ConfirmPopupPanel ShowConfirmPopup(StringKey _title, StringKey _description)
    {
        return ShowConfirmPopup(LocalizationProvider.GetString(_title), LocalizationProvider.GetString(_description));
    }

    public static ConfirmPopupPanel ShowConfirmPopup(string _title, string _description)
    {
        ConfirmPopupPanel _panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false);
        return _panel.Init(_title, _description);
    }

    public static ConfirmPopupPanel ShowConfirmPopup(string _title, string _description, Callbacks.EmptyCallback _onOk,
        string _okButtonCaption)
    {
        ConfirmPopupPanel _panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false);
        return _panel.Init(_title, _description, _onOk, _okButtonCaption);
    }

    public static ConfirmPopupPanel ShowConfirmPopup(string _title, string _description, Callbacks.EmptyCallback _onOk, string _okButtonCaption, Callbacks.EmptyCallback _onCancel, string _cancelButtonCaption)
    {
        ConfirmPopupPanel _panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false);
        return _panel.Init(_title, _description, _onOk, _okButtonCaption, _onCancel, _cancelButtonCaption);
    }

    public static InputPopupPanel ShowInputPopup(string _title, string _description, string _placeholder,
        Callbacks.StringCallback _onOk,
        string _okButtonCaption)
    {
        InputPopupPanel _panel = ScreenController.Instance.Show<InputPopupPanel>(false);
        return _panel.Init(_title, _description, _placeholder, _onOk, _okButtonCaption);
    }

    public static InputPopupPanel ShowInputPopup(string _title, string _description, string _placeholder,
        Callbacks.StringCallback _onOk, string _okButtonCaption, Callbacks.EmptyCallback _onCancel,
        string _cancelButtonCaption)
    {
        InputPopupPanel _panel = ScreenController.Instance.Show<InputPopupPanel>(false);
        return _panel.Init(_title, _description, _placeholder, _onOk, _okButtonCaption, _onCancel, _cancelButtonCaption);
    }

    /// <summary>
    /// The update popup sets blockInputClose and hides its close button, leaving the OK button that
    /// opens the server version's MarketLink.
    /// </summary>
    public static AppUpdatePopupPanel ShowAppUpdatePopup()
    {
        AppUpdatePopupPanel _panel = ScreenController.Instance.Show<AppUpdatePopupPanel>();
        _panel.Init(LocalizationProvider.GetString(StringKey.NEW_VERSION_TITLE_TEXT),
            LocalizationProvider.GetString(StringKey.NEW_VERSION_DESC_TEXT), () => Application.OpenURL(SettingsProvider.Instance.ServerVersion.MarketLink),
            LocalizationProvider.GetString(StringKey.NEW_VERSION_BUTTON_TEXT));
        _panel.blockInputClose = true;
        _panel.ButtonClose.SetActive(false);
        return _panel;
    }

    /// <summary>
    /// Sprite overloads pass an empty title string and put the sprite in its place through
    /// AddImageTitle.
    /// </summary>
    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description)
    {
        ConfirmPopupPanel _panel = MainController.ShowConfirmPopup(string.Empty, _description);
        _panel.AddImageTitle(_titleSprite);
        return _panel;
    }

    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description,
        Callbacks.EmptyCallback _onOk, string _okButtonCaption)
    {
        ConfirmPopupPanel _panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false).Init(string.Empty, _description, _onOk, _okButtonCaption);
        _panel.AddImageTitle(_titleSprite);
        
        return _panel;
    }

    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description,
        Callbacks.EmptyCallback _onOk, string _okButtonCaption, Callbacks.EmptyCallback _onCancel,
        string _cancelButtonCaption)
    {
        ConfirmPopupPanel _panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false)
            .Init(string.Empty, _description, _onOk, _okButtonCaption, _onCancel, _cancelButtonCaption);
        _panel.AddImageTitle(_titleSprite);
        
        return _panel;
    }

    public static ConfirmPopupPanel ShowBadConnectionPopup(Callbacks.EmptyCallback onSyncButtonPressed)
    {
        // Combines the no-connection title sprite, the sync-failed text, an OK button that runs
        // onSyncButtonPressed, and a description icon.
        ConfirmPopupPanel _panel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_no_connection"), LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_SYNC_SERVER), onSyncButtonPressed, LocalizationProvider.GetString(StringKey.OK));
        _panel.AddDescriptionIcon("icon_desc_no connection");
        
        return _panel;
    }

    /// <summary>
    /// The count is saved at once. The tutorial event fires only when the count reaches exactly 2,
    /// so a saved 1 becomes 2 on this call and sends it.
    /// </summary>
    public static void GameStarted()
    {
        GamesStarted++;
        PlayerPrefs.SetInt(GAMES_STARTED_COUNT, GamesStarted);
        PlayerPrefs.Save();
        
        if (GamesStarted == 2)
        {
            TutorialManager.CheckToSendTutorialEvent("tutorial_played_once");
        }
    }

    public static void GameComplited()
    {
        GamesComplited++;
        PlayerPrefs.SetInt(GAMES_COMPLITED_COUNT, GamesComplited);
        PlayerPrefs.Save();
        
        // Exact matches fire each event once: a saved 1 becomes 2 and sends the first-play event,
        // and the next call reaches 3 and sends the second-play event.
        if (GamesComplited == 2)
        {
            TutorialManager.CheckToSendTutorialEvent("tutorial_firstplay_complete");
        }

        if (GamesComplited == 3)
        {
            TutorialManager.CheckToSendTutorialEvent("tutorial_secondplay_complete");
        }
    }
}
