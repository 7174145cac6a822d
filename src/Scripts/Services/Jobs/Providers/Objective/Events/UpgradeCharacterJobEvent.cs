/*
 * Objective event carrying the ActorModel of an upgraded character.
 */
using Scripts.Models.Player;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class UpgradeCharacterJobEvent : BaseObjectiveJobEvent
	{
		public ActorModel Actor;
	}
}
