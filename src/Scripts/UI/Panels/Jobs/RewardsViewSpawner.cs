/*
 * Pool of reward rows that RewardView fills for each job.
 */
using Scripts.UI.Components;

namespace Scripts.UI.Panels.Jobs
{
    public class RewardsViewSpawner : ViewSpawner<RewardItemView>
    {

    }
}
