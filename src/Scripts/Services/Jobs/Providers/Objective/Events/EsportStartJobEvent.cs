/*
 * Objective event carrying an ESportId and a list of CharacterModel characters, plus the inherited
 * Count.
 */
using Scripts.Models.Player;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;
using System.Collections.Generic;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class EsportStartJobEvent : BaseObjectiveJobEvent
	{
		public string ESportId;
		public List<CharacterModel> Characters;
	}
}
