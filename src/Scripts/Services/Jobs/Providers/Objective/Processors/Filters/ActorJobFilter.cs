/*
 * Keeps the jobs whose character requirements accept one given actor, after any linked filter has
 * run.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters
{
    public class ActorJobFilter : BaseActorsFilter
    {
        public List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs, ActorModel actor)
        {
            var filteredJobs = new List<ActiveJobModel>();
            activeJobs = base.Filter(activeJobs);

            foreach (var activeJob in activeJobs)
            {
                if (IsActorFitted(activeJob.Requirements.Characters, actor))
                {
                    filteredJobs.Add(activeJob);
                }
            }

            return filteredJobs;
        }

        /// <summary>
        /// Unlike the base group match, one matching requirement is enough here, and a null or
        /// empty requirement list accepts every actor. For example, requirements Rarity and Tag
        /// accept an actor whose rarity matches even if it lacks the tag.
        /// </summary>
        private bool IsActorFitted(List<ActiveJobCharacterRequirementsModel> requirements, ActorModel actor)
        {
            if (requirements == null || requirements.Count == 0) return true;
            foreach (var requirement in requirements)
            {
                if (IsActorFitted(requirement, actor))
                    return true;
            }

            return false;
        }
    }
}
