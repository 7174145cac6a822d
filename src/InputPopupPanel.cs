/*
 * Extends the confirm popup with a text field whose contents are handed to the ok callback. The
 * shorter Init sets title, description, placeholder and ok action, and the longer overload also
 * adds a cancel action. RefreshPanel shows the cancel button when a cancel action exists and the
 * close button otherwise.
 */
using TMPro;
using UnityEngine;

public class InputPopupPanel : ConfirmPopupPanel
{
    [SerializeField]
    private TMP_InputField inputFiled;

    [SerializeField]
    private TextMeshProUGUI inputPlaceholder;

    private Callbacks.StringCallback onOkAction;

    public InputPopupPanel Init(string _titleFieldText, string _descriptionFieldText, string _placeholder, Callbacks.StringCallback _actionOk, string _titleOk)
    {
        Init(_titleFieldText, _descriptionFieldText);

        inputPlaceholder.text = _placeholder;

        AddOkAction(_actionOk, _titleOk);

        return this;
    }

    public InputPopupPanel Init(
        string _titleFieldText,
        string _descriptionFieldText,
        string _placeholder,
        Callbacks.StringCallback _actionOk,
        string _titleOk,
        Callbacks.EmptyCallback _actionCancel,
        string _titleCancel)
    {
        Init(_titleFieldText, _descriptionFieldText, _placeholder, _actionOk, _titleOk);
        AddCancelAction(_actionCancel, _titleCancel);

        return this;
    }

    public InputPopupPanel AddOkAction(Callbacks.StringCallback _action, string _title)
    {
        // Replaces any earlier ok action, then refreshes the button layout.
        onOkAction = _action;

        RefreshPanel();

        return this;
    }

    public override void Close()
    {
        base.Close();

        SoundsPlayer.Instance.OnButtonClick();
    }

    public override void OnOk()
    {
        // The panel closes before the callback runs, and the callback gets the text with
        // surrounding whitespace removed, so "  abc " arrives as "abc" and only spaces arrive as
        // an empty string.
        Close();

        if (onOkClickPlaySound)
        {
            SoundsPlayer.Instance.OnButtonClick();
        }

        if (onOkAction != null)
        {
            onOkAction(inputFiled.text.Trim());
        }
    }

    protected override void RefreshPanel()
    {
        if (onCancelAction == null)
        {
            buttonCancel.SetActive(false);
            buttonClose.SetActive(true);
        }
        else
        {
            buttonClose.SetActive(false);
            buttonCancel.SetActive(true);
        }
    }

    /// <summary>
    /// Pressing Enter submits the same way as the ok button.
    /// </summary>
    public override void OnEnterDown()
    {
        base.OnEnterDown();
        OnOk();
    }
}
