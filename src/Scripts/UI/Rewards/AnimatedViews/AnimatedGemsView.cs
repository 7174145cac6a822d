/*
 * Gem counter fed by the wallet. On enable it shows the current gem balance, then follows each
 * ReasonableWalletUpdateEvent, passing the event's reason to the base filter.
 */
using Scripts.Core.Types;
using Scripts.UI.Rewards.AnimatedViews.Abstract;

namespace Scripts.UI.Rewards.AnimatedViews
{
    public class AnimatedGemsView : BaseAnimatedView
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
            // Wallet updates without cash are ignored and leave the count unchanged.
            if (cash != null)
            {
                this.SetCount(cash.Gems, reason);
            }
        }
    }
}
