/*
 * Configurable confirm popup. Init overloads set the title and description and can attach OK and
 * Cancel callbacks with button labels, each returning the panel for chaining. RefreshPanel lays
 * out the buttons by whether a cancel callback exists, showing either Cancel with OK at its
 * original position, or a close button with OK centred. OK closes the panel, plays a sound unless
 * disabled, then runs its callback; Cancel closes and runs its own. Icons, title images and button
 * sprites can be applied afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopupPanel : BasePanel
{
    public const string DESC_OK = "icon_desc_ok";

    public const string DESC_FAIL = "icon_desc_fail";

    public const string DESC_CONNECTION = "icon_desc_no connection";

    public const string DESC_WARNING = "icon_desc_warning";

    public const string BUTTON_OK = "buttons_gr";

    public const string BUTTON_CANCEL = "buttons_vi";

    [SerializeField]
    private TextMeshProUGUI titleField;

    [SerializeField]
    private Image titleImage;

    [SerializeField]
    private GameObject iconHolder;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private TextMeshProUGUI descriptionField;

    [SerializeField]
    private TextMeshProUGUI okButtonTitle;

    [SerializeField]
    protected TextMeshProUGUI cancelButtonTitle;

    private Callbacks.EmptyCallback onOkAction;

    protected Callbacks.EmptyCallback onCancelAction;

    [SerializeField]
    protected GameObject buttonOk;

    private float okDefaultXPosition;

    [SerializeField]
    protected GameObject buttonCancel;

    [SerializeField]
    protected GameObject buttonClose;

    public GameObject ButtonClose
    {
        get { return buttonClose; }
    }

    public GameObject ButtonOK
    {
        get { return buttonOk; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Captured before RefreshPanel, which can move OK to x 0; RefreshPanel restores this value
        // when a cancel action is added later.
        okDefaultXPosition = buttonOk.transform.localPosition.x;
        RefreshPanel();
        isPopup = true;
        isUnique = true;
    }

    public ConfirmPopupPanel Init(string _titleFieldText, string _descriptionFieldText)
    {
        titleField.text = _titleFieldText;
        descriptionField.text = _descriptionFieldText;
        return this;
    }

    public ConfirmPopupPanel Init(string _titleFieldText, string _descriptionFieldText, Callbacks.EmptyCallback _actionOk, string _titleOk)
    {
        // The two-argument Init sets the texts, then AddOkAction sets the label and callback and
        // lays out the buttons again.
        return Init(_titleFieldText, _descriptionFieldText).AddOkAction(_actionOk, _titleOk);
    }

    public ConfirmPopupPanel Init(string _titleFieldText, string _descriptionFieldText, Callbacks.EmptyCallback _actionOk, string _titleOk, Callbacks.EmptyCallback _actionCancel, string _titleCancel)
    {
        return Init(_titleFieldText, _descriptionFieldText, _actionOk, _titleOk).AddCancelAction(_actionCancel, _titleCancel);
    }

    /// <summary>
    /// With a cancel callback set, the input close button does nothing, so the popup closes only
    /// through a button or Enter; without one it closes as usual.
    /// </summary>
    public override void CloseByInputButton()
    {
        if (onCancelAction == null)
        {
            base.CloseByInputButton();
        }
    }

    public ConfirmPopupPanel AddOkAction(Callbacks.EmptyCallback _action, string _title)
    {
        okButtonTitle.text = _title;
        onOkAction = _action;
        RefreshPanel();
        return this;
    }

    public ConfirmPopupPanel AddCancelAction(Callbacks.EmptyCallback _action, string _title)
    {
        cancelButtonTitle.text = _title;
        onCancelAction = _action;
        RefreshPanel();
        return this;
    }

    /// <summary>
    /// Defaults to true; SetupOnClickSoundState turns the OK click sound on or off.
    /// </summary>
    protected bool onOkClickPlaySound = true;

    public void SetupOnClickSoundState(bool state)
    {
        onOkClickPlaySound = state;
    }

    public void OnClose()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    /// <summary>
    /// Closes before OnOkSendEvent runs the callback; subclasses can override OnOkSendEvent to
    /// change what OK triggers.
    /// </summary>
    public virtual void OnOk()
    {
        Close();
        if (onOkClickPlaySound)
        {
            SoundsPlayer.Instance.OnButtonClick();
        }
        OnOkSendEvent();
    }

    protected virtual void OnOkSendEvent()
    {
        if (onOkAction != null)
        {
            onOkAction();
        }
    }

    public virtual void OnCancel()
    {
        Close();
        SoundsPlayer.Instance.OnButtonClick();
        if (onCancelAction != null)
        {
            onCancelAction();
        }
    }

    /// <summary>
    /// Without cancel, the Cancel button is hidden, the close button shown and OK moved to x 0,
    /// keeping y and z. With cancel, the close button is hidden, Cancel shown and OK returned to
    /// the x recorded in Awake.
    /// </summary>
    protected virtual void RefreshPanel()
    {
        if (onCancelAction == null)
        {
            buttonCancel.SetActive(false);
            buttonOk.transform.localPosition = new Vector3(0f, buttonOk.transform.localPosition.y, buttonOk.transform.localPosition.z);
            buttonClose.SetActive(true);
        }
        else
        {
            buttonClose.SetActive(false);
            buttonCancel.SetActive(true);
            buttonOk.transform.localPosition = new Vector3(okDefaultXPosition, buttonOk.transform.localPosition.y, buttonOk.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Enter acts as OK after the base handling.
    /// </summary>
    public override void OnEnterDown()
    {
        base.OnEnterDown();
        OnOk();
    }

    /// <summary>
    /// A null sprite leaves the text title in place; otherwise the text is hidden and the image is
    /// shown at its native size.
    /// </summary>
    public void AddImageTitle(Sprite sprite)
    {
        if (sprite != null)
        {
            titleField.gameObject.SetActive(false);
            titleImage.enabled = true;
            titleImage.sprite = sprite;
            titleImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Looks the sprite up by name and returns the panel as BasePanel; if the lookup gives null,
    /// the icon holder stays as it was.
    /// </summary>
    public BasePanel AddDescriptionIcon(string spriteName)
    {
        AddDescriptionIcon(ResourcesManager.GetSprite(spriteName));
        return this;
    }

    public void AddDescriptionIcon(Sprite sprite)
    {
        if (sprite != null)
        {
            iconHolder.gameObject.SetActive(true);
            iconImage.sprite = sprite;
            iconImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Null sprites are ignored, keeping the current button sprite.
    /// </summary>
    public void SetConfirmButtonSprite(Sprite _buttonSprite)
    {
        if (_buttonSprite != null)
            buttonOk.GetComponent<Image>().sprite = _buttonSprite;
    }

    public void SetCancelButtonSprite(Sprite _buttonSprite)
    {
        if (_buttonSprite)
            buttonCancel.GetComponent<Image>().sprite = _buttonSprite;
    }
}
