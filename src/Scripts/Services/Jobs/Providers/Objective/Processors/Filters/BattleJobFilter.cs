/*
 * Keeps jobs whose battle requirements fit the current game mode, read from MainController's
 * gameModeSettings at each call.
 */
using System.Collections.Generic;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;
using Scripts.Models.Player.Jobs;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters
{
    public class BattleJobFilter : BaseJobFilter
    {
        public override List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs)
        {
            var filteredJobs = new List<ActiveJobModel>();
            activeJobs = base.Filter(activeJobs);
            IGameModeSetting gameModeSettings = MainController.Instance.gameModeSettings;
            string level = string.Empty;
            string diffculty = string.Empty;
            string rolls = string.Empty;
            // Level name, difficulty name and roll name each fall back to an empty string when
            // their source is missing. All three stay empty when there are no game mode settings,
            // so a missing source is passed on as an empty string rather than dereferenced.
            if (gameModeSettings != null)
            {
                level = gameModeSettings.CurrentLevelSetup != null
                    ? gameModeSettings.CurrentLevelSetup.Name
                    : string.Empty;
                diffculty = gameModeSettings.Difficulty != null ? gameModeSettings.Difficulty.Name : string.Empty;
                if (gameModeSettings.RollModel != null)
                {
                    rolls = gameModeSettings.RollModel.GameRoll != null
                        ? gameModeSettings.RollModel.GameRoll.Name
                        : string.Empty;
                }
            }
            
            foreach (var activeJob in activeJobs)
            {
                // Whether a job fits is decided entirely by its Requirements.Battle.IsFitted with
                // these three names.
                if (activeJob.Requirements.Battle.IsFitted(level, diffculty, rolls))
                {
                    filteredJobs.Add(activeJob);
                }
            }

            return filteredJobs;
        }
    }
}
