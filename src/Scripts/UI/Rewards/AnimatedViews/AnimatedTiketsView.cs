/*
 * Ticket counter that follows the wallet event like the coin and gem views. It shows the number of
 * entries in the tickets keeper's Tickets collection.
 */
using Scripts.Core.Types;
using Scripts.UI.Rewards.AnimatedViews.Abstract;

namespace Scripts.UI.Rewards.AnimatedViews
{
    public class AnimatedTiketsView : BaseAnimatedView
    {
        protected override void AddListeners()
        {
            base.AddListeners();

            this.SetCount(Singleton<global::PlayerData>.Instance.DataModel.Cash, Singleton<global::PlayerData>.Instance.DataModel.Tickets, AddRewardReason.Undeffined);

            PlayerDataModel.ReasonableWalletUpdateEvent += SetCount;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            PlayerDataModel.ReasonableWalletUpdateEvent -= SetCount;
        }

        private void SetCount(global::Cash cash, PlayerTicketsKeeper tickets, AddRewardReason reason)
        {
            // Skips updates that have no ticket keeper or no ticket collection, keeping the last
            // count.
            if (tickets != null && tickets.Tickets != null)
            {
                this.SetCount(tickets.Tickets.Count, reason);
            }
        }
    }
}
