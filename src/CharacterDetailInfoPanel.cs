/*
 * Shows one character's detail screen. Init stores the model, precomputes stat differences between
 * consecutive levels and forces a full redraw. Each frame Update re-derives whether the character
 * is dead or alive and redraws the whole panel only when that changes, while also refreshing the
 * resurrection countdown when dead. The sell, resurrect and upgrade buttons hand the model to
 * inventory flows whose callbacks force another redraw, so the panel shows the result. Orientation
 * changes swap the top background sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailInfoPanel : BasePanel
{
    private enum CharacterState
    {
        Normal,
        Dead
    }

    [SerializeField]
    private Image firstBackground;

    private const string BG_DETAIL = "bg_actord_d";
    [SerializeField]
    private Image characterBackground;
    [SerializeField]
    private Sprite firstBackgroundLandscape;

    [SerializeField]
    private Sprite firstBackgroundPortrait;

    [SerializeField]
    private TextMeshProUGUI characterNameText;
    [SerializeField]
    private TextMeshProUGUI characterJobText;
    [SerializeField]
    private TextMeshProUGUI characterBaseParamsText;
    [SerializeField]
    private TextMeshProUGUI characterRarityText;
    [SerializeField]
    private TextMeshProUGUI characterUpgradeText;
    [SerializeField]
    private TextMeshProUGUI resurcetButtonText;
    [SerializeField]
    private TextMeshProUGUI deathTimeText;
    [SerializeField]
    private MaterilaKeySetter actorView;
    [SerializeField]
    private CharacterLevelView levelItem;
    [SerializeField]
    private Button upgradeButton;
    /// <summary>
    /// special rect for TourtHelp
    /// </summary>
    [SerializeField]
    private RectTransform resurectButtonRectTransform;
    [SerializeField]
    private GameObject normarItemState;
    [SerializeField]
    private GameObject deadItemState;
    [SerializeField]
    private BaseParamsView baseParamsView;
    [SerializeField]
    private DetailInfoLevelBlockView level1Info;
    [SerializeField]
    private DetailInfoLevelBlockView level2Info;
    [SerializeField]
    private DetailInfoLevelBlockView level3Info;

    [SerializeField]
    public GameObject backButtonGO;

    /// <summary>
    /// Null until Init; Update and UpdateUI return early while it is null.
    /// </summary>
    private CharacterModel characterModel;
    /// <summary>
    /// Defaults to Normal, so a living character would never trigger the first redraw without the
    /// force flag that Init passes.
    /// </summary>
    private CharacterState currentState;

    /// <summary>
    /// Stat differences between settings levels 0 and 1, 1 and 2, and 2 and 3, filled by
    /// SetupActorDiffModels and fed to the three level blocks.
    /// </summary>
    private ActorDiffModel actorDiffModelLevel1;
    private ActorDiffModel actorDiffModelLevel2;
    private ActorDiffModel actorDiffModelLevel3;

    // Tutor help
    public GameObject UpgradeButtonGO
    {
        get { return upgradeButton.gameObject; }
    }

    public GameObject JobGO
    {
        get { return baseParamsView.GetInfoBaseGOById(0); }
    }

    public GameObject RarityGO
    {
        get { return characterRarityText.gameObject; }
    }

    public GameObject StatLevel1GO
    {
        get { return level1Info.gameObject; }
    }

    /// <summary>
    /// Until this runs, Update does nothing; it returns the panel itself so the call can be chained
    /// onto Show.
    /// </summary>
    public CharacterDetailInfoPanel Init(CharacterModel _characterModel)
    {
        this.characterModel = _characterModel;
        characterBaseParamsText.text = LocalizationProvider.GetString(StringKey.DETAIL_INFO_BASE_PARAMS);
        SetupActorDiffModels();

        InvalidateState(true);

        return this;
    }

    private void SetupActorDiffModels()
    {
        // Each settings model is fetched by character ID and level, and the middle two are each
        // shared by two neighbouring diff models, as the upper side of one and the lower side of
        // the next.
        ActorModel actorModelLowerLevel1 =
            SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 0);
        ActorModel actorModelLevel1_LowerLevel2 =
            SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 1);
        ActorModel actorModelLevel2_LowerLevel3 =
            SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 2);
        ActorModel actorModelLevel3_Max =
            SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 3);

        actorDiffModelLevel1 = new ActorDiffModel(actorModelLowerLevel1, actorModelLevel1_LowerLevel2);
        actorDiffModelLevel2 = new ActorDiffModel(actorModelLevel1_LowerLevel2, actorModelLevel2_LowerLevel3);
        actorDiffModelLevel3 = new ActorDiffModel(actorModelLevel2_LowerLevel3, actorModelLevel3_Max);
    }

    /// <summary>
    /// Without force, the UI is redrawn only on a Normal/Dead transition; the action callbacks pass
    /// force to redraw after the model's data changes even when the state is unchanged.
    /// </summary>
    private void InvalidateState(bool _force = false)
    {
        if (characterModel.IsDead())
        {
            SetCurrentState(CharacterState.Dead, _force);
        }
        else
        {
            SetCurrentState(CharacterState.Normal, _force);
        }
    }

    private void SetCurrentState(CharacterState _newCurrentState, bool _force = false)
    {
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }

    /// <summary>
    /// Polls the model every frame so the panel switches between normal and dead views as soon as
    /// IsDead changes; while dead, the countdown text is rewritten each frame from
    /// SecondsToResurect.
    /// </summary>
    private void Update()
    {
        if (characterModel == null)
        {
            return;
        }

        InvalidateState();

        if (currentState == CharacterState.Dead)
        {
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterModel.SecondsToResurect());
        }
    }

    private void ActivateNormalModelState()
    {
        normarItemState.SetActive(true);
        deadItemState.SetActive(false);
    }

    private void ActivateDeathModelState()
    {
        normarItemState.SetActive(false);
        deadItemState.SetActive(true);
    }

    private void UpdateUI()
    {
        if (characterModel == null)
        {
            return;
        }

        actorView.SetNewTextures(characterModel.SettingsActorModel);
        characterNameText.text = characterModel.SettingsActorModel.GetName();
        characterNameText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);

        characterBackground.sprite = ResourcesManager.GetRaritySprite(BG_DETAIL, characterModel.SettingsActorModel.Rarity);
        characterRarityText.text = ActorModel.GetRarityText(characterModel.SettingsActorModel.Rarity);

        // The displayed level is one higher than the model's Level, so a model at Level 0 shows as
        // 1.
        levelItem.Level = characterModel.Level + 1;
        levelItem.NeedDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
        levelItem.CurrentDublicates = characterModel.DublicatesCount();

        characterJobText.text = characterModel.SettingsActorModel.GetJobName();
        baseParamsView.Init(characterModel);

        // The second argument is true for each block above the current Level: at Level 1, block 1
        // gets false and blocks 2 and 3 get true.
        level1Info.Init(1, characterModel.Level < 1, actorDiffModelLevel1);
        level2Info.Init(2, characterModel.Level < 2, actorDiffModelLevel2);
        level3Info.Init(3, characterModel.Level < 3, actorDiffModelLevel3);

        switch (currentState)
        {
            case CharacterState.Normal:

                ActivateNormalModelState();

                // The format puts the localized label, then a newline, then the price, so the
                // label sits above the price.
                characterUpgradeText.text = string.Format("{0}{2}{1}",
                                                          LocalizationProvider.GetString(StringKey.UPGRADE_BUTTON),
                                                          characterModel.SettingsActorModel.UpgradePrice.ToString(), System.Environment.NewLine);

                // At max level the button is hidden and its material and interactable state are
                // left untouched; otherwise both the grayscale material and the interactable flag
                // follow HasRequiredDublicatesForUpdate.
                upgradeButton.gameObject.SetActive(!characterModel.MaxLevelReached());
                if (!characterModel.MaxLevelReached())
                {
                    UIMaterialController.SetGrayscaleMaterial(characterModel.HasRequiredDublicatesForUpdate(), upgradeButton.gameObject, false);
                    upgradeButton.interactable = characterModel.HasRequiredDublicatesForUpdate();
                }

                break;

            case CharacterState.Dead:

                ActivateDeathModelState();

                // Sets the countdown on entering the dead state so it does not show stale text
                // until the next Update.
                deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterModel.SecondsToResurect());

                break;
        }
    }

    public void OnSellButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // The sell flow receives a callback that forces a redraw once it finishes.
        InventoryManager.SellCharacterProcess(characterModel, () => { InvalidateState(true); });
    }

    public void OnResurectButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // The private overload taking a bool is passed as the callback, and the ticket panel also
        // receives the resurrect button's rect.
        ScreenController.Instance.Show<SelectDeathTicketPanel>(false).Init(characterModel, resurectButtonRectTransform, OnResurectButtonClick);
    }

    /// <summary>
    /// Restores the character, passing the flag through to RestoreDeathCharacter, and forces a
    /// redraw since the state can go from Dead to Normal.
    /// </summary>
    private void OnResurectButtonClick(bool videoReduce)
    {
        InventoryManager.RestoreDeathCharacter(characterModel, videoReduce);
        InvalidateState(true);
    }

    public void OnUpgradeClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Callbacks.EmptyCallback callback = () =>
        {
            InvalidateState(true);
        };
        // Upgrading goes by character ID; the callback forces a redraw so level, duplicates and
        // the upgrade button match the new level.
        InventoryManager.CharacterUpgadeFlow(characterModel.ID, callback);
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);
        if (_newOrientatio == Orientation.LandScape)
        {
            firstBackground.sprite = firstBackgroundLandscape;
        }
        else
        {
            firstBackground.sprite = firstBackgroundPortrait;
        }
    }

    public void OnBackButton()
    {
        Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    public override void OnLocalizationUpdated()
    {
        // The resurrect label is set here, before the base update runs.
        resurcetButtonText.text = LocalizationProvider.GetString(StringKey.RESURRECT);
        base.OnLocalizationUpdated();
    }
}
