/*
 * Parcel counter. On enable it shows the player's parcel count, then refreshes each time
 * OnParcelCountChanged fires, passing the reason to the base filter.
 */
using Scripts.Core.Types;
using Scripts.UI.Rewards.AnimatedViews.Abstract;

namespace Scripts.UI.Rewards.AnimatedViews
{
    public class AnimatedParcelsView : BaseAnimatedView
    {
        protected override void AddListeners()
        {
            base.AddListeners();

            this.SetCount(AddRewardReason.Undeffined);

            PlayerParcelsKeeper.OnParcelCountChanged += SetCount;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            PlayerParcelsKeeper.OnParcelCountChanged -= SetCount;
        }

        private void SetCount(AddRewardReason reason)
        {
            // The event carries only a reason, so the count is reread from player data.
            this.SetCount(Singleton<global::PlayerData>.Instance.DataModel.Parcels.Count, reason);
        }
    }
}
