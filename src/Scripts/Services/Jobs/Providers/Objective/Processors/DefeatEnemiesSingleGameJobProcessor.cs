/*
 * Tracks enemies defeated within one battle. The processor also takes BattleStartEvent, and at
 * each battle start it resets the progress of jobs whose requirements fit the starting actors. It
 * then counts kills under the same owner and reason rules as the ongoing version.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class DefeatEnemiesSingleGameJobProcessor : BaseBattleObjectiveJobProcessor<DefeatEnemyJobEvent>
    {
        public DefeatEnemiesSingleGameJobProcessor() : base(ObjectiveType.DefeatEnemiesSingleGame)
        {
        }

        public override bool SuitableEvent(BaseEvent eventToProcess)
        {
            // Widening the accepted events is needed because BattleStartEvent is not a
            // DefeatEnemyJobEvent, and the base check would refuse it.
            return base.SuitableEvent(eventToProcess) || eventToProcess is BattleStartEvent;
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            BattleStartEvent battleStartEvent = eventToProcess as BattleStartEvent;
            // A completed job is not reset here because GetActiveJobs has already dropped it, so
            // reaching the target in one battle is kept.
            if (battleStartEvent != null)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = InitActorsFilter.Filter(activeJobs);
                ResetActiveJobs(activeJobs);
            }

            DefeatEnemyJobEvent defeatEnemyJobEvent = eventToProcess as DefeatEnemyJobEvent;
            if (defeatEnemyJobEvent != null &&
                defeatEnemyJobEvent.Actor.Owner != null &&
                !defeatEnemyJobEvent.Actor.Owner.IsMainSnake)
            {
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
}
