/*
 * Objective event reporting an eSports result: its ID, the rounds won and the characters.
 * AllRoundsCompleted is true when RoundsWin is 5 or more and false at 4.
 */
using Scripts.Models.Player;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;
using System.Collections.Generic;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class EsportCompleteJobEvent : BaseObjectiveJobEvent
	{
		public const int REQUIRED_ROUNDS_WIN = 5;

		public string ESportId;
		public int RoundsWin;
		public List<CharacterModel> Characters;

		public bool AllRoundsCompleted => RoundsWin >= REQUIRED_ROUNDS_WIN;
	}
}
