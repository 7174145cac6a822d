using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Squad bonus slot of a squad setup: shows the chosen bonus; a click opens the list of bonuses
/// that match the squad.
/// </summary>
public class SelectSquadBonusElement : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameText;

    [SerializeField]
    private Button button;

    private List<SquadBonusMatchModel> matched;

    private Callbacks.SquadBonusMatchModelCallback onSelect;

    public void Init(SquadBonusMatchModel _selected, List<SquadBonusMatchModel> _matched, Callbacks.SquadBonusMatchModelCallback _onSelect, bool _interactable = true)
    {
        matched = _matched;
        onSelect = _onSelect;
        nameText.text = _selected != null ? LocalizationProvider.GetString(_selected.ID) : string.Empty;
        button.interactable = _interactable;
    }

    public void OnSelectNewSquadBonusClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<SelectSquadBonusPanel>(false).Init(matched, onSelect);
    }
}
