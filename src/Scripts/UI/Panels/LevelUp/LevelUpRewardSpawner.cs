/*
 * Fills a fixed pool of reward slots from an array of rewards and registers each filled slot's fly
 * item with a container. ClaimReward then asks that container to play the claim and reports
 * completion.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.RewardModel;
using Scripts.UI.Components;
using Scripts.UI.Rewards.Fly;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Panels.LevelUp
{
    public class LevelUpRewardSpawner : DataContextView<RewardModel[]>
    {
        [SerializeField] private List<LevelUpRewardItem> rewardsList;
        [SerializeField] private FlyItemsContainerView flyItemsContainer;


        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The container is cleared first, so only this level's items are claimed.
            flyItemsContainer.Clear();

            for (int i = 0; i < rewardsList.Count; i++)
            {
                // With 4 slots and 2 rewards, slots 0 and 1 are filled and shown, and slots 2 and
                // 3 are hidden. Rewards beyond the pool size are not shown.
                if (ContextData.Length > i)
                {
                    rewardsList[i].Initialize(ContextData[i]);
                    rewardsList[i].gameObject.SetActive(true);
                    flyItemsContainer.AddItem(rewardsList[i].FlyItem);
                    continue;
                }

                rewardsList[i].gameObject.SetActive(false);
            }

            // The layout is rebuilt at once so the shown slots are positioned in this frame rather
            // than at the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        public void ClaimReward(Action onComplete)
        {
            flyItemsContainer.ClaimReward(onComplete);
        }
    }
}
