/*
 * Popup offering two ways to restore a dead character: with cash or by watching a video. Both
 * buttons report to TicketTypeCallback, which closes the popup and passes the choice on. The popup
 * floats next to the selected rect and re-anchors when the orientation differs from the one it
 * opened in. It closes itself once the character is no longer dead.
 */
using UnityEngine;

public class SelectDeathTicketPanel : BasePanel
{
    [SerializeField] private FloatPanel floatPanel;
    [SerializeField] private DeathTicketButton ticketButton;
    [SerializeField] private VideoDeathTicketButton videoTicketButton;

    private Callbacks.ReduceCallback ticketTypeCallback;
    protected Orientation openOrientation;
    private bool openPanel;
    private RectTransform rectToSelect;

    public CharacterModel characterModel
    {
        get;
        internal set;
    }

    public DeathTicketButton TicketButton => ticketButton;

    public void Init(CharacterModel _characterModel, RectTransform _rectToSelect, Callbacks.ReduceCallback _ticketTypeCallback)
    {
        characterModel = _characterModel;
        openOrientation = UIRoot.Instance.CurrentOrientation;
        openPanel = true;

        ticketTypeCallback = _ticketTypeCallback;
        rectToSelect = _rectToSelect;

        floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(_rectToSelect));
        // Both buttons get this panel's own callback rather than the caller's, so the popup always
        // closes before the choice is passed on.
        ticketButton.Init(_characterModel, TicketTypeCallback);
        videoTicketButton.Init(_characterModel, TicketTypeCallback);
        videoTicketButton.UpdateLabel(LocalizationProvider.GetString(StringKey.VIDEO));
    }


    void TicketTypeCallback(bool videoReduce)
    {
        Close();
        // The click sound is played here only for the cash choice.
        if (!videoReduce)
        {
            SoundsPlayer.Instance.OnButtonClick();
        }

        if (ticketTypeCallback != null)
        {
            ticketTypeCallback.Invoke(videoReduce);
        }
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        if (openPanel && _newOrientatio != openOrientation)
        {
            floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(rectToSelect));
        }
    }

    void Update()
    {
        // Checked every frame, so the popup closes as soon as the character is alive again.
        if (characterModel != null && !characterModel.IsDead())
        {
            Close();
        }
    }
}
