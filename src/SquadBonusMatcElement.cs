/*
 * Row view driven by ScrollRectExtention: Width and Height set the list's spacing, InvalidateModel
 * fills, places and shows the row, and Hide deactivates it when there are fewer models than rows.
 * InitElement supplies the select callback.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// One squad bonus in the bonus list; a click picks it.
/// </summary>
public class SquadBonusMatcElement : MonoBehaviour, IScrollRectElementModel<SquadBonusMatchModel>
{
    [SerializeField]
    private RectTransform cachedRectTransform;

    [SerializeField]
    private TextMeshProUGUI nameText;

    private SquadBonusMatchModel model;

    private Callbacks.SquadBonusMatchModelCallback onSelect;

    public float Width
    {
        get { return cachedRectTransform.rect.width; }
    }

    public float Height
    {
        get { return cachedRectTransform.rect.height; }
    }

    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public SquadBonusMatchModel GetModel
    {
        get { return model; }
    }

    public void InitElement(Callbacks.SquadBonusMatchModelCallback _onSelect)
    {
        onSelect = _onSelect;
    }

    public void InvalidateModel(SquadBonusMatchModel _newModel, float _newXPosition, float _newYPosition)
    {
        model = _newModel;
        // _newModel must not be null because its ID is read.
        nameText.text = LocalizationProvider.GetString(model.ID);
        // The position comes from the list relative to its content. Y is negative, so rows go
        // downward.
        cachedRectTransform.localPosition = new Vector3(_newXPosition, _newYPosition, 0f);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnSquadBonusMatchClicked()
    {
        // A click before InitElement or before any model is set does nothing.
        if (model != null && onSelect != null)
        {
            onSelect(model);
        }
    }
}
