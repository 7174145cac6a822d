using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the settings redactors: a field name and a choice among fixed values.
/// </summary>
public class DropdownSettingsRecordItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI fieldNameText;

    [SerializeField]
    private Dropdown dropdown;

    private List<string> variants;

    private Action<string> onValueChanged;

    public void Init(string _fieldName, string _fieldValue, Action<string> _onValueChanged, List<string> _variants, Color _color = default(Color))
    {
        fieldNameText.text = _fieldName;
        // A colour given (alpha above 0) tints the field name.
        if (_color.a > 0f)
        {
            fieldNameText.color = _color;
        }
        variants = _variants;
        onValueChanged = _onValueChanged;
        dropdown.options = _variants.ConvertAll(_variant => new Dropdown.OptionData(_variant));
        dropdown.value = _variants.IndexOf(_fieldValue);
    }

    /// <summary>
    /// A new choice in the dropdown.
    /// </summary>
    public void OnValueEdited()
    {
        onValueChanged(variants[dropdown.value]);
    }
}
