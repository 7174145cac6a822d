using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    /// <summary>
    /// Counts a tournament win only when all its rounds are completed, using the same id and lineup
    /// checks as participation.
    /// </summary>
    public class EsportsVictoriesJobProcessor : BaseEsportObjectiveProcessor<EsportCompleteJobEvent>
    {
        public EsportsVictoriesJobProcessor() : base(ObjectiveType.eSportsVictories)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            EsportCompleteJobEvent battleCompleteJobEvent = (EsportCompleteJobEvent) eventToProcess;
            if (battleCompleteJobEvent == null) return;
            if (battleCompleteJobEvent.AllRoundsCompleted)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = EsportActorsFilter.Filter(activeJobs, battleCompleteJobEvent.ESportId);
                activeJobs = EsportActorsFilter.Filter(activeJobs, battleCompleteJobEvent.Characters);
                UpdateActiveJobs(activeJobs, battleCompleteJobEvent);
            }
        }
    }
}
