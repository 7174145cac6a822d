/*
 * Objective event carrying an AddRewardReason alongside the inherited Count.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class EarnCashOngoingJobEvent : BaseObjectiveJobEvent
	{
		public AddRewardReason Reason;
	}
}
