/*
 * Objective event for a battle start; it carries only the inherited Count.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class BattleStartEvent : BaseObjectiveJobEvent
	{
	}
}
