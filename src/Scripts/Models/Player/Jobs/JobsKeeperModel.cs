/*
 * Tracks the player's jobs: the slots that can host jobs, the jobs in progress, and how many times
 * each job template has been completed. A non-hot job occupies a slot by SlotIndex, at most one
 * per slot. Hot jobs ignore slots and are split by StartTime into active and waiting. RemoveJob
 * bumps the template's completion count, whereas SkipJob drops the job without counting it.
 * Successful additions, removals and resets raise the matching update event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Extensions;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Core.Types;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class JobsKeeperModel
    {
        /// <summary>
        /// Raised after ActiveJobs changes through AddActiveJob, RemoveJob, SkipJob or Reset.
        /// </summary>
        public event Action UpdateActiveJobSlotsEvent;
        /// <summary>
        /// Raised after AddSlot appends a new slot or Reset clears the slots.
        /// </summary>
        public event Action UpdateAvailableJobSlotsEvent;

        public JobsKeeperModel()
        {
            ActiveJobs = new List<ActiveJobModel>();
            CompletedJobs = new List<CompletedJobModel>();
            AvailableJobSlots = new List<AvailableJobSlotModel>();
        }

        public long LastHotJobStartTime;
        public List<ActiveJobModel> ActiveJobs;
        public List<CompletedJobModel> CompletedJobs;
        public List<AvailableJobSlotModel> AvailableJobSlots;
        public bool IsFirstJobsCompleted = false;


        /// <summary>
        /// A slot is free only if it exists, is past its cooldown, needs no ad watched and holds no
        /// non-hot job; hot jobs never block a slot.
        /// </summary>
        public bool IsSlotAvailable(int slotIndex, long currentTime)
        {
            var slot = GetSlotByIndex(slotIndex);
            if (slot == null)
            {
                return false;
            }

            if (slot.WaitingCoolDown(currentTime) || slot.NeedWatchAd())
            {
                return false;
            }

            var activeJob = GetActiveJobInSlot(slotIndex);
            return activeJob == null;
        }

        public ActiveJobModel GetActiveJobInSlot(int slotIndex)
        {
            foreach (var job in ActiveJobs)
            {
                // Hot jobs are skipped, so a hot job that shares this SlotIndex is not reported.
                if (job.SlotIndex == slotIndex && job.Type != JobType.Hot)
                {
                    return job;
                }
            }

            return null;
        }

        public AvailableJobSlotModel GetSlotByIndex(int slotIndex)
        {
            foreach (var availableJobSlot in AvailableJobSlots)
            {
                if (availableJobSlot.Index == slotIndex)
                {
                    return availableJobSlot;
                }
            }

            return null;
        }

        /// <summary>
        /// A slot whose Index is already present is ignored, and no event fires.
        /// </summary>
        public void AddSlot(AvailableJobSlotModel jobSlot)
        {
            var slot = GetSlotByIndex(jobSlot.Index);
            if (slot == null)
            {
                AvailableJobSlots.Add(jobSlot);
                UpdateAvailableJobSlotsEvent.SafeInvoke();
            }
        }

        public void AddActiveJob(ActiveJobModel activeJob)
        {
            // Only non-hot jobs are checked for a slot clash; hot jobs are added whatever their
            // SlotIndex.
            if (activeJob.Type != JobType.Hot)
            {
                var activeJobInSlot = GetActiveJobInSlot(activeJob.SlotIndex);
                if (activeJobInSlot != null)
                {
                    UnityEngine.Debug.LogError($"Slot whith index: {activeJobInSlot.SlotIndex} already buzy");
                    return;
                }
            }

            // A rejected job is logged and not added, and no event fires.
            if (activeJob.Objective == ObjectiveType.None)
            {
                UnityEngine.Debug.LogError($"Active job has undeffined objective. Id: {activeJob.TemplateId}");
                return;
            }

            ActiveJobs.Add(activeJob);

            UpdateActiveJobSlotsEvent.SafeInvoke();
        }

        public void RemoveJob(ActiveJobModel activeJob)
        {
            // Re-resolved by Id, so a copy with the same Id removes the stored instance. The job
            // must be present, or the TemplateId read below fails on null.
            activeJob = GetActiveJobById(activeJob.Id);
            // Completion is counted before removal; e.g., the third removal of a template leaves
            // its Count at 3.
            var completedJobModel = GetOrCreateCompletedJobModel(activeJob.TemplateId);
            completedJobModel.Count++;
            ActiveJobs.Remove(activeJob);
            UpdateActiveJobSlotsEvent.SafeInvoke();
        }

        public void SkipJob(ActiveJobModel activeJob)
        {
            // Uses the same Id lookup as RemoveJob but counts no completion; an unknown Id removes
            // nothing and still raises the event.
            activeJob = GetActiveJobById(activeJob.Id);
            ActiveJobs.Remove(activeJob);
            UpdateActiveJobSlotsEvent.SafeInvoke();
        }

        /// <summary>
        /// Linear search by template. On a miss, a zero-count entry is appended, so calling this
        /// alone grows CompletedJobs.
        /// </summary>
        public CompletedJobModel GetOrCreateCompletedJobModel(string jobTemplateId)
        {
            foreach (var completedJobModel in CompletedJobs)
            {
                if (completedJobModel.TemplateId == jobTemplateId)
                {
                    return completedJobModel;
                }
            }

            var newCompleteJobModel = new CompletedJobModel
            {
                TemplateId = jobTemplateId,
                Count = 0
            };
            
            CompletedJobs.Add(newCompleteJobModel);
            return newCompleteJobModel;
        }

        /// <summary>
        /// Read-only counterpart to the lookup above: a missing template returns 0 and adds no
        /// entry.
        /// </summary>
        public int GetCompleteCount(string jobTemplateId)
        {
            foreach (var completedJob in CompletedJobs)
            {
                if(completedJob.TemplateId == jobTemplateId)
                {
                    return completedJob.Count;
                }
            }

            return 0;
        }

        public List<ActiveJobModel> GetHotJobs()
        {
            var hotJobs = new List<ActiveJobModel>();
            foreach (var activeJob in ActiveJobs)
            {
                if (activeJob.Type == JobType.Hot)
                {
                    hotJobs.Add(activeJob);
                }
            }

            // OrderBy is stable, so hot jobs with equal StartTime keep their list order.
            hotJobs = hotJobs.OrderBy(item => item.StartTime).ToList();
            return hotJobs;
        }

        /// <summary>
        /// A hot job counts as active once StartTime &lt;= currentTime; e.g., StartTimes 100 and
        /// 200 at time 150 give [100] here and [200] from GetWaitingHotJobs.
        /// </summary>
        public List<ActiveJobModel> GetActiveHotJobs(long currentTime)
        {
            var hotJobs = new List<ActiveJobModel>();
            foreach (var activeJob in ActiveJobs)
            {
                if (activeJob.Type == JobType.Hot && activeJob.StartTime <= currentTime)
                {
                    hotJobs.Add(activeJob);
                }
            }

            hotJobs = hotJobs.OrderBy(item => item.StartTime).ToList();
            return hotJobs;
        }

        public List<ActiveJobModel> GetActiveJobsByObjective(ObjectiveType objective)
        {
            var activeJobs = new List<ActiveJobModel>();
            foreach (var activeJob in ActiveJobs)
            {
                if (activeJob.Objective == objective)
                {
                    activeJobs.Add(activeJob);
                }
            }

            activeJobs = activeJobs.OrderBy(item => item.StartTime).ToList();
            return activeJobs;
        }

        /// <summary>
        /// Clears only the three lists; LastHotJobStartTime and IsFirstJobsCompleted keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            ActiveJobs.Clear();
            CompletedJobs.Clear();
            AvailableJobSlots.Clear();
            UpdateActiveJobSlotsEvent.SafeInvoke();
            UpdateAvailableJobSlotsEvent.SafeInvoke();
        }

        public ActiveJobModel GetActiveJobById(string jobId)
        {
            foreach (var activeJob in ActiveJobs)
            {
                if(activeJob.Id == jobId)
                {
                    return activeJob;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the other hot-job queries, this result is not sorted by StartTime.
        /// </summary>
        public List<ActiveJobModel> GetWaitingHotJobs(long currentTime)
        {
            var waitingJobs = new List<ActiveJobModel>();
            foreach (var activeJob in ActiveJobs)
            {
                if (activeJob.Type == JobType.Hot && activeJob.StartTime > currentTime)
                {
                    waitingJobs.Add(activeJob);
                }
            }

            return waitingJobs;
        }

        public bool IsJobCompleted(string jobTemplateId)
        {
            return GetCompleteCount(jobTemplateId) > 0;
        }

        public bool IsJobActive(string jobTemplateId)
        {
            foreach (var activeJob in ActiveJobs)
            {
                if(activeJob.TemplateId == jobTemplateId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Completed jobs are left out even when past expiry, so only unfinished expired jobs are
        /// returned.
        /// </summary>
        public List<ActiveJobModel> GetExpiredJobs(long currentTime)
        {
            var expiredJobs = new List<ActiveJobModel>();
            foreach (var activeJob in ActiveJobs)
            {
                if(activeJob.IsCompleted == false && activeJob.IsExpired(currentTime))
                {
                    expiredJobs.Add(activeJob);
                }
            }

            return expiredJobs;
        }

        /// <summary>
        /// Checks ActiveJobs, so it reports jobs marked completed that have not yet been removed.
        /// </summary>
        public bool HasCompletedJobs()
        {
            for(var i = 0; i < ActiveJobs.Count; i++)
            {
                if(ActiveJobs[i].IsCompleted)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Distinct objectives of non-hot jobs, in order of first appearance; e.g., jobs with
        /// objectives A, B, A yield [A, B].
        /// </summary>
        public List<ObjectiveType> GetActiveJobsObjectiveTypes()
        {
            var objectiveTypes = new List<ObjectiveType>();
            for(var i = 0; i < ActiveJobs.Count; i++)
            {
                if(ActiveJobs[i].Type != JobType.Hot)
                {
                    if(!objectiveTypes.Contains(ActiveJobs[i].Objective))
                    {
                        objectiveTypes.Add(ActiveJobs[i].Objective);
                    }
                }
            }

            return objectiveTypes;
        }

    }
}
