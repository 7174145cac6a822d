/*
 * Adds progress to eSportsVictories jobs when an eSport finishes, using the same eSport ID and
 * team filters as the participation processor.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class EsportsVictoriesJobProcessor : BaseEsportObjectiveProcessor<EsportCompleteJobEvent>
    {
        public EsportsVictoriesJobProcessor() : base(ObjectiveType.eSportsVictories)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            EsportCompleteJobEvent esportCompleteJobEvent = (EsportCompleteJobEvent) eventToProcess;
            if (esportCompleteJobEvent == null) return;
            // An EsportCompleteJobEvent with AllRoundsCompleted false counts for nothing; only one
            // with every round completed reaches the filters and adds its Count.
            if (esportCompleteJobEvent.AllRoundsCompleted)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = EsportActorsFilter.Filter(activeJobs, esportCompleteJobEvent.ESportId);
                activeJobs = EsportActorsFilter.Filter(activeJobs, esportCompleteJobEvent.Characters);
                UpdateActiveJobs(activeJobs, esportCompleteJobEvent);
            }
        }
    }
}
