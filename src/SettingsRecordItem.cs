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

    public void Init(string _fieldName, string _fieldValue, Action<string> _onValueChanged)
    {
        fieldNameText.text = _fieldName;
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
