/*
 * Claims a queue of reward items one after another, each starting only when the previous one's
 * animations have finished. AnimateNextItem takes the first item and sends it to the experience
 * view for Xp, or to a serialized per-type view for coins, gems, tickets and parcels. When no such
 * view is set, it sends the item to the shared AnimatedReward view. Each path calls
 * AnimateNextItem again when done. The shared views come from PlayerRewardsPanel's static
 * properties, so that panel must be enabled during the claim. When the queue is empty, the
 * callback given to ClaimReward runs.
 */
using System;
using System.Collections.Generic;
using Scripts.Extensions;
using Scripts.UI.Rewards.AnimatedViews.Abstract;
using UnityEngine;

namespace Scripts.UI.Rewards.Fly
{
    public class FlyItemsContainerView : MonoBehaviour
    {
        [SerializeField] private BaseAnimatedView coinsAnimatedView;
        [SerializeField] private BaseAnimatedView gemsAnimatedView;
        [SerializeField] private BaseAnimatedView ticketsAnimatedView;
        [SerializeField] private BaseAnimatedView parcelsAnimatedView;

        private readonly List<FlyItemView> items = new List<FlyItemView>();

        private Action onCompleteAction;

        public void Clear()
        {
            items.Clear();
        }

        public void AddItem(FlyItemView item)
        {
            items.Add(item);
        }

        public void ClaimReward(Action onComplete)
        {
            onCompleteAction = onComplete;
            AnimateNextItem();
        }

        private void AnimateNextItem()
        {
            if (items.Count > 0)
            {
                var item = items[0];
                // Removing the item before animating it keeps a reentrant AnimateNextItem call
                // from picking the same item again.
                items.RemoveAt(0);

                if (item.ItemType == RewardItemType.Xp)
                {
                    AnimateXpItem(item);
                }
                else
                {
                    var animatedView = GetAnimatedView(item.ItemType);

                    if (animatedView != null)
                    {
                        AnimateItem(animatedView, item);
                    }
                    else
                    {
                        AnimateItem(item);
                    }
                }
            }
            else
            {
                onCompleteAction.SafeInvoke();
            }
        }

        private void AnimateXpItem(FlyItemView item)
        {
            var animatedView = PlayerRewardsPanel.PlayerExperience;

            // The experience bar is shown first. The item's countdown then feeds its amounts into
            // AddCount while icons fly to the bar's target.
            animatedView.Show(() => item.ClaimReward(animatedView.Target.position, animatedView.AddCount, () =>
            {
                // If the bar is still stepping through added XP, the next item waits for
                // CompleteAddEvent; otherwise it continues at once.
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
            // Unsubscribing first keeps a later CompleteAddEvent from running this handler again,
            // and removing a handler that was never added has no effect.
            experienceView.CompleteAddEvent -= CompleteAnimateExperiance;
            experienceView.Hide(null);

            AnimateNextItem();
        }

        private void AnimateItem(BaseAnimatedView animatedView, FlyItemView item)
        {
            item.ClaimReward(animatedView.Target.position, animatedView.AddCount, () =>
            {
                // The per-type view stays on screen, so the next item starts right after its
                // Animate call.
                animatedView.Animate();
                AnimateNextItem();
            });
        }

        private void AnimateItem(FlyItemView item)
        {
            var animatedView = PlayerRewardsPanel.AnimatedReward;

            animatedView.Initialize(item.ItemType, item.MaxCount, () => item.ClaimReward(animatedView.Target.position, animatedView.AddCount, () =>
            {
                animatedView.Animate();
                // Every item without a dedicated view reuses the shared view, so it is hidden
                // first and only then does the next item start.
                animatedView.Hide(AnimateNextItem);
            }));
        }

        private BaseAnimatedView GetAnimatedView(RewardItemType type)
        {
            switch (type)
            {
                case RewardItemType.Coins:
                    return coinsAnimatedView;
                case RewardItemType.Gems:
                    return gemsAnimatedView;
                case RewardItemType.Tickets:
                    return ticketsAnimatedView;
                case RewardItemType.Parcels:
                    return parcelsAnimatedView;
                default:
                    return null;
            }
        }
    }
}
