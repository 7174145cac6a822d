/*
 * Base for battle job processors that builds two filter chains. Each chain first applies the
 * current battle's level, difficulty and roll requirements through a BattleJobFilter, then its own
 * actor check. Helpers run the active jobs through either chain.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Abstract
{
    public class BaseBattleObjectiveJobProcessor<T> : BaseObjectiveJobProcessor<T>
        where T : BaseObjectiveJobEvent
    {
        protected BaseJobFilter SnakeActorsFilter;
        protected BaseJobFilter InitActorsFilter;

        public BaseBattleObjectiveJobProcessor(ObjectiveType type)
            : base(type)
        {
            // One BattleJobFilter instance is linked into both chains; its only field is its own
            // unset link, so sharing it carries no per-chain state.
            BattleJobFilter battleJobFilter = new BattleJobFilter();
            SnakeActorsFilter = new InSnakeActorsFilter();
            SnakeActorsFilter.Initialize(battleJobFilter);
            InitActorsFilter = new InitActorsFilter();
            InitActorsFilter.Initialize(battleJobFilter);
        }

        protected List<ActiveJobModel> GetActiveJobsWithSnakeActorsFilter(T eventToProcess)
        {
            return SnakeActorsFilter.Filter(GetActiveJobs());
        }

        protected List<ActiveJobModel> GetActiveJobsWithInitActorsFilter(T eventToProcess)
        {
            return InitActorsFilter.Filter(GetActiveJobs());
        }
    }
}
