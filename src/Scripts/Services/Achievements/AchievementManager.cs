/*
 * Tracks achievement progress in static state shared by all callers. Init replaces the list of
 * player models and registers one event processor for each incomplete model whose type
 * CreateProcessor handles. Whenever a processor counts an event, its count is copied into the
 * model. On completion the model is flagged and 100 percent progress is reported to Unity's Social
 * API. Init must run before events can count, and SendComplitedAchievementsToSocialNetwork reports
 * again every model already flagged.
 */
using System;
using System.Collections.Generic;
using Scripts.Services.Achievements.Processors;
using UnityEngine;

namespace Scripts.Services.Achievements
{
    /// <summary>
    /// Counts the achievements' progress into the player's models and reports completed ones to
    /// the social platform.
    /// </summary>
    public static class AchievementManager
    {
        private const int VIDEOS_FOR_FIRST = 1;
        private const double COMPLETED_PROGRESS = 100;

        private static List<AchievementModel> achievements = new List<AchievementModel>();

        private static List<BaseAchievementEventProcessor> processors = new List<BaseAchievementEventProcessor>();

        public static string GetAchievemnentIDByType(AchievementType _type)
        {
            // The id sent to the social platform is the enum member's name, so First is reported
            // as "First".
            return _type.ToString();
        }

        /// <summary>
        /// One model without progress for each achievement.
        /// </summary>
        public static List<AchievementModel> GetEmptyModels()
        {
            List<AchievementModel> models = new List<AchievementModel>();
            // Enum.GetValues yields each AchievementType member; with only First defined, this
            // gives one model with no progress.
            foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
            {
                models.Add(new AchievementModel { Type = type });
            }
            return models;
        }

        /// <summary>
        /// Replaces the processors of an earlier Init with ones that count into _models.
        /// </summary>
        public static void Init(List<AchievementModel> _models)
        {
            // Old processors are unregistered first, so a second Init does not also count events
            // into the previous models.
            foreach (BaseAchievementEventProcessor processor in processors)
            {
                EventsSystem.RemoveProccessor(processor);
            }
            processors.Clear();
            achievements = _models;

            foreach (AchievementModel model in _models)
            {
                // Completed models and types that CreateProcessor does not handle get no processor
                // and never progress.
                BaseAchievementEventProcessor processor = model.Complited ? null : CreateProcessor(model);
                if (processor == null)
                {
                    continue;
                }

                processor.ProgressChanged += () => OnProgressChanged(model, processor);
                processors.Add(processor);
                EventsSystem.AddProccessor(processor);
            }
        }

        public static void SendComplitedAchievementsToSocialNetwork()
        {
            foreach (AchievementModel model in achievements)
            {
                if (model.Complited)
                {
                    ReportCompleted(model.Type);
                }
            }
        }

        private static BaseAchievementEventProcessor CreateProcessor(AchievementModel _model)
        {
            switch (_model.Type)
            {
                case AchievementType.First:
                    // Resumes from the saved Collected count. With VIDEOS_FOR_FIRST at 1, the
                    // first counted event completes the achievement.
                    return new VideoTheaterAchievementProcessor(VIDEOS_FOR_FIRST, _model.Collected, _model.Type);
                default:
                    return null;
            }
        }

        private static void OnProgressChanged(AchievementModel _model, BaseAchievementEventProcessor _processor)
        {
            _model.Collected = _processor.Collected;
            if (_processor.IsComplited)
            {
                _model.Complited = true;
                ReportCompleted(_model.Type);
            }
        }

        private static void ReportCompleted(AchievementType _type)
        {
            // Progress 100 marks the achievement as fully done; the callback only logs whether the
            // platform accepted the report.
            Social.ReportProgress(GetAchievemnentIDByType(_type), COMPLETED_PROGRESS, _success =>
            {
                Logger.Log(LogMode.Normal, LoggerLogType.Achievement, "achievement reported ", _type, _success);
            });
        }
    }
}
