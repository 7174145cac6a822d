/*
 * Mesh loot that, on pickup, adds amount tickets of ticketType to the round's collected loot.
 */
using UnityEngine;

public class TicketActor : MeshLootFieldComponent
{
    [SerializeField] private TicketType ticketType;
    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.GameMode.ColectedLootInfo.AddTickets(ticketType, amount);
    }
}
