/*
 * Tracks win-streak jobs across a battle; SuitableEvent also accepts BattleStartEvent, so
 * ProccessEvent sees both the start and the end. At the start it stores the active jobs that pass
 * InitActorsFilter and marks them in progress. At the end a victory advances the filtered jobs,
 * any other result resets them, and the jobs stored at the start are marked as no longer in
 * progress.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
	public class WinStreakJobProcessor : BaseBattleObjectiveJobProcessor<BattleEndEvent>
	{
		/// <summary>
		/// The only state shared between the start and end events; it is replaced at each battle
		/// start.
		/// </summary>
		private List<ActiveJobModel> setInProgressJobs = new List<ActiveJobModel>();


		public WinStreakJobProcessor()
			: base(ObjectiveType.WinStreak)
		{
		}


		public override bool SuitableEvent(BaseEvent eventToProcess)
		{
			return base.SuitableEvent(eventToProcess) || eventToProcess is BattleStartEvent;
		}


		public override void ProccessEvent(BaseEvent eventToProcess)
		{
			var battleStartEvent = eventToProcess as BattleStartEvent;

			if (battleStartEvent != null)
			{
				setInProgressJobs = GetActiveJobs();

				setInProgressJobs = InitActorsFilter.Filter(setInProgressJobs);

				Singleton<JobsService>.Instance.SetInProgressJobs(setInProgressJobs, true);
			}

			var battleEndEvent = eventToProcess as BattleEndEvent;

			if (battleEndEvent != null)
			{
				List<ActiveJobModel> activeJobs = GetActiveJobs();

				activeJobs = InitActorsFilter.Filter(activeJobs);

				if (battleEndEvent.EndGameModel.EndGameState == EndGameState.Victory)
				{
					UpdateActiveJobs(activeJobs, battleEndEvent);
				}
				else
				{
					ResetActiveJobs(activeJobs);
				}

				Singleton<JobsService>.Instance.SetInProgressJobs(setInProgressJobs, false);
			}
		}
	}
}
