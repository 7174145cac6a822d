/*
 * Counts cash for EarnCashOngoing jobs from two event types. Each event's Count is added to every
 * active job of this objective, without battle or actor filters.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class EarnCashOngoingJobProcessor : BaseObjectiveJobProcessor<EarnCashOngoingJobEvent>
    {
        public EarnCashOngoingJobProcessor() : base(ObjectiveType.EarnCashOngoing)
        {
        }

        public override bool SuitableEvent(BaseEvent eventToProcess)
        {
            // EarnCashInGameEvent is not the generic type, so it must be allowed in explicitly to
            // reach ProccessEvent.
            return base.SuitableEvent(eventToProcess) || eventToProcess is EarnCashInGameEvent;
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            EarnCashInGameEvent earnCashEvent = eventToProcess as EarnCashInGameEvent;
            if (earnCashEvent != null)
            {
                var activeJobs = GetActiveJobs();
                UpdateActiveJobs(activeJobs, earnCashEvent);
            }

            EarnCashOngoingJobEvent earnCashOngoingJobEvent = eventToProcess as EarnCashOngoingJobEvent;
            // Rewards with reason InAppPurchase or EndBattle are skipped. For example, an
            // EarnCashOngoingJobEvent with any other reason adds its Count, while one with
            // EndBattle leaves progress unchanged.
            if (earnCashOngoingJobEvent != null && earnCashOngoingJobEvent.Reason != AddRewardReason.InAppPurchase &&
                earnCashOngoingJobEvent.Reason != AddRewardReason.EndBattle)
            {
                var activeJobs = GetActiveJobs();
                UpdateActiveJobs(activeJobs, earnCashOngoingJobEvent);
            }
        }
    }
}
