/*
 * Filters jobs for eSport events, by eSport ID in one overload and by the team's characters in the
 * other. Each overload runs the linked filter first.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters
{
    public class EsportActorsFilter : BaseActorsFilter
    {
        public List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs, string id)
        {
            var filteredJobs = new List<ActiveJobModel>();
            activeJobs = base.Filter(activeJobs);
            foreach (var activeJob in activeJobs)
            {
                // A job with no eSport requirement accepts every eSport ID; otherwise the IDs must
                // be equal.
                if (string.IsNullOrEmpty(activeJob.Requirements.eSport) || activeJob.Requirements.eSport == id)
                {
                    filteredJobs.Add(activeJob);
                }
            }

            return filteredJobs;
        }


        public List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs, List<CharacterModel> characters)
        {
            var filteredJobs = new List<ActiveJobModel>();
            activeJobs = base.Filter(activeJobs);
            // The team's characters are turned into their SettingsActorModel so the shared
            // IsJobFitted match can run on them, each character used for one requirement at most.
            var actors = new List<ActorModel>();
            foreach (var characterModel in characters)
            {
                actors.Add(characterModel.SettingsActorModel);
            }
            foreach (var activeJob in activeJobs)
            {
                if (IsJobFitted(activeJob, actors))
                {
                    filteredJobs.Add(activeJob);
                }
            }

            return filteredJobs;
        }
    }
}
