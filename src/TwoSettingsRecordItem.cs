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

    public void Init(string _fieldName, string _fieldValue1, string _fieldValue2, Action<string, string> _onValueChanged, Color _color = default(Color))
    {
        fieldNameText.text = _fieldName;
        // A colour given (alpha above 0) tints the field name.
        if (_color.a > 0f)
        {
            fieldNameText.color = _color;
        }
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
