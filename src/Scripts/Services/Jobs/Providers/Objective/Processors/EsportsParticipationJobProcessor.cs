/*
 * Adds progress to eSportsParticipation jobs when an eSport starts. It keeps jobs that pass the
 * battle requirements and whose eSport requirement is empty or equals the event's ESportId. Each
 * of the job's character requirements must also be met by a different character of the event's
 * team.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class EsportsParticipationJobProcessor : BaseEsportObjectiveProcessor<EsportStartJobEvent>
    {
        public EsportsParticipationJobProcessor() : base(ObjectiveType.eSportsParticipation)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            EsportStartJobEvent esportStartJobEvent = (EsportStartJobEvent) eventToProcess;
            if (esportStartJobEvent == null) return;
            var activeJobs = GetActiveJobs();
            activeJobs = EsportActorsFilter.Filter(activeJobs, esportStartJobEvent.ESportId);
            activeJobs = EsportActorsFilter.Filter(activeJobs, esportStartJobEvent.Characters);
            UpdateActiveJobs(activeJobs, esportStartJobEvent);
        }
    }
}
