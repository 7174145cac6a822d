/*
 * Keeps jobs whose character requirements can all be met, one actor each, by the game mode's
 * ActorModelsToInit, after the linked filter has run.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters
{
    public class InitActorsFilter : BaseActorsFilter
    {
        public override List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs)
        {
            var filteredJobs = new List<ActiveJobModel>();
            activeJobs = base.Filter(activeJobs);
            // The actor list is read from MainController at each call, so the result follows
            // whatever setup is current when the event arrives.
            var actors = MainController.Instance.gameModeSettings.ActorModelsToInit;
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
