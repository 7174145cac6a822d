/*
 * Registers the objective job processors with EventsSystem and keeps a list of job IDs marked as
 * in progress, stored as JSON in PlayerPrefs under one key. Processors are only added in
 * Initialize, so it must run before any of them can receive events. SetInProgressJobs with true
 * adds IDs to the stored list, and with false it drops the key. ResetInProgressJob resets the
 * progress of every job still listed and then drops the key, so a list that was set but never
 * cleared is undone on the next reset.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Services.Jobs.Models;
using Scripts.Services.Jobs.Providers.Objective.Processors;
using UnityEngine;

namespace Scripts.Services.Jobs.Providers.Objective
{
    public class ObjectiveProvider
    {
        /// <summary>
        /// PlayerPrefs key holding the serialized InProgressJobsModel; all three methods share it.
        /// </summary>
        private const string IN_PROGRESS_JOBS = "@@inProgressJobs";

        public void Initialize()
        {
            EventsSystem.AddProccessor(new CollectCharactersJobProcessor());
            EventsSystem.AddProccessor(new DefeatBossJobProcessor());
            EventsSystem.AddProccessor(new DefeatEnemiesOngoingJobProcessor());
            EventsSystem.AddProccessor(new DefeatEnemiesSingleGameJobProcessor());
            EventsSystem.AddProccessor(new EarnCashOngoingJobProcessor());
            EventsSystem.AddProccessor(new EarnCashSingleGameJobProcessor());
            EventsSystem.AddProccessor(new EsportsParticipationJobProcessor());
            EventsSystem.AddProccessor(new EsportsVictoriesJobProcessor());
            EventsSystem.AddProccessor(new OpenParcelsJobProcessor());
            EventsSystem.AddProccessor(new UpgradeCharactersJobProcessor());
            EventsSystem.AddProccessor(new WinStreakJobProcessor());

            EventsSystem.AddProccessor(new AchieveVictoriesJobProcessor());
            EventsSystem.AddProccessor(new EarnCashInGameOngoingJobProcessor());
        }

        /// <summary>
        /// The true branch appends to the list already stored instead of replacing it, so IDs from
        /// an earlier call stay until the key is deleted.
        /// </summary>
        public void SetInProgressJobs(List<ActiveJobModel> activeJobs, bool inProgress)
        {
            if (inProgress)
            {
                InProgressJobsModel jobsModel = GetInProgressJobs();
                foreach (ActiveJobModel activeJob in activeJobs)
                {
                    jobsModel.Jobs.Add(activeJob.Id);
                }

                string json = JsonUtility.ToJson(jobsModel);
                PlayerPrefs.SetString(IN_PROGRESS_JOBS, json);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.DeleteKey(IN_PROGRESS_JOBS);
            }
        }

        public void ResetInProgressJob()
        {
            InProgressJobsModel jobsModel = GetInProgressJobs();
            // An ID whose job is no longer among the player's active jobs returns null and is
            // skipped, but the key is still deleted afterwards.
            foreach (string job in jobsModel.Jobs)
            {
                ActiveJobModel activeJob = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetActiveJobById(job);

                if (activeJob != null)
                {
                    activeJob.ResetProgress();
                }
            }

            PlayerPrefs.DeleteKey(IN_PROGRESS_JOBS);
        }

        /// <summary>
        /// A missing key or an empty string gives an empty model, and JSON that fails to parse is
        /// caught and also gives an empty model, so a corrupt value does not throw to the caller.
        /// </summary>
        private InProgressJobsModel GetInProgressJobs()
        {
            try
            {
                string json = PlayerPrefs.GetString(IN_PROGRESS_JOBS, string.Empty);
                return string.IsNullOrEmpty(json) ? new InProgressJobsModel() : JsonUtility.FromJson<InProgressJobsModel>(json);
            }
            catch (Exception)
            {
                return new InProgressJobsModel();
            }
        }
    }
}
