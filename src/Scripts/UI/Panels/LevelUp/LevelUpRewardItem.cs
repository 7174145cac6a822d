/*
 * Configures one level-up reward slot's fly item with the reward's static and animated sprites,
 * its item type and its value.
 */
using Scripts.Models.Settings.RewardModel;
using Scripts.UI.Components;
using Scripts.UI.Rewards.Fly;
using Scripts.Utils;
using UnityEngine;

namespace Scripts.UI.Panels.LevelUp
{
    public class LevelUpRewardItem : DataContextView<RewardModel>
    {
        [SerializeField] private FlyItemView flyItemView;

        public FlyItemView FlyItem { get { return flyItemView; } }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var icon = ResourcesManager.GetRewardSprite(RewardUtils.GetRewardSpriteName(ContextData));
            // Both sprites are looked up by the same sprite name taken from the reward.
            var animatedIcon = ResourcesManager.GetAnimatedRewardSprite(RewardUtils.GetRewardSpriteName(ContextData));
            var rewardItemType = RewardUtils.GetRewardItemType(ContextData);
            flyItemView.Initialize(icon, animatedIcon, rewardItemType, ContextData.Value);
        }
    }
}
