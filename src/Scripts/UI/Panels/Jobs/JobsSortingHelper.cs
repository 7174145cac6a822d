/*
 * Sorts the player's hot jobs and the configured job slots into completed, active and expired
 * lists for the jobs view. Each pass is diffed against the previous one to report which job ids
 * and empty slot indexes disappeared. Initialize rebuilds every list from the current server time
 * and player data, and Reset forgets the previous pass and the animated entries. While a row
 * animates out, its job is registered as animated, so the slot keeps being classified by that job
 * instead of by the current data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Services.ServerTime;

namespace Scripts.UI.Panels.Jobs
{
    using PlayerData = global::PlayerData;
    public class JobsSortingHelper 
    {
        public List<string> RemovedJobs { get; private set; }
        public List<ActiveJobModel> CompletedHotJobs { get; private set; }
        public List<ActiveJobModel> ActiveHotJobs { get; private set; }
        public List<ActiveJobModel> ExpiredHotJobs { get; private set; }

        public List<int> RemovedSlots { get; private set; }
        public List<JobSlotModel> CompletedJobSlots { get; private set; }
        public List<JobSlotModel> ActiveJobSlots { get; private set; }
        public List<JobSlotModel> ExpiredJobSlots { get; private set; }

        /// <summary>
        /// Job ids and empty slot indexes seen in the last Initialize. The next pass compares its
        /// own addedJobs and addedSlots against these.
        /// </summary>
        private readonly List<string> previousJobs = new List<string>();
        private readonly List<int> previousSlots = new List<int>();
        private readonly List<string> addedJobs = new List<string>();
        private readonly List<int> addedSlots = new List<int>();

        private readonly List<ActiveJobModel> animatedJobs = new List<ActiveJobModel>();
        private readonly List<int> animatedSlots = new List<int>();

        public JobsSortingHelper()
        {
            RemovedJobs = new List<string>();
            CompletedHotJobs = new List<ActiveJobModel>();
            ActiveHotJobs = new List<ActiveJobModel>();
            ExpiredHotJobs = new List<ActiveJobModel>();

            RemovedSlots = new List<int>();
            CompletedJobSlots = new List<JobSlotModel>();
            ActiveJobSlots = new List<JobSlotModel>();
            ExpiredJobSlots = new List<JobSlotModel>();
        }

        public void Initialize()
        {
            addedJobs.Clear();
            addedSlots.Clear();

            InitializeHotJobs();
            InitializeSlots();
            InitializeRemovedSlotsAndJobs();
        }

        /// <summary>
        /// Precedence is completed, then expired, then active. A job matching none of these goes
        /// into no list, but its id still counts as seen, so it is not reported as removed.
        /// </summary>
        private void InitializeHotJobs()
        {
            CompletedHotJobs.Clear();
            ActiveHotJobs.Clear();
            ExpiredHotJobs.Clear();

            var currentTime = ServerTimeService.Instance.UtcCurrentTime;
            var jobsKeeperModel = Singleton<PlayerData>.Instance.DataModel.Jobs;
            var acriveHotJobs = jobsKeeperModel.GetActiveHotJobs(currentTime);

            foreach (var hotJob in acriveHotJobs) {
                if (hotJob.IsCompleted) {
                    CompletedHotJobs.Add(hotJob);
                } else if (hotJob.IsExpired(currentTime)) {
                    ExpiredHotJobs.Add(hotJob);
                } else if (hotJob.IsActive(currentTime)) {
                    ActiveHotJobs.Add(hotJob);
                }

                addedJobs.Add(hotJob.Id);
            }
        }

        private void InitializeSlots()
        {
            CompletedJobSlots.Clear();
            ActiveJobSlots.Clear();
            ExpiredJobSlots.Clear();
            
            var currentTime = ServerTimeService.Instance.UtcCurrentTime;
            var jobsKeeperModel = Singleton<PlayerData>.Instance.DataModel.Jobs;
            // Slots are processed in ascending Index order, which sets the order in which the view
            // creates them within each category.
            var jobSlots = Singleton<SettingsProvider>.Instance.Jobs.JobSlots.OrderBy(e => e.Index).ToList();

            foreach (var jobSlot in jobSlots) {
                // A job still animating out of this slot wins over whatever the player data now
                // holds, so the slot stays in its old category until the animation ends.
                var activeJob = GetAnimatedJob(jobSlot);
                if (activeJob == null) {
                    activeJob = jobsKeeperModel.GetActiveJobInSlot(jobSlot.Index);
                }
                
                if (activeJob != null) {
                    if (activeJob.IsCompleted) {
                        CompletedJobSlots.Add(jobSlot);
                    } else if (activeJob.IsExpired(currentTime)) {
                        ExpiredJobSlots.Add(jobSlot);
                    } else if (activeJob.IsActive(currentTime)) {
                        ActiveJobSlots.Add(jobSlot);
                    }

                    addedJobs.Add(activeJob.Id);

                    continue;
                }

                // An empty slot is shown as active and tracked by its index, while a slot holding
                // a job is tracked only through the job's id. Example: slot 2 is empty, so
                // addedSlots gets {2}; once a job arrives there, the next pass leaves 2 out and
                // reports RemovedSlots {2}.
                ActiveJobSlots.Add(jobSlot);
                addedSlots.Add(jobSlot.Index);
            }
        }

        /// <summary>
        /// Removed entries are the previous pass minus this pass: previous jobs {a, b} and current
        /// {b, c} add a. RemovedSlots is cleared first, but RemovedJobs keeps earlier entries until
        /// Reset. Afterwards this pass becomes the previous one.
        /// </summary>
        private void InitializeRemovedSlotsAndJobs()
        {
            RemovedSlots.Clear();

            for (int i = 0; i < previousJobs.Count; i++) {
                if (!addedJobs.Contains(previousJobs[i])) {
                    RemovedJobs.Add(previousJobs[i]); 
                }
            }

            for (int i = 0; i < previousSlots.Count; i++) {
                if (!addedSlots.Contains(previousSlots[i])) {
                    RemovedSlots.Add(previousSlots[i]);
                }
            }

            previousJobs.Clear();
            previousJobs.AddRange(addedJobs);

            previousSlots.Clear();
            previousSlots.AddRange(addedSlots);
        }

        public void Reset()
        {
            previousJobs.Clear();
            previousSlots.Clear();

            RemovedJobs.Clear();
            RemovedSlots.Clear();

            animatedJobs.Clear();
            animatedSlots.Clear();
        }

        /// <summary>
        /// Duplicates are ignored, so each job appears in the list at most once as judged by
        /// Contains.
        /// </summary>
        public void AddAnimatedJob(ActiveJobModel activeJob)
        {
            if (!animatedJobs.Contains(activeJob)) {
                animatedJobs.Add(activeJob);
            }
        }

        public void RemoveAnimatedJob(ActiveJobModel activeJob)
        {
            if (animatedJobs.Contains(activeJob)) {
                animatedJobs.Remove(activeJob);
            }
        }

        public void AddAnimatedSlot(JobSlotModel jobSlot)
        {
            if (!animatedSlots.Contains(jobSlot.Index)) {
                animatedSlots.Add(jobSlot.Index);
            }
        }

        public void RemoveAnimatedSlot(JobSlotModel jobSlot)
        {
            if (animatedSlots.Contains(jobSlot.Index)) {
                animatedSlots.Remove(jobSlot.Index);
            }
        }

        /// <summary>
        /// Returns the first animated job whose SlotIndex matches the slot's Index, or null when
        /// none does.
        /// </summary>
        private ActiveJobModel GetAnimatedJob(JobSlotModel jobSlot)
        {
            for (int i = 0; i < animatedJobs.Count; i++) {
                if (animatedJobs[i].SlotIndex == jobSlot.Index) {
                    return animatedJobs[i];
                }
            }

            return null;
        }
    }
}
