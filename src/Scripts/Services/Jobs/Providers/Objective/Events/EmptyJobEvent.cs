/*
 * Objective event with no fields beyond the inherited Count.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class EmptyJobEvent : BaseObjectiveJobEvent
	{

	}
}
