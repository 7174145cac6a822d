/*
 * Adds progress to DefeatEnemiesOngoing jobs when an enemy dies, with no reset at battle start, so
 * the count builds up across battles.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class DefeatEnemiesOngoingJobProcessor : BaseBattleObjectiveJobProcessor<DefeatEnemyJobEvent>
    {
        public DefeatEnemiesOngoingJobProcessor() : base(ObjectiveType.DefeatEnemiesOngoing)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            DefeatEnemyJobEvent defeatEnemyJobEvent = eventToProcess as DefeatEnemyJobEvent;
            // Deaths of actors with no owner, or owned by the main snake, are ignored.
            if(defeatEnemyJobEvent == null || defeatEnemyJobEvent.Actor.Owner == null || defeatEnemyJobEvent.Actor.Owner.IsMainSnake) return;
            // Only deaths by running out of health or by actor collision count; any other
            // DeadReason leaves progress as it is.
            if (defeatEnemyJobEvent.Reason == DeadReason.OutOfHealth ||
                defeatEnemyJobEvent.Reason == DeadReason.CollisionActor)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = SnakeActorsFilter.Filter(activeJobs);
                UpdateActiveJobs(activeJobs, defeatEnemyJobEvent);
            }
        }
    }
}
