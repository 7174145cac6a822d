/*
 * Drives the in-battle HUD: after Init it shows the current objective each frame and the coin
 * total on every coin change. It pauses the game when the app goes to the background, and relays
 * the debug, radar-mode and back-to-map buttons to GameManager and RadarSystem. Init must run
 * before Close, since Close removes the coin handler that Init added, and Update does nothing
 * until Init has run.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using static InventoryManager;

/// <summary>
/// Игровая панель боя
/// </summary>
public class BattlePanel : BasePanel
{
    #region External Interfaces

    [SerializeField]
    private TextMeshProUGUI logInfoLabel;
    [SerializeField]
    private TextMeshProUGUI coinCountText;

    [SerializeField]
    private GameObject debugButtons;

    [SerializeField]
    private Transform radarRootHighLevelTransform;
    [SerializeField]
    private Transform radarRootLowLevelTransform;

    [SerializeField]
    private Animator loadingAnimator;

    [SerializeField]
    private EffectsGridView effectsGrid;

    public GameObject SettingsButto;
    public GameObject ObjectileGO;

    #region Getters and setters

    /// <summary>
    /// Рут для низких эффектов радара
    /// </summary>
    public Transform RadarRootLowLevelTransform
    {
        get
        {
            return radarRootLowLevelTransform;
        }
    }

    /// <summary>
    /// Рут для высоких эффектов радара
    /// </summary>
    public Transform RadarRootHighLevelTransform
    {
        get
        {
            return radarRootHighLevelTransform;
        }
    }

    #endregion

    /// <summary>
    /// Keeps Update from reading game state before Init.
    /// </summary>
    private bool inited;

    /// <summary>
    /// Инит панели боя
    /// </summary>
    public void Init()
    {
        // Removed again in Close.
        GameManager.Instance.OnCoinsCountChanged += OnCoinsCountChanged;
        this.debugButtons.SetActive(false);

        this.effectsGrid.Init();

        this.inited = true;

        // Called once so the counter shows the current total before the first change event.
        this.OnCoinsCountChanged();
    }

    private void Update()
    {
        if (!this.inited) return;
        this.logInfoLabel.text = GameManager.Instance.GameMode.CurrentGameStateObjective;
    }



    #endregion

    #region Setup

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only the call entering pause acts, and OnPauseButton ignores a game that is already
        // paused.
        if (pauseStatus) // Из игры
        {
            this.OnPauseButton();
        }
    }

    #endregion

    #region Actions methods

    public override void CloseByInputButton()
    {
        // nothing to do. block this action for a while.
    }

    public void OnGoBackToMap()
    {
        // Without a GameManager only the panel itself is closed, and an error is logged.
        if (GameManager.Instance == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "no game maneger in scene");
            this.Close();
        }
        else
        {
            GameManager.Instance.FinishGame(false);
        }
    }

    public void OnYOLO()
    {
        GameManager.Instance.GameMode.MainSnake.RestoreLastDestroyedActor();
    }

    public void OnAdd()
    {
        // Random.Range with ints excludes the upper bound, so the index always falls inside the
        // character list; a copy of that character's initial settings joins the main snake.
        GameManager.Instance.GameMode.AddplayerToSnake(
            Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.Characters.Characters[Random.Range(0,
            Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.Characters.Characters.Count)].SettingsActorModel.CopyInitial(),
            GameManager.Instance.GameMode.MainSnake);
    }

    public void OnAddBomb()
    {
        GameManager.Instance.GameMode.SpawnLootByName(
            GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position, "PowerUp_BOMB100");
    }

    // Кнопка пауза с игровой панели
    public void OnPauseButton()
    {
        // The early return keeps repeated triggers, such as a background pause after the button,
        // from playing the sound or opening a second pause panel.
        if (GameManager.Instance.GameMode.GamePaused)
        {
            return;
        }

        SoundsPlayer.Instance.OnButtonClick();

        GameManager.Instance.GameMode.PauseGame();

        ScreenController.Instance.Show<PausePanel>(false);
    }

    #endregion

    #region Effects

    /// <summary>
    /// Старт отображения таймера эффекта (для маркеров в зонах эффекта в пределах действия эффекта)
    /// </summary>
    public AbilityEffectCard StartEffect(AbilityEffectModel modelToSet)
    {
        // for effects with zero or negative time (eg till game ends or till next step) we do not create a cart.
        if (modelToSet.EffectDurationInSeconds >= -0.1 && modelToSet.EffectDurationInSeconds <= 0.1)
        {
            // For example, durations of 0 or -0.05 return null, while 5 creates a card.
            return null;
        }

        // A card object is instantiated from the resource prefab, initialised with the effect
        // model and returned to the caller.
        GameObject eff = Instantiate(ResourcesManager.GetEffectCart());
        AbilityEffectCard cart = eff.GetComponent<AbilityEffectCard>();
        cart.Init(modelToSet);

        return cart;
    }

    #endregion

    /// <summary>
    /// Скрыть панель
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        // Radar markers are cleared whenever the panel is hidden.
        RadarSystem.Instance.RemoveAllMarkers();
    }

    /// <summary>
    /// Закрыть панель
    /// </summary>
    public override void Close()
    {
        base.Close();
        GameManager.Instance.OnCoinsCountChanged -= OnCoinsCountChanged;
    }

    private void OnCoinsCountChanged()
    {
        var coins = GameManager.Instance.CoinsCollected;
        // Zero-padded to six digits, so 42 becomes 000042.
        this.coinCountText.text = coins.ToString("000000");
    }

    /// <summary>
    /// Нажим на кнопку смены режима отображения маркеров на радаре
    /// </summary>
    public void OnChangeRadarModeButtonClick()
    {
        RadarSystem radarSystem = RadarSystem.Instance;
        if (radarSystem != null)
        {
            // Toggles between the two modes; any other mode is left as it is.
            switch (radarSystem.RadarMode)
            {
                case RadarMode.ShowAll:
                    radarSystem.RadarMode = RadarMode.ShowOnlyClosеIn;
                    break;
                case RadarMode.ShowOnlyClosеIn:
                    radarSystem.RadarMode = RadarMode.ShowAll;
                    break;
            }
        }
    }

    public void HideLoading()
    {
        // Only fires the Hide trigger; the animator's own transitions do the rest.
        this.loadingAnimator.SetTrigger("Hide");
    }
}
