using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Row of the settings redactors: a field name and its editable value.
/// </summary>
public class SettingsRecordItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI fieldNameText;

    [SerializeField]
    private TMP_InputField valueInput;

    private Action<string> onValueChanged;

    public void Init(string _fieldName, string _fieldValue, Action<string> _onValueChanged, Color _color = default(Color))
    {
        fieldNameText.text = _fieldName;
        // A colour given (alpha above 0) tints the field name.
        if (_color.a > 0f)
        {
            fieldNameText.color = _color;
        }
        valueInput.text = _fieldValue;
        onValueChanged = _onValueChanged;
    }

    /// <summary>
    /// End of editing in the value field.
    /// </summary>
    public void OnValueEdited()
    {
        onValueChanged(valueInput.text);
    }
}
