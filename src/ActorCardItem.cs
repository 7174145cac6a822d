/*
 * Displays a character card in a list and reports clicks on it. InvalidateModel binds a
 * CharacterCardItemModel, loads its body, head and palette-swap atlases into the actor view,
 * toggles the highlight and places the card at the given local position. Hide moves the card away
 * instead of deactivating it. Size, GameObject and current model are exposed through
 * IScrollRectElementModel, and InitElement stores the callback that OnButtonClick invokes with the
 * bound model.
 */
using UnityEngine;
using UnityEngine.UI;
using Callbacks;
using TMPro;

public class ActorCardItem : MonoBehaviour, IScrollRectElementModel<CharacterCardItemModel>
{
    private const float HideOffset = 30f;


    [SerializeField] private MaterilaKeySetter actorView;
    [SerializeField] private Image background;
    [SerializeField] private Image highlightedBackground;

    private RectTransform cachedRectTransform;

    private CharacterCardModelCallback callback;
    private CharacterCardItemModel actorCardItemModel;
    private Vector3 cachedPosition = new Vector3(0, 0, 0);

    private void Awake()
    {
        // Cached once so Hide, InvalidateModel and the size properties need no repeated
        // GetComponent calls; they rely on Awake having run.
        this.cachedRectTransform = this.GetComponent<RectTransform>();
    }

    public void Hide()
    {
        // Offsets by 30 times the card size, e.g. a 200 by 100 card goes to (-6000, -3000), and
        // the object stays active.
        this.cachedPosition.x = -this.Width * HideOffset;
        this.cachedPosition.y = -this.Height * HideOffset;
        this.cachedRectTransform.localPosition = cachedPosition;
    }

    public void InvalidateModel(CharacterCardItemModel newModel, float _newXPosition, float _newYPosition)
    {
        this.actorCardItemModel = newModel;
        this.highlightedBackground.enabled = this.actorCardItemModel.isHighlighted;
        this.actorView.SetNewTextures(
            this.actorCardItemModel.characterModel.SettingsActorModel.AnimationAtlasBody.texture,
            this.actorCardItemModel.characterModel.SettingsActorModel.AnimationAtlasHead.texture,
            this.actorCardItemModel.characterModel.SettingsActorModel.AtlasBodyPaletSwap.texture,
            this.actorCardItemModel.characterModel.SettingsActorModel.AtlasHeadPaletSwap.texture);
        this.cachedPosition.x = _newXPosition;
        this.cachedPosition.y = _newYPosition;
        this.cachedRectTransform.localPosition = cachedPosition;
        // Scale is reset so a reused card shows at full size whatever scale it had before.
        this.cachedRectTransform.localScale = Vector3.one;
        this.gameObject.SetActive(true);
    }

    public void InitElement(CharacterCardModelCallback callback)
    {
        this.callback = callback;
    }

    public void OnButtonClick()
    {
        // Nothing is reported until both InitElement and InvalidateModel have been called.
        if (this.callback != null && this.actorCardItemModel != null)
        {
            this.callback(actorCardItemModel);
        }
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

    public CharacterCardItemModel GetModel
    {
        get
        {
            return actorCardItemModel;
        }
    }
}
