/*
 * Shared actor-matching rules for job filters. A single requirement is checked against one actor,
 * and a job's full set of character requirements is matched against a group of actors, each used
 * once at most.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.Models.Player.Jobs;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract
{
    public class BaseActorsFilter : BaseJobFilter
    {
        protected bool IsActorFitted(ActiveJobCharacterRequirementsModel requirements, ActorModel actor)
        {
            // A requirement missing its Type or Value matches any actor, and a Type other than ID,
            // Rarity or Tag matches none.
            if (string.IsNullOrEmpty(requirements.Type) || string.IsNullOrEmpty(requirements.Value)) return true;
            if (requirements.Type == "ID" &&
                requirements.Value == actor.ID) return true;

            if (requirements.Type == "Rarity" &&
                requirements.Value == actor.Rarity.ToString()) return true;

            if (requirements.Type == "Tag" &&
                actor.Tags.Contains(requirements.Value)) return true;

            return false;
        }

        /// <summary>
        /// Greedy matching in GetOrderedCharacters order: each requirement takes the first unused
        /// actor that fits, and that actor is removed from a copy of the list. For example,
        /// requirements Tag and Rarity with a single actor fitting both give 1 against 2, so the
        /// job is refused. No requirements gives 0 equals 0, and the job fits.
        /// </summary>
        protected bool IsJobFitted(ActiveJobModel activeJob, List<ActorModel> actors)
        {
            var actorsCount = 0;
            var orderedRequirements = activeJob.Requirements.GetOrderedCharacters();
            var actorsList = actors.ToList();
            foreach (var requirement in orderedRequirements)
            {
                var fittedActor = GetFittedActor(requirement, actorsList);
                if (fittedActor != null)
                {
                    actorsCount++;
                    actorsList.Remove(fittedActor);
                }
            }
            return actorsCount == activeJob.Requirements.Characters.Count;
        }

        private ActorModel GetFittedActor(ActiveJobCharacterRequirementsModel requirement, List<ActorModel> actors)
        {
            foreach (var actor in actors)
            {
                if (IsActorFitted(requirement, actor))
                    return actor;
            }

            return null;
        }
    }
}
