/*
 * Shows a floating popup next to a selected character card. It displays the name, job, level and
 * duplicate progress, along with either an upgrade button or a resurrect button. Init stores the
 * model, the anchor rect and the callbacks, then forces a redraw. Update polls every frame and
 * redraws only when the level, the count, or the dead/alive state has changed. The button handlers
 * pass the model on to the stored callbacks. Resurrect opens a SelectDeathTicketPanel whose choice
 * comes back through OnDeathButtonClick, and closing this panel also closes that one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterPanel : BasePanel
{
    const string ARROW_DOWN = "arrow_down";
    const string ARROW_LEFT = "arrow_left";
    const string ARROW_RIGHT = "arrow_right";
    const string BG_SELECT = "bg_select";
    [SerializeField] TextMeshProUGUI characterNameText;
    [SerializeField] TextMeshProUGUI characterJobText;
    [SerializeField] TextMeshProUGUI characterUpgradeText;
    [SerializeField] FloatPanel floatPanel;
    [SerializeField] Button upgradeButton;
    [SerializeField] RectTransform resurectButtonRectTransform;
    [SerializeField] CharacterLevelView characterLevelView;
    [SerializeField] Image backgroundImage;
    [SerializeField] Image dowmBackgroundImage;
    [SerializeField] Image dowmRightBackgroundImage;
    [SerializeField] Image leftBroundImage;
    [SerializeField] Image rightBackgroundImage;
    CharacterModel characterModel;
    SelectCharacterViewState currentState;
    public GameObject UpgradeButtonGo => upgradeButton.gameObject;
    public GameObject ResurectButtonGo => resurectButtonRectTransform.gameObject;
    public GameObject CharacterLevelView => characterLevelView.gameObject;
    Callbacks.InventoryCharacterCardItemCallback onGetInfoCallBack;
    Callbacks.InventoryCharacterCardItemCallback onSellCallBack;
    Callbacks.InventoryCharacterCardItemCallback onUpgradeCallBack;
    Callbacks.InventoryCharacterTicketCallback onUseDeathTicketCallBack;
    SelectDeathTicketPanel selectDeathTicketPanel;
    RectTransform rectToSelect;
    /// <summary>
    /// These start at -1, so the first InvalidateState treats any non-negative level and count as a
    /// change and redraws.
    /// </summary>
    int prevLevel = -1;
    int prevCount = -1; 

    public void Init(
        CharacterModel _characterModel,
        RectTransform _rectToSelect,
        Callbacks.InventoryCharacterCardItemCallback _onGetInfoCallBack,
        Callbacks.InventoryCharacterCardItemCallback _onSellCallBack,
        Callbacks.InventoryCharacterCardItemCallback _onUpgradeCallBack,
        Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack)
    {
        onGetInfoCallBack = _onGetInfoCallBack;
        onSellCallBack = _onSellCallBack;
        onUpgradeCallBack = _onUpgradeCallBack;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
        characterModel = _characterModel;
        rectToSelect = _rectToSelect;
        InvalidateState(true);
    }

    private void Update()
    {
        InvalidateState();
    }

    /// <summary>
    /// Does nothing until Init supplies a model. A change in Level or Count forces a redraw, even
    /// when the dead/alive state is the same. Example: an upgrade from level 2 to 3 while alive
    /// keeps the state Normal but still refreshes the texts.
    /// </summary>
    private void InvalidateState(bool _force = false)
    {
        if (characterModel != null)
        {
            if(prevLevel != characterModel.Level || prevCount != characterModel.Count)
            {
                _force = true;
                prevLevel = characterModel.Level;
                prevCount = characterModel.Count;
            }

            if (characterModel.IsDead())
            {
                SetCurrentState(SelectCharacterViewState.Dead, _force);
            }
            else
            {
                SetCurrentState(SelectCharacterViewState.Normal, _force);
            }
        }
    }

    /// <summary>
    /// Redraws only when the state changes or when forced, so the per-frame Update does not rebuild
    /// the UI every frame.
    /// </summary>
    void SetCurrentState(SelectCharacterViewState _newCurrentState, bool _force = false)
    {
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }

    /// <summary>
    /// Dead hides the upgrade button and shows resurrect. Normal shows the upgrade label and price
    /// on two lines, and hides the upgrade button at max level. Below max level, the button works,
    /// and shows in color, only when enough duplicates are held. Both states then refresh the
    /// shared texts and the rarity-colored sprites, and re-anchor the panel to the card.
    /// </summary>
    private void UpdateUI()
    {
        switch (currentState)
        {
            case SelectCharacterViewState.Dead:
                upgradeButton.gameObject.SetActive(false);
                resurectButtonRectTransform.gameObject.SetActive(true);
                break;
            case SelectCharacterViewState.Normal:
                resurectButtonRectTransform.gameObject.SetActive(false);
                characterUpgradeText.text = $"{LocalizationProvider.GetString(StringKey.UPGRADE_BUTTON)}{System.Environment.NewLine}{characterModel.SettingsActorModel.UpgradePrice.ToString()}";
                        upgradeButton.gameObject.SetActive(!characterModel.MaxLevelReached());
                if (!characterModel.MaxLevelReached())
                {
                    UIMaterialController.SetGrayscaleMaterial(characterModel.HasRequiredDublicatesForUpdate(), upgradeButton.gameObject, false);
                    upgradeButton.interactable = characterModel.HasRequiredDublicatesForUpdate();
                }
                break;
        }

        characterNameText.text = $"{characterModel.SettingsActorModel.GetName()} {"<sprite=3>"}";
        characterNameText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);
        characterJobText.text = characterModel.SettingsActorModel.GetJobName();
        // The model's level is shown plus one, so a stored level of 0 appears as 1.
        characterLevelView.Level = characterModel.Level + 1;
        characterLevelView.NeedDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
        characterLevelView.CurrentDublicates = characterModel.DublicatesCount();
        // Each of these sprites is looked up by a base name together with the character's rarity.
        backgroundImage.sprite = ResourcesManager.GetRaritySprite(BG_SELECT, characterModel.SettingsActorModel.Rarity);
        dowmBackgroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_DOWN, characterModel.SettingsActorModel.Rarity);
        dowmRightBackgroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_DOWN, characterModel.SettingsActorModel.Rarity);
        leftBroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_LEFT, characterModel.SettingsActorModel.Rarity);
        rightBackgroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_RIGHT, characterModel.SettingsActorModel.Rarity);

        floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(rectToSelect));
        // Forces the canvas layout to update right away, so the moved and resized panel is correct
        // in this frame.
        Canvas.ForceUpdateCanvases();
    }

    public void OnGetInfoClicked()
    {
        if(onGetInfoCallBack != null)
        {
            onGetInfoCallBack(characterModel);
        }
    }

    /// <summary>
    /// Also closes the death-ticket panel this one opened, if there is one.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if(selectDeathTicketPanel != null)
        {
            selectDeathTicketPanel.Close();
        }
    }

    public void OnUpgadeButtonClick()
    {
        if(onUpgradeCallBack != null)
        {
            onUpgradeCallBack(characterModel);
        }
    }

    public void OnSellDublicatesButtonClick()
    {
        if(onSellCallBack != null)
        {
            onSellCallBack(characterModel);
        }
    }

    public void OnUseDeathTicketButtonClick()
    {
        // The returned panel is kept so that Close can close it together with this one.
        selectDeathTicketPanel = ScreenController.Instance.Show<SelectDeathTicketPanel>(false);
        selectDeathTicketPanel.Init(characterModel, resurectButtonRectTransform, OnDeathButtonClick);
    }

    /// <summary>
    /// Passes the ticket panel's bool on to the stored callback, together with this panel's
    /// character.
    /// </summary>
    void OnDeathButtonClick(bool videoReduce)
    {
        if (onUseDeathTicketCallBack != null)
        {
            onUseDeathTicketCallBack(characterModel, videoReduce);
        }
    }

    /// <summary>
    /// Moves the popup to a new anchor without redrawing its contents.
    /// </summary>
    public void UpdatePanelPosition(RectTransform _rectToSelect)
    {
        rectToSelect = _rectToSelect;
        floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(rectToSelect));
    }

    enum SelectCharacterViewState
    {
        Normal,
        Dead
    }
}
