/*
 * Shows one character slot in an arena view and picks its visual state from what a character id
 * resolves to: an owned character, only an actor definition, or nothing. Init and Hide set the two
 * models, InvalidateState maps them to a state, and SetCurrentState redraws the icon, character
 * textures and death timer and raises CharacterStateChanged. Update re-evaluates every frame
 * without forcing, so a character that dies or is revived changes state on its own, and the death
 * countdown text is rewritten each frame. Setup must run before any visible state is drawn,
 * because the icon update uses the platform it stores.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



public class ArenaCharacterView : MonoBehaviour
{
    /// <summary>
    /// InvalidateState checks these in order: Hiden when there is no actor model, Locked when an
    /// actor exists but no owned character, Dead when the owned character is dead, otherwise
    /// Normal.
    /// </summary>
    public enum ArenaCharacterViewState
    {
        Hiden,
        Locked,
        Normal,
        Dead
    }

    private const string SHADOW_RARITY_PREFIX = "shadow";

    [SerializeField]
    private RectTransform popupRectTransform;

    [SerializeField]
    private MaterilaKeySetter uiMaterilaKeySetter;

    [SerializeField]
    private Image lockIconImage;

    [SerializeField]
    private GameObject deathTime;

    [SerializeField]
    private TextMeshProUGUI deathTimeText;

    private ArenaSelectedPlatform arenaSelectedPlatform;
    [SerializeField]
    private Image rarityImage;
    private ActorModel currentActorModel;
    private CharacterModel currentCharacterModel;

    public event System.Action<ArenaCharacterViewState> CharacterStateChanged;

    /// <summary>
    /// Starts as Hiden, the enum's zero value, until the first InvalidateState.
    /// </summary>
    private ArenaCharacterViewState currentState;
    private bool selected = false;

    /// <summary>
    /// Invoked by OnCharacterClick with the owned character model; never called for Locked or Hiden
    /// slots.
    /// </summary>
    private Callbacks.InventoryCharacterCardItemCallback onSelectCharacter;

    public RectTransform PopupRectTransform
    {
        get
        {
            return popupRectTransform;
        }
    }

    public CharacterModel CurrentCharacterModel
    {
        get
        {
            return currentCharacterModel;
        }
    }

    public void Init(string _characterId)
    {
        // Reactivation is needed because the Hiden state deactivates this GameObject.
        gameObject.SetActive(true);
        selected = false;

        if (InventoryManager.HasCharacterById(_characterId))
        {
            currentCharacterModel = InventoryManager.GetCharacterById(_characterId);
            currentActorModel = currentCharacterModel.SettingsActorModel;
        }
        else
        {
            currentCharacterModel = null;
            // An unowned id falls back to the level 0 actor definition, which gives the Locked
            // state; if that lookup yields null the slot becomes Hiden.
            currentActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(_characterId, 0);
        }

        // Forced so the UI is redrawn even when the state is unchanged, for example when one
        // locked slot is switched to a different locked character.
        InvalidateState(true);
    }

    public void Hide()
    {
        // With both models null the state becomes Hiden, which deactivates the GameObject, so
        // Update stops running until Init is called again.
        currentCharacterModel = null;
        currentActorModel = null;
        InvalidateState(true);
    }

    public void SetSelected(bool _newSelectedState)
    {
        selected = _newSelectedState;
        // Selection is not part of the state, so only a forced refresh redraws the platform
        // highlight.
        InvalidateState(true);
    }

    /// <summary>
    /// The null check on currentCharacterModel comes before IsDead, so IsDead is only called on an
    /// owned character.
    /// </summary>
    private void InvalidateState(bool _force = false)
    {
        if (currentActorModel == null)
        {
            SetCurrentState(ArenaCharacterViewState.Hiden, _force);
            return;
        }
        else if (currentCharacterModel == null)
        {
            SetCurrentState(ArenaCharacterViewState.Locked, _force);
            return;
        }
        else if (currentCharacterModel.IsDead())
        {
            SetCurrentState(ArenaCharacterViewState.Dead, _force);
            return;
        }

        SetCurrentState(ArenaCharacterViewState.Normal, _force);
    }

    private void SetCurrentState(ArenaCharacterViewState _newCurrentState, bool _force = false)
    {
        // Update passes false, so the per-frame check redraws and raises the event only on a real
        // transition.
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();

            if (CharacterStateChanged != null)
            {
                CharacterStateChanged(_newCurrentState);
            }
        }
    }

    private void UpdateUI()
    {
        // Hiden returns early because the models are null in that state and the other updates
        // would dereference them.
        if (currentState == ArenaCharacterViewState.Hiden)
        {
            gameObject.SetActive(false);
            return;
        }

        UpdateIconUI();
        UpdateCharacterUI();
        UpdateDeathTimer();
    }

    private void UpdateCharacterUI()
    {
        switch (currentState)
        {
            case ArenaCharacterViewState.Locked:
                // Locked draws the actor with its disabled palette-swap atlases instead of the
                // normal textures.
                uiMaterilaKeySetter.SetNewTextures(currentActorModel.AnimationAtlasBody.texture, currentActorModel.AnimationAtlasHead.texture,
                    currentActorModel.AtlasDisabledBodyPaletSwap.texture, currentActorModel.AtlasDisabledHeadPaletSwap.texture);
                lockIconImage.enabled = true;
                break;

            case ArenaCharacterViewState.Normal:
            case ArenaCharacterViewState.Dead:
            default:
                uiMaterilaKeySetter.SetNewTextures(currentActorModel);
                lockIconImage.enabled = false;
                break;
        }
    }

    private void UpdateIconUI()
    {
        switch (currentState)
        {
            case ArenaCharacterViewState.Locked:
                arenaSelectedPlatform.HideSelection();
                rarityImage.enabled = false;
                lockIconImage.enabled = true;
                break;

            case ArenaCharacterViewState.Normal:
            case ArenaCharacterViewState.Dead:
            default:
                rarityImage.enabled = true;
                lockIconImage.enabled = false;
                // The highlight reflects the stored selected flag; rarity is set before showing so
                // the platform sprite matches this actor.
                if (selected)
                {
                    arenaSelectedPlatform.SetupRarity(currentActorModel.Rarity);
                    arenaSelectedPlatform.ShowSelection();
                }
                else
                {
                    arenaSelectedPlatform.HideSelection();
                }
                // The sprite is looked up by the "shadow" prefix combined with the actor's rarity.
                rarityImage.sprite = ResourcesManager.GetRaritySprite(SHADOW_RARITY_PREFIX, currentActorModel.Rarity);
                break;
        }
    }

    private void UpdateDeathTimer()
    {
        switch (currentState)
        {
            case ArenaCharacterViewState.Dead:
                deathTime.SetActive(true);
                // Dead is reached only with an owned character, so currentCharacterModel is not
                // null here.
                deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(currentCharacterModel.SecondsToResurect());
                break;
            default:
                deathTime.SetActive(false);
                break;
        }
    }

    private void Update()
    {
        InvalidateState(false);

        if (currentState == ArenaCharacterViewState.Dead)
        {
            // UpdateDeathTimer runs only on state changes, so the countdown is rewritten here
            // every frame while the character stays dead.
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(currentCharacterModel.SecondsToResurect());
        }
    }

    public void Setup(ArenaSelectedPlatform _arenaSelectedPlatform, Callbacks.InventoryCharacterCardItemCallback _onSelectCharacter)
    {
        arenaSelectedPlatform = _arenaSelectedPlatform;

        // The highlight starts hidden until a selected refresh shows it.
        arenaSelectedPlatform.HideSelection();
        onSelectCharacter = _onSelectCharacter;
    }

    public void OnCharacterClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // The click sound plays in every state, but only Dead and Normal slots report a selection.
        if (currentState == ArenaCharacterViewState.Dead
                || currentState == ArenaCharacterViewState.Normal)
        {
            if (onSelectCharacter != null && currentCharacterModel != null)
            {
                onSelectCharacter(currentCharacterModel);
            }
        }

    }
}
