/*
 * Grants a finished job's rewards and then removes the job. Each reward entry becomes its own
 * AwardModel, added with reason JobReward.
 */
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;

namespace Scripts.Services.Jobs.Providers
{
	public class RewardProvider
	{
		public RewardProvider()
		{
		}


		public void ClaimReward(ActiveJobModel activeJob)
		{
			for (var i = 0; i < activeJob.Rewards.Count; i++)
			{
				var award = new AwardModel();

				award.AddRewardModel(activeJob.Rewards[i]);

				Singleton<global::PlayerData>.Instance.DataModel.AddAwardModel(award, AddRewardReason.JobReward);

				// Runs inside the loop, so the same slot's cooldown is set once per reward; a job
				// with no rewards starts no cooldown.
				if (activeJob.Type != JobType.Hot)
				{
					Singleton<JobsService>.Instance.SetSlotCooldown(activeJob.SlotIndex);
				}
			}

			JobsKeeperModel jobKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			jobKeeper.RemoveJob(activeJob);
		}
	}
}
