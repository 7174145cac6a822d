/*
 * Objective event carrying the EndGameModel of a finished battle.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class BattleEndEvent : BaseObjectiveJobEvent
	{
		public EndGameModel EndGameModel;
	}
}
