/*
 * Base class for the death-ticket buttons. Init stores the character and the callback that
 * receives the ticket choice, then draws the button. UpdateUI does nothing here; subclasses
 * override it, and it runs on Init and again every frame from Update.
 */
using UnityEngine;

using TMPro;


public class BaseTicketButton : MonoBehaviour
{
    [SerializeField]
    protected TextMeshProUGUI ticketLabel;

    protected Callbacks.ReduceCallback ticketTypeCallback;
    protected CharacterModel characterModel;


    public void Init(CharacterModel _characterModel, Callbacks.ReduceCallback _ticketTypeCallback)
    {
        characterModel = _characterModel;
        ticketTypeCallback = _ticketTypeCallback;

        UpdateUI();
    }

    protected virtual void Update()
    {
        UpdateUI();
    }

    public void UpdateLabel(string strToSet)
    {
        ticketLabel.text = strToSet;
    }

    public virtual void OnTicketButtonClick()
    {

    }

    protected virtual void UpdateUI()
    {

    }
}
