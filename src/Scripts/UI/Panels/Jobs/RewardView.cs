/*
 * Shows a job's progress and rewards. On initialization it sets the progress bar from the count
 * and the objective, builds one reward row per reward and registers each row's fly item with the
 * container. PlayClaimAnimation then hands the completion callback to that container's claim.
 */
using System;
using Scripts.Models.Player.Jobs;
using Scripts.UI.Components;
using Scripts.UI.Rewards.Fly;
using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{
    public class RewardView : DataContextView<ActiveJobModel>
    {
        [SerializeField] private ProgressBar progressBar;
        [SerializeField] private RewardsViewSpawner viewSpawner;
        [SerializeField] private GameObject sheen;
        [SerializeField] private FlyItemsContainerView flyItemsContainer;

        protected override void Awake()
        {
            base.Awake();
        }

        public void PlayClaimAnimation(Action onComplete)
        {
            this.flyItemsContainer.ClaimReward(onComplete);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.progressBar.Initialize(ContextData.Count, ContextData.ObjectiveValue);
            // Both are cleared first so that reinitializing the same view does not stack rewards
            // from an earlier job.
            viewSpawner.Clear();
            flyItemsContainer.Clear();

            foreach (var reward in ContextData.Rewards) {
                var rewardItemView = viewSpawner.GetItem();
                rewardItemView.Initialize(reward);
                
                flyItemsContainer.AddItem(rewardItemView.FlyItem);
            }
            
            // The sheen is shown only for a completed job.
            this.sheen.SetActive(ContextData.IsCompleted);
        }
    }
}
