/*
 * Claims rewards spread across several typed containers, one reward type at a time, in the order
 * coins, gems, tickets, parcels, then Xp. For each type, the helper sums the amounts in every
 * container, and a type with no amount is skipped. Xp fills the experience bar, while other types
 * use the shared AnimatedReward view initialized with the summed amount. Each step's completion
 * starts the next step, and the last one calls the original callback.
 */
using System;
using System.Collections.Generic;
using Scripts.Extensions;
using UnityEngine;

namespace Scripts.UI.Rewards.Fly
{
    public class FlyItemsListContainersView : MonoBehaviour
    {
        [SerializeField] private List<FlyItemsTypedContainerView> listContainers;

        private readonly FlyItemsTypedContainerHelper containerHelper = new FlyItemsTypedContainerHelper();

        private Action onCompleteXpAnimation;

        public void ClaimReward(Action onComplete)
        {
            containerHelper.Initialize(listContainers);

            // The chain is built backwards so that each step's completion action is the claim for
            // the next type.
            Action claimXp = () => ClaimReward(RewardItemType.Xp, onComplete);
            Action claimParcels = () => ClaimReward(RewardItemType.Parcels, claimXp);
            Action claimTickets = () => ClaimReward(RewardItemType.Tickets, claimParcels);
            Action claimGems = () => ClaimReward(RewardItemType.Gems, claimTickets);

            ClaimReward(RewardItemType.Coins, claimGems);
        }


        private void ClaimReward(RewardItemType type, Action onComplete)
        {
            var count = containerHelper.GetCount(type);

            if (count > 0)
            {
                if (type == RewardItemType.Xp)
                {
                    AnimateXpItem(onComplete);
                }
                else
                {
                    AnimateItem(type, count, onComplete);
                }
            }
            else
            {
                onComplete.SafeInvoke();
            }
        }

        private void AnimateXpItem(Action onComplete)
        {
            var animatedView = PlayerRewardsPanel.PlayerExperience;
            // Stored in a field because CompleteAnimateExperiance may run later as an event
            // handler and has no other way to reach the callback.
            onCompleteXpAnimation = onComplete;

            animatedView.Show(() => containerHelper.ClaimReward(RewardItemType.Xp, animatedView.Target.position, animatedView.AddCount, () =>
            {
                if (animatedView.IsAnimated)
                {
                    animatedView.CompleteAddEvent += CompleteAnimateExperiance;
                }
                else
                {
                    CompleteAnimateExperiance();
                }
            }));
        }

        private void CompleteAnimateExperiance()
        {
            var experienceView = PlayerRewardsPanel.PlayerExperience;
            experienceView.CompleteAddEvent -= CompleteAnimateExperiance;
            experienceView.Hide(null);

            onCompleteXpAnimation.SafeInvoke();
            // Cleared so the finished chain's callback is not kept around or run a second time.
            onCompleteXpAnimation = null;
        }

        private void AnimateItem(RewardItemType type, int count, Action onComplete)
        {
            var animatedView = PlayerRewardsPanel.AnimatedReward;

            animatedView.Initialize(type, count, () => containerHelper.ClaimReward(type, animatedView.Target.position, animatedView.AddCount, () =>
            {
                animatedView.Animate();
                animatedView.Hide(onComplete);
            }));
        }
    }
}
