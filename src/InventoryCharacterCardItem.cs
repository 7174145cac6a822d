/*
 * Displays one owned character in an inventory list, with a normal look and a dead look.
 * InvalidateModel binds a CharacterModel, places the card and forces a full redraw. After that,
 * Update checks every frame whether the character is dead, redraws only when that changes and
 * refreshes the resurrection countdown while dead. Button handlers pass the bound model to the
 * callbacks stored by InitElement, and the resurrect button opens SelectDeathTicketPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Callbacks;

public class InventoryCharacterCardItem : MonoBehaviour, IScrollRectElementModel<CharacterModel>
{
    #region enums
    public enum InventoryCharacterCardItemState
    {
        Normal,
        Dead
    }
    #endregion

    /// <summary>
    /// Multiplier on card width and height, used by Hide to move the card away.
    /// </summary>
    private const float HideOffset = 30f;

    #region serData
    [SerializeField]
    private TextMeshProUGUI characterNameText;

    [SerializeField]
    private TextMeshProUGUI deathTimeText;

    [SerializeField]
    private Image characterRarityImage;

    [SerializeField]
    private MaterilaKeySetter actorView;

    [SerializeField]
    private LevelItem levelItem;

    [SerializeField]
    private Button sellButton;

    [SerializeField]
    private Button upgradeButton;

    [SerializeField]
    private RectTransform resurectButtonRectTransform;

    [SerializeField]
    private GameObject normarItemState;

    [SerializeField]
    private GameObject deadItemState;
    #endregion

    private RectTransform cachedRectTransform;

    private InventoryCharacterCardItemCallback onGetInfoCallBack;
    private InventoryCharacterCardItemCallback onSellCallBack;
    private InventoryCharacterCardItemCallback onUpgradeCallBack;
    private InventoryCharacterTicketCallback onUseDeathTicketCallBack;

    private CharacterModel characterModel;

    /// <summary>
    /// Starts as Normal, so the first bind must force a redraw even when the character is alive.
    /// </summary>
    private InventoryCharacterCardItemState currentState;

    private Vector3 cachedPosition = new Vector3(0, 0, 0);

    private void Awake()
    {
        this.cachedRectTransform = this.GetComponent<RectTransform>();
    }

    public void Hide()
    {
        // E.g. a 300 by 150 card is moved to (-9000, -4500) instead of being deactivated.
        this.cachedPosition.x = -this.Width * HideOffset;
        this.cachedPosition.y = -this.Height * HideOffset;
        this.cachedRectTransform.localPosition = cachedPosition;
    }

    public void InvalidateModel(CharacterModel _newModel, float _newXPosition, float _newYPosition)
    {
        this.characterModel = _newModel;
        this.cachedPosition.x = _newXPosition;
        this.cachedPosition.y = _newYPosition;
        this.cachedRectTransform.localPosition = cachedPosition;
        this.cachedRectTransform.localScale = Vector3.one;
        this.gameObject.SetActive(true);
        // Forced because a new model can have the same state as the previous one, which would
        // otherwise skip UpdateUI.
        InvalidateState(true);
    }

    private void InvalidateState(bool _force = false)
    {
        if (characterModel.IsDead())
        {
            SetCurrentState(InventoryCharacterCardItemState.Dead, _force);
        }
        else
        {
            SetCurrentState(InventoryCharacterCardItemState.Normal, _force);
        }
    }

    private void SetCurrentState(InventoryCharacterCardItemState _newCurrentState, bool _force = false)
    {
        // Redraws only on a state change or when forced, so Update's per-frame check does little
        // while nothing changes.
        if (currentState != _newCurrentState || _force)
        {
            this.currentState = _newCurrentState;
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        // Guards against a redraw before any model is bound.
        if (characterModel == null)
        {
            return;
        }

        string duplicatesCount = string.Empty;
        this.UpdateRarity();

        // Count includes the shown copy, e.g. 3 copies give the name suffix (+2); a single copy
        // adds nothing.
        if (characterModel.Count > 1)
        {
            duplicatesCount = string.Format(" (+{0})", characterModel.Count - 1);
        }

        this.actorView.SetNewTextures(characterModel.SettingsActorModel);
        this.characterNameText.text = characterModel.SettingsActorModel.GetName() + duplicatesCount;
        this.levelItem.Level = this.characterModel.Level;

        switch (currentState)
        {
            case InventoryCharacterCardItemState.Normal:

                ActivateNormalModelState();
                // Sell appears only when the model allows selling, and upgrade is hidden once the
                // maximum level is reached.
                this.sellButton.gameObject.SetActive(characterModel.CanSellCharacter());
                this.upgradeButton.gameObject.SetActive(!characterModel.MaxLevelReached());
                break;
            case InventoryCharacterCardItemState.Dead:

                ActivateDeathModelState();
                this.deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(this.characterModel.SecondsToResurect());
                break;
        }
    }

    void Update()
    {
        if (this.characterModel == null)
        {
            return;
        }

        // Not forced, so the full UI is rebuilt only when the character dies or comes back; the
        // countdown below is the only per-frame text update.
        this.InvalidateState();

        if (this.currentState == InventoryCharacterCardItemState.Dead)
        {
            this.deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(this.characterModel.SecondsToResurect());
        }
    }

    private void ActivateNormalModelState()
    {
        this.normarItemState.SetActive(true);
        this.deadItemState.SetActive(false);
    }

    private void ActivateDeathModelState()
    {
        this.normarItemState.SetActive(false);
        this.deadItemState.SetActive(true);
    }

    private void UpdateRarity()
    {
        Color rarityColor = Color.white;
        Color nameColor = Color.black;

        // Rarity sets the badge colour (white, cyan, an orange tone, magenta); the name stays
        // black for all four, and a rarity without a case also gets white and black.
        switch (this.characterModel.SettingsActorModel.Rarity)
        {
            case ActorRarity.Basic:
                rarityColor = Color.white;
                nameColor = Color.black;
                break;
            case ActorRarity.LowKey:
                rarityColor = Color.cyan;
                nameColor = Color.black;
                break;
            case ActorRarity.Boujee:
                rarityColor = new Color(1f, 0.5f, 0.25f);
                nameColor = Color.black;
                break;
            case ActorRarity.GOAT:
                rarityColor = Color.magenta;
                nameColor = Color.black;
                break;
        }

        this.characterRarityImage.color = rarityColor;
        this.characterNameText.color = nameColor;
    }

    /// <summary>
    /// Any callback may be null; each click handler checks its own before calling it.
    /// </summary>
    public void InitElement(InventoryCharacterCardItemCallback _onGetInfoCallBack, InventoryCharacterCardItemCallback _onSellCallBack, InventoryCharacterCardItemCallback _onUpgradeCallBack, InventoryCharacterTicketCallback _onUseDeathTicketCallBack)
    {
        this.onGetInfoCallBack = _onGetInfoCallBack;
        this.onSellCallBack = _onSellCallBack;
        this.onUpgradeCallBack = _onUpgradeCallBack;
        this.onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
    }

    public float Height
    {
        get { return this.cachedRectTransform.rect.height; }
    }

    public float Width
    {
        get { return this.cachedRectTransform.rect.width; }
    }

    public GameObject GameObject
    {
        get { return this.gameObject; }
    }

    public CharacterModel GetModel
    {
        get
        {
            return characterModel;
        }
    }

    #region UI events

    public void OnClickGetInfoButton()
    {
        if (this.onGetInfoCallBack != null)
        {
            this.onGetInfoCallBack(this.characterModel);
        }
    }

    public void OnUpgradeButtonClick()
    {
        if (this.onUpgradeCallBack != null)
        {
            this.onUpgradeCallBack(this.characterModel);
        }
    }

    public void OnSellButtonClick()
    {
        if (this.onSellCallBack != null)
        {
            this.onSellCallBack(this.characterModel);
        }
    }

    public void OnResurectButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Shows the death-ticket panel anchored to the resurrect button's rect and hands it
        // OnResurectButtonClick as its callback.
        ScreenController.Instance.Show<SelectDeathTicketPanel>(false).Init(characterModel, resurectButtonRectTransform, OnResurectButtonClick);
    }

    /// <summary>
    /// Passes the videoReduce choice on with the bound model, then redraws unconditionally so the
    /// card updates without waiting for Update to see a state change.
    /// </summary>
    private void OnResurectButtonClick(bool videoReduce)
    {
        if (this.onUseDeathTicketCallBack != null)
        {
            this.onUseDeathTicketCallBack(this.characterModel, videoReduce);
        }

        this.UpdateUI();
    }
    #endregion
}
