/*
 * Base for eSport job processors, giving them an EsportActorsFilter that applies battle
 * requirements before its own checks.
 */
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Abstract
{
    public class BaseEsportObjectiveProcessor<T> : BaseObjectiveJobProcessor<T>
        where T : BaseObjectiveJobEvent
    {
        protected EsportActorsFilter EsportActorsFilter;

        public BaseEsportObjectiveProcessor(ObjectiveType type) : base(type)
        {
            // Without this Initialize call the battle requirements would be skipped, since
            // BaseJobFilter.Filter passes the list through when nothing is linked.
            BattleJobFilter battleJobFilter = new BattleJobFilter();
            EsportActorsFilter = new EsportActorsFilter();
            EsportActorsFilter.Initialize(battleJobFilter);
        }
    }
}
