/*
 * Holds the reward items of one container and claims every item of a requested type together,
 * reporting back once each of them has finished. Claimed items are removed, so GetCount and later
 * claims see only what is left.
 */
using System;
using System.Collections.Generic;
using Scripts.Extensions;
using UnityEngine;

namespace Scripts.UI.Rewards.Fly
{
    public class FlyItemsTypedContainerView : MonoBehaviour
    {
        private readonly List<FlyItemView> items = new List<FlyItemView>();

        private Action onCompleteAction;
        private int counter;

        public void Clear()
        {
            items.Clear();
        }

        public int GetCount(RewardItemType type)
        {
            var count = 0;

            for (var i = 0; i < items.Count; i++)
            {
                if (items[i].ItemType == type)
                {
                    // This sums amounts rather than items: two coin items of 10 and 25 give 35.
                    count += items[i].MaxCount;
                }
            }

            return count;
        }

        public void AddItem(FlyItemView item)
        {
            items.Add(item);
        }

        public void ClaimReward(RewardItemType type, Vector3 position, Action<int> addCountAction, Action onComplete)
        {
            onCompleteAction = onComplete;
            // Starts at one so the chain cannot complete while items are still being claimed.
            counter = 1;

            // Walks backwards so that removing the current item does not shift the ones still to
            // visit.
            for (var i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].ItemType == type)
                {
                    var item = items[i];
                    items.Remove(item);
                    // The counter is raised before ClaimReward because a blocked item calls back
                    // at once. With two blocked items, the counter goes 1, 2, 1, 2, 1, and the
                    // decrement after the loop brings it to 0. If both items finish later instead,
                    // the counter is 2 after the loop, and their two callbacks bring it to 0.
                    counter++;
                    item.ClaimReward(position, addCountAction, OnCompleteTypedClaimReward);
                }
            }

            // All matching items done (or none matched): complete so the caller's chain goes on.
            counter--;
            if (counter == 0)
            {
                var action = onCompleteAction;
                onCompleteAction = null;
                action.SafeInvoke();
            }
        }

        private void OnCompleteTypedClaimReward()
        {
            counter--;

            if (counter <= 0)
            {
                var action = onCompleteAction;
                onCompleteAction = null;
                action.SafeInvoke();
            }
        }
    }
}
