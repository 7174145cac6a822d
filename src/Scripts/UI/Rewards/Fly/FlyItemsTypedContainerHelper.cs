/*
 * Runs one reward type's claim on every typed container at once and calls a single completion
 * callback after each container has reported back. ClaimReward sets a counter to the number of
 * containers, and OnCompleteClaim counts it down to zero.
 */
using System;
using System.Collections.Generic;
using Scripts.Extensions;
using UnityEngine;

namespace Scripts.UI.Rewards.Fly
{
    public class FlyItemsTypedContainerHelper
    {
        private List<FlyItemsTypedContainerView> listContainers;

        private Action currentCompleteAction;

        private int counter;

        public void Initialize(List<FlyItemsTypedContainerView> list)
        {
            listContainers = list;
        }

        public int GetCount(RewardItemType type)
        {
            var count = 0;

            foreach (var container in listContainers)
            {
                count += container.GetCount(type);
            }

            return count;
        }

        public void ClaimReward(RewardItemType type, Vector3 position, Action<int> addCount, Action onComplete)
        {
            currentCompleteAction = onComplete;

            counter = listContainers.Count;
            listContainers.ForEach(e => e.ClaimReward(type, position, addCount, OnCompleteClaim));
        }

        private void OnCompleteClaim()
        {
            counter--;

            if (counter <= 0)
            {
                var action = currentCompleteAction;
                // The field is cleared before the call because the callback may start the next
                // type's claim, which sets a new completion action that must not be wiped.
                currentCompleteAction = null;
                action.SafeInvoke();
            }
        }
    }
}
