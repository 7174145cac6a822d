/*
 * Cash button for restoring a dead character. A click plays the button sound and reports false,
 * meaning no video, to the ticket callback.
 */
using UnityEngine;

using TMPro;


public class DeathTicketButton : BaseTicketButton
{
    public override void OnTicketButtonClick()
    {
        // play sound 
        SoundsPlayer.Instance.OnButtonClick();

        base.OnTicketButtonClick();
        if (ticketTypeCallback != null)
        {
            ticketTypeCallback(false);
        }
    }

    protected override void UpdateUI()
    {
        base.UpdateUI();

        Cash price = characterModel.DeathTimerRestorePrice;
        ticketLabel.text = price.ToString();

        // The price turns red when InventoryManager.HasCash says the player cannot pay it. The
        // base Update re-checks this every frame.
        if (!InventoryManager.HasCash(price))
        {
            ticketLabel.text = string.Format("<color=red>{0}</color>", price);
        }
        else
        {
            ticketLabel.text = price.ToString();
        }
    }
}
