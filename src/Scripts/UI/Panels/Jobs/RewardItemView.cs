/*
 * Shows one reward as a fly item. The sprite name derived from the reward selects both a static
 * and an animated sprite. These, the reward's item type and its value are handed to the fly item
 * on initialization, and FlyItem exposes it so the parent view can register it for the claim
 * animation.
 */
using Scripts.Models.Settings.RewardModel;
using Scripts.UI.Components;
using Scripts.UI.Rewards.Fly;
using Scripts.Utils;
using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{
    public class RewardItemView : DataContextView<RewardModel>
    {
        [SerializeField] private FlyItemView flyItemView;

        public FlyItemView FlyItem => this.flyItemView;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnInitialize()
        {
            var sprite = ResourcesManager.GetRewardSprite(RewardUtils.GetRewardSpriteName(this.ContextData));
            var animatedSprite = ResourcesManager.GetAnimatedRewardSprite(RewardUtils.GetRewardSpriteName(this.ContextData));
            var rewardType = RewardUtils.GetRewardItemType(this.ContextData);

            flyItemView.Initialize(sprite, animatedSprite, rewardType, ContextData.Value);
        }
    }
}
