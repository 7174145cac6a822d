using System.Collections.Generic;

namespace Scripts.Core.VirtualInventory
{
    public static class TicketListExtensions
    {
        /// <summary>
        /// How many of the tickets are e-sport tickets, as SquadCalc counts them.
        /// </summary>
        public static int ESportTicketsAwarded(this List<TicketModel> _tickets)
        {
            return SquadCalc.ESportTicketsAwarded(_tickets);
        }
    }
}
