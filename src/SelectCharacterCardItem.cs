/*
 * Renders one character slot card in one of three states: empty when there is no model, dead when
 * the character is dead, and normal otherwise. InvalidateModel sets a model, optionally positions
 * the card inside a scroll list, and forces a redraw. Update re-checks the state every frame and
 * redraws only on a change, while a dead card also refreshes its resurrection countdown every
 * frame. Buttons forward to callbacks supplied through InitElement or open the death-ticket and
 * detail panels, and these paths return through UpdateUI to redraw.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SelectCharacterCardItem : MonoBehaviour, IScrollRectElementModel<CharacterCardItemModel>
{
    private const string CHARACTER_BG_RARITY = "character_bg";
    private const string CHARACTER_BG_HIGHLIGHTED_RARITY = "character_bg_highlighted";

    /// <summary>
    /// Multiplier used by Hide: the card is moved to minus 30 times its own width and height, far
    /// outside the visible area.
    /// </summary>
    private const float HideOffset = 30;

	[SerializeField] private int slotIndex;
    [SerializeField] private TextMeshProUGUI characterNameText;
    [SerializeField] private TextMeshProUGUI characterJobText;
    [SerializeField] private TextMeshProUGUI deathTimeText;
    [SerializeField] private MaterilaKeySetter actorView;
    [SerializeField] private CharacterLevelView characterLevelView;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private RectTransform resurectButtonRectTransform;
    [SerializeField] private Image isSelectedInOtherBattleImage;
    [SerializeField] private GameObject emptyItemState;
    [SerializeField] private GameObject fillItemState;
    [SerializeField] private GameObject normarItemState;
    [SerializeField] private GameObject deadItemState;
    [SerializeField] private Sprite emptySlotSprite;

    /// <summary>
    /// When this is false, Hide and InvalidateModel leave the card's position and scale untouched.
    /// </summary>
    [SerializeField]
    private bool IsScrollElelment = true;
    [SerializeField]
    private RectTransform cachedRectTransform;
    private Vector3 cachedPosition = new Vector3(0, 0, 0);

    private Callbacks.SelectedSlotIndex	slotIndexCallback;
    private Callbacks.InventoryCharacterTicketCallback onUseDeathTicketCallBack;
    private Callbacks.CharacterCardModelCallback	onSelectCharacterCallback;

    private CharacterCardItemModel characterCardItemModel;
    /// <summary>
    /// Starts as Empty, the enum's zero value, until the first InvalidateState call.
    /// </summary>
    private SelectCharacterCardItemState currentState;

    public enum SelectCharacterCardItemState
    {
        Empty = 0,
        Normal,
        Dead
    }

    private void Awake()
    {
        // Overwrites the serialized reference with this object's own RectTransform.
        cachedRectTransform = GetComponent<RectTransform>();
    }

    public void Hide()
    {
        if (IsScrollElelment)
        {
            // For a 200 by 300 card this places it at (-6000, -9000); the card stays active and is
            // only moved.
            cachedPosition.x = -Width * HideOffset;
            cachedPosition.y = -Height * HideOffset;
            cachedRectTransform.localPosition = cachedPosition;
        }
    }

    public void InvalidateModel(CharacterCardItemModel _newModel, float _newXPosition = 0f, float _newYPosition = 0f)
    {
        characterCardItemModel = _newModel;
        if (IsScrollElelment)
        {
            cachedPosition.x = _newXPosition;
            cachedPosition.y = _newYPosition;
            cachedRectTransform.localPosition = cachedPosition;
            // Scale is reset to one on every bind.
            cachedRectTransform.localScale = Vector3.one;
        }
        gameObject.SetActive(true);
        // Forced so the UI redraws even when the state is unchanged, because the new model may
        // differ from the old one.
        InvalidateState(true);
    }

    private void Update()
    {
        // Not forced, so only a state change, such as the character dying or being resurrected,
        // triggers UpdateUI.
        InvalidateState(false);

        // Only the Dead state reads the model here, so a null model never reaches
        // SecondsToResurect.
        if (currentState == SelectCharacterCardItemState.Dead)
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterCardItemModel.characterModel.SecondsToResurect());
    }

    private void ActivateEmptySlotState()
    {
        fillItemState.SetActive(false);
        emptyItemState.SetActive(true);

        // The optional marker image is hidden in the empty state as well.
        if (isSelectedInOtherBattleImage != null)
            isSelectedInOtherBattleImage.gameObject.SetActive(false);
    }  

    private void ActivateNormalModelState()
    {
        fillItemState.SetActive(true);
        emptyItemState.SetActive(false);
        normarItemState.SetActive(true);
        deadItemState.SetActive(false);
    }  

    private void ActivateDeathModelState()
    {
        fillItemState.SetActive(true);
        emptyItemState.SetActive(false);
        normarItemState.SetActive(false);
        deadItemState.SetActive(true);
    }

    private void UpdateRarity()
    {
        if (backgroundImage != null)
        {
            switch (currentState)
            {
                case SelectCharacterCardItemState.Empty:
                    backgroundImage.sprite = emptySlotSprite;
                    break;
                case SelectCharacterCardItemState.Normal:
                case SelectCharacterCardItemState.Dead:
                default:
                    // Normal and Dead share one background rule: the highlighted or plain prefix,
                    // combined with the character's rarity.
                    var spritePrefix = characterCardItemModel.isHighlighted? CHARACTER_BG_HIGHLIGHTED_RARITY : CHARACTER_BG_RARITY;
                    backgroundImage.sprite = ResourcesManager.GetRaritySprite(spritePrefix, characterCardItemModel.characterModel.SettingsActorModel.Rarity);
                    break;
            }
        }
    }

    /// <summary>
    /// Any of the three callbacks may be null, and each click handler checks for null before
    /// invoking.
    /// </summary>
    public void InitElement(Callbacks.SelectedSlotIndex _slotIndexCallback, 
                            Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack,
                            Callbacks.CharacterCardModelCallback _onSelectCharacterCallback = null)
    {
        slotIndexCallback = _slotIndexCallback;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
        onSelectCharacterCallback = _onSelectCharacterCallback;
    }

    #region IScrollRectElementModel implementation
    public float Height { get { return cachedRectTransform.rect.height; } }

    public float Width { get { return cachedRectTransform.rect.width; } }

    public GameObject GameObject { get { return gameObject; } }
    #endregion

    public void OnClickSlotButton()
    {
        if (slotIndexCallback != null)
        {
            // Reports the serialized slot index, not anything taken from the model.
            slotIndexCallback.Invoke(slotIndex);
        }           
    }

    public void OnResurectButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Opens the death-ticket panel anchored to the resurrect button, and passes the bool
        // overload below as its result callback.
        ScreenController.Instance.Show<SelectDeathTicketPanel>(false).
              Init(characterCardItemModel.characterModel, resurectButtonRectTransform, OnResurectButtonClick);
    }

    private void OnResurectButtonClick(bool videoReduce)
    {
        if (onUseDeathTicketCallBack != null)
        {
            // Passes the character and the panel's flag on to the owner, then redraws.
            onUseDeathTicketCallBack.Invoke(characterCardItemModel.characterModel, videoReduce);
        }
        UpdateUI();
    }

    public void OnSelectCardClick()
    {
        if (onSelectCharacterCallback != null)
            onSelectCharacterCallback(characterCardItemModel);
    }

    private void InvalidateState(bool _force = false)
    {

        // The checks run in order, so a missing model means Empty before the dead check can read
        // it.
        if (characterCardItemModel == null)
            SetCurrentState(SelectCharacterCardItemState.Empty, _force);
        else if (characterCardItemModel.characterModel.IsDead())
            SetCurrentState(SelectCharacterCardItemState.Dead, _force);
        else
            SetCurrentState(SelectCharacterCardItemState.Normal, _force);
    }

    private void SetCurrentState(SelectCharacterCardItemState _newCurrentState, bool _force = false)
    {
        // _force lets callers redraw without a state change; otherwise repeated calls with the
        // same state do nothing.
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }

    public void UpdateUI()
    {
        switch (currentState)
        {
            case SelectCharacterCardItemState.Empty:
                ActivateEmptySlotState();
                UpdateRarity();
                break;
            case SelectCharacterCardItemState.Normal:
                ActivateNormalModelState();
                UpdateCommonUIState();
                // The view shows one more than the model's Level, so model level 3 shows 4. Level
                // is set before the duplicate values because CharacterLevelView reads it in those
                // setters, and at a shown level of 4 or more the slider is filled.
                characterLevelView.Level = characterCardItemModel.characterModel.Level + 1;
                characterLevelView.NeedDublicates = characterCardItemModel.characterModel.SettingsActorModel.DuplicatesAmountRequired;
                characterLevelView.CurrentDublicates = characterCardItemModel.characterModel.DublicatesCount();
                break;
            case SelectCharacterCardItemState.Dead:
                // The dead layout skips the level and duplicate widgets, and its countdown text is
                // filled in from Update.
                ActivateDeathModelState();
                UpdateCommonUIState();
                break;
        }
    }

    private void UpdateCommonUIState()
    {
        UpdateRarity();
        characterNameText.text = characterCardItemModel.characterModel.SettingsActorModel.GetName();
        characterNameText.color = ResourcesManager.GetRarityColor(characterCardItemModel.characterModel.SettingsActorModel.Rarity);
        characterJobText.text = characterCardItemModel.characterModel.SettingsActorModel.GetJobName();
        // Passes the actor's settings so the portrait view can apply that character's textures.
        actorView.SetNewTextures(characterCardItemModel.characterModel.SettingsActorModel);


        if (isSelectedInOtherBattleImage != null)
            isSelectedInOtherBattleImage.gameObject.SetActive(false);
    }

    public CharacterCardItemModel GetModel{
        get{
            return characterCardItemModel;
        }
    }

    public void OnShowInfoButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Registers UpdateUI to run when the detail panel closes, redrawing the card for its
        // current state.
        ScreenController.Instance.Show<CharacterDetailInfoPanel>(false).
               Init(characterCardItemModel.characterModel).
               AddCloseActions(UpdateUI);
    }
}
