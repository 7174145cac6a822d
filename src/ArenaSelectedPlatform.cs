/*
 * Draws the selection highlight under an arena character slot and places that character for the
 * current screen orientation. Awake builds a per-platform sprite prefix from the one-based
 * platform number; SetupRarity loads the highlight sprite from the landscape prefix or that
 * per-platform prefix plus the rarity. On an orientation change the base layout is applied, the
 * highlight is hidden, its sprite reloaded for the stored rarity and the character offset
 * reapplied.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaSelectedPlatform : RectTransformLayout
{
    private const string SELECT_BACKGROUND_RARITY_PREFIX = "select_bg";

    [SerializeField]
    private int platformID;

    [SerializeField]
    private Image selectionImage;

    [SerializeField]
    private Vector2 horizontalPositionOffset = Vector2.zero;

    [SerializeField]
    private Vector2 verticalPositionOffset = Vector2.zero;

    /// <summary>
    /// Kept so an orientation change can reload the sprite for the same rarity.
    /// </summary>
    private ActorRarity currentRarity;

    private string verticalRarityPrefix;

    protected RectTransform characterRectTransform;

    protected override void Awake()
    {
        base.Awake();
        // For example platformID 0 gives "select_bg_1" and platformID 2 gives "select_bg_3".
        verticalRarityPrefix = string.Format("{0}_{1}", SELECT_BACKGROUND_RARITY_PREFIX, platformID + 1);
    }

    public void SetupCharacterRectTransform(RectTransform _characterRectTransform)
    {
        characterRectTransform = _characterRectTransform;
        SetCharacterLayoutOffset(UIRoot.Instance.CurrentOrientation);
    }

    public void HideSelection()
    {
        selectionImage.enabled = false;
    }

    public void ShowSelection()
    {
        selectionImage.enabled = true;
    }

    public void SetupRarity(ActorRarity _rarity)
    {
        currentRarity = _rarity;
        selectionImage.sprite = ResourcesManager.GetRaritySprite(UIRoot.Instance.CurrentOrientation == Orientation.Landscape ? SELECT_BACKGROUND_RARITY_PREFIX : verticalRarityPrefix, currentRarity);
    }

    protected override void SetupRectTransformLayoutModel(Orientation _newOrientation)
    {
        base.SetupRectTransformLayoutModel(_newOrientation);

        // The highlight stays hidden after a rotation until ShowSelection is called again.
        HideSelection();
        SetupRarity(currentRarity);
        SetCharacterLayoutOffset(_newOrientation);
    }

    private void SetCharacterLayoutOffset(Orientation _newOrientation)
    {
        // Null until SetupCharacterRectTransform is called, in which case only the layout is
        // updated.
        if (characterRectTransform != null)
        {
            characterRectTransform.localPosition = _newOrientation == Orientation.Landscape ? horizontalPositionOffset : verticalPositionOffset;
        }
    }
}
