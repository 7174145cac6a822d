/*
 * Objective event that adds nothing to the inherited Count field.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class EarnCashInGameEvent : BaseObjectiveJobEvent
	{
	}
}
