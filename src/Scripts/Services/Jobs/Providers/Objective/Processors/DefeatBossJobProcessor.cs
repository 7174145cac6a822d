/*
 * Adds the event's Count to active DefeatBoss jobs on each DefeatBossJobEvent, after the battle
 * requirements and InSnakeActorsFilter chain. No condition on the event itself is checked here, so
 * every such event counts.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class DefeatBossJobProcessor : BaseBattleObjectiveJobProcessor<DefeatBossJobEvent>
    {
        public DefeatBossJobProcessor() : base(ObjectiveType.DefeatBoss)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            DefeatBossJobEvent defeatBossJobEvent = (DefeatBossJobEvent) eventToProcess;
            var activeJobs = GetActiveJobs();
            activeJobs = SnakeActorsFilter.Filter(activeJobs);
            UpdateActiveJobs(activeJobs, defeatBossJobEvent);
        }
    }
}
