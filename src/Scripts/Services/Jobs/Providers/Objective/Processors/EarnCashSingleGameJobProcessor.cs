/*
 * Tracks cash earned within one battle and keeps it only if the battle is not lost. At battle
 * start it resets matching jobs, remembers them in setInProgressJobs and reports them to
 * JobsService as in progress. In-game cash events then add to jobs passing the battle and snake
 * filters. At battle end, a defeat resets the remembered jobs, and in every end state the
 * in-progress mark is cleared and the list emptied. The start, cash, end order is what produces a
 * per-battle total.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class EarnCashSingleGameJobProcessor : BaseBattleObjectiveJobProcessor<EarnCashInGameEvent>
    {
        /// <summary>
        /// Jobs reset at the latest battle start, held only in memory between the start and end
        /// events.
        /// </summary>
        private List<ActiveJobModel> setInProgressJobs = new List<ActiveJobModel>();

        public EarnCashSingleGameJobProcessor() : base(ObjectiveType.EarnCashSingleGame)
        {
        }

        public override bool SuitableEvent(BaseEvent eventToProcess)
        {
            return base.SuitableEvent(eventToProcess) || eventToProcess is BattleStartEvent ||
                   eventToProcess is BattleEndEvent;
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            BattleStartEvent battleStartEvent = eventToProcess as BattleStartEvent;
            if (battleStartEvent != null)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = InitActorsFilter.Filter(activeJobs);
                ResetActiveJobs(activeJobs);
                setInProgressJobs = activeJobs;
                Singleton<JobsService>.Instance.SetInProgressJobs(setInProgressJobs, true);
            }

            BattleEndEvent battleEndEvent = eventToProcess as BattleEndEvent;
            if (battleEndEvent != null)
            {
                // Only Defeat throws away the battle's earnings; Victory or any other end state
                // keeps the progress added by cash events.
                if (battleEndEvent.EndGameModel.EndGameState == EndGameState.Defeat)
                {
                    foreach (ActiveJobModel activeJobModel in setInProgressJobs)
                    {
                        activeJobModel.ResetProgress();
                    }
                }

                Singleton<JobsService>.Instance.SetInProgressJobs(setInProgressJobs, false);
                setInProgressJobs.Clear();
            }

            EarnCashInGameEvent earnCashEvent = eventToProcess as EarnCashInGameEvent;
            if (earnCashEvent != null)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = SnakeActorsFilter.Filter(activeJobs);
                UpdateActiveJobs(activeJobs, earnCashEvent);
            }
        }
    }
}
