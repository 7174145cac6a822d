/*
 * Adds progress to CollectCharacters jobs when a character is collected. It keeps jobs that have
 * no character requirements, or at least one requirement matching the collected actor.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
    public class CollectCharactersJobProcessor : BaseObjectiveJobProcessor<CollectCharacterJobEvent>
    {
        /// <summary>
        /// Initialize is never called on this filter, so its base.Filter returns the list unchanged
        /// and no battle requirements apply to collection jobs.
        /// </summary>
        private readonly ActorJobFilter actorJobFilter = new ActorJobFilter();

        public CollectCharactersJobProcessor() : base(ObjectiveType.CollectCharacters)
        {
        }

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            CollectCharacterJobEvent collectCharacterJobEvent = (CollectCharacterJobEvent) eventToProcess;
            if (collectCharacterJobEvent == null) return;
            var activeJobs = GetActiveJobs();
            activeJobs = actorJobFilter.Filter(activeJobs, collectCharacterJobEvent.Actor);
            UpdateActiveJobs(activeJobs, collectCharacterJobEvent);
        }
    }
}
