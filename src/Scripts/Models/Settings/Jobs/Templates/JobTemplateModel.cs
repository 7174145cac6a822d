/*
 * Serializable job template: ID, name and description, objective type and range, allowed
 * difficulties, rewards, timer interval, hot, daily and weekly permissions with coefficients, and
 * requirement settings.
 */
using System;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Loot;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class JobTemplateModel
    {
        public string ID = string.Empty;
        
        public string Name = string.Empty;
        public string Description = string.Empty;
        
        public string ObjectiveType = string.Empty;
        public IntervalModel ObjectiveValue;
        public int ObjectiveScale;
        
        public JobDifficultiesModel Difficulties;
        
        public string Rewards;
        public JobsDropTableModel[] GuaranteedReward = new JobsDropTableModel[0];

        public IntervalModel Timer;
        
        public bool IsHotAllowed;
        public bool IsDailyAllowed;
        public bool IsWeeklyAllowed;

        public float DailyCoefficient = 1;
        public float WeeklyCoeffiecient = 1;
        
        public JobTemplateRequirementsModel Requirements;

        /// <summary>
        /// Delegates to Requirements, whose lotteries must already be loaded by
        /// JobsTemplatesCollectionModel.ConvertToDictionary. Each call draws a new random set.
        /// </summary>
        public ActiveJobRequirementsModel GetRequirements()
        {
            return Requirements.GetActiveJobRequirements();
        }
    }
}
