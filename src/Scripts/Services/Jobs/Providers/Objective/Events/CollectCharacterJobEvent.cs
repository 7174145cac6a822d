/*
 * Objective event carrying the ActorModel of a collected character, plus Count.
 */
using Scripts.Models.Player;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class CollectCharacterJobEvent : BaseObjectiveJobEvent
	{
		public ActorModel Actor;
	}
}
