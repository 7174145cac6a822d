using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Row of the settings redactors: a field name and its two editable values.
/// </summary>
public class TwoSettingsRecordItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI fieldNameText;

    [SerializeField]
    private TMP_InputField firstValueInput;

    [SerializeField]
    private TMP_InputField secondValueInput;

    private Action<string, string> onValueChanged;

    public void Init(string _fieldName, string _fieldValue1, string _fieldValue2, Action<string, string> _onValueChanged)
    {
        fieldNameText.text = _fieldName;
        firstValueInput.text = _fieldValue1;
        secondValueInput.text = _fieldValue2;
        onValueChanged = _onValueChanged;
    }

    /// <summary>
    /// End of editing in either value field.
    /// </summary>
    public void OnValueEdited()
    {
        onValueChanged(firstValueInput.text, secondValueInput.text);
    }
}
