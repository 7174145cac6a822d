/*
 * Counts battle wins. On a BattleEndEvent whose state is Victory, it adds the event's Count to
 * active AchieveVictories jobs whose battle and actor requirements fit the game mode's
 * ActorModelsToInit. Defeats and other end states change nothing.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class AchieveVictoriesJobProcessor : BaseBattleObjectiveJobProcessor<BattleEndEvent>
    {
        public AchieveVictoriesJobProcessor() : base(ObjectiveType.AchieveVictories)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            BattleEndEvent battleEndEvent = (BattleEndEvent) eventToProcess;
            if (battleEndEvent == null) return;
            if (battleEndEvent.EndGameModel.EndGameState == EndGameState.Victory)
            {
                var activeJobs = GetActiveJobs();
                activeJobs = InitActorsFilter.Filter(activeJobs);
                UpdateActiveJobs(activeJobs, battleEndEvent);
            }
        }
    }
}
