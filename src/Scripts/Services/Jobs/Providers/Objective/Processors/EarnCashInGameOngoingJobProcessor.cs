/*
 * Adds each in-game cash event's Count to active EarnCashInGameOngoing jobs that fit the current
 * battle and the InSnakeActorsFilter chain. Nothing resets these jobs here, so earnings add up
 * over many battles. Events of another type become null through the as cast and are ignored.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class EarnCashInGameOngoingJobProcessor : BaseBattleObjectiveJobProcessor<EarnCashInGameEvent>
    {
        public EarnCashInGameOngoingJobProcessor() : base(ObjectiveType.EarnCashInGameOngoing)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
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
