/*
 * Advances upgrade-character jobs on an UpgradeCharacterJobEvent. Active jobs are narrowed by
 * ActorJobFilter using the event's Actor, and the base processor's UpdateActiveJobs applies the
 * event to the jobs that remain.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
	public class UpgradeCharactersJobProcessor : BaseObjectiveJobProcessor<UpgradeCharacterJobEvent>
	{
		private readonly ActorJobFilter actorJobFilter = new ActorJobFilter();


		public UpgradeCharactersJobProcessor()
			: base(ObjectiveType.UpgradeCharacters)
		{
		}


		public override void ProccessEvent(BaseEvent eventToProcess)
		{
			// A direct cast: a null event reaches the check below, while an event of a different
			// type throws.
			var upgradeCharacterJobEvent = (UpgradeCharacterJobEvent)eventToProcess;

			if (upgradeCharacterJobEvent == null)
			{
				return;
			}

			List<ActiveJobModel> activeJobs = GetActiveJobs();

			activeJobs = actorJobFilter.Filter(activeJobs, upgradeCharacterJobEvent.Actor);

			UpdateActiveJobs(activeJobs, upgradeCharacterJobEvent);
		}
	}
}
