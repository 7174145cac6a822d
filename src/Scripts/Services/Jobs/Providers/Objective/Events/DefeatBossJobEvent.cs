/*
 * Objective event carrying a defeated boss's ID and its DeadReason.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class DefeatBossJobEvent : BaseObjectiveJobEvent
	{
		public string ID;
		public DeadReason Reason;
	}
}
