/*
 * Holds job slot, hot job, skip price and first-job settings. After ConvertToDictionary it serves
 * slot lookups by index and first-job checks by template ID. ConvertToDictionary reads both
 * JobSlots and FirstJobs, so FirstJobs, which the constructor leaves unset, must be filled before
 * it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Models.Settings.Jobs.Slot;

namespace Scripts.Models.Settings.Jobs
{
    [Serializable]
    public class JobsModel
    {
        public JobsModel()
        {
            HotJob = new HotJobModel();
            JobSlots = new JobSlotModel[0];
            JobSlotsCollection = new Dictionary<int, JobSlotModel>();
            FirstJobsCollection = new List<FirstJobModel>();
            SkipPrice = new SkipPriceModel();
            FirstJobTemplates = new List<string>();
        }

        public HotJobModel HotJob;

        public JobSlotModel[] JobSlots;

        public FirstJobModel[] FirstJobs;

        public Dictionary<int, JobSlotModel> JobSlotsCollection { get; private set; }

        public List<FirstJobModel> FirstJobsCollection { get; private set; }

        public List<string> FirstJobTemplates { get; private set;  }

        public SkipPriceModel SkipPrice;

        public JobSlotModel GetSlotByIndex(int slotIndex)
        {
            if (JobSlotsCollection.ContainsKey(slotIndex))
            {
                return JobSlotsCollection[slotIndex];
            }
            
            return null;
        }

        public void ConvertToDictionary()
        {
            JobSlotsCollection = new Dictionary<int, JobSlotModel>();
            foreach (var jobSlot in JobSlots)
            {
                // Keyed by each slot's own Index rather than by array position; a repeated Index
                // keeps the last slot.
                JobSlotsCollection[jobSlot.Index] = jobSlot;
            }

            // OrderBy is stable, so first jobs with equal Index keep their array order.
            FirstJobsCollection = FirstJobs.OrderBy(e => e.Index).ToList();

            // Cleared before the refill so repeated conversions don't accumulate IDs. The refill
            // follows array order, not the sorted order above.
            FirstJobTemplates.Clear();

            for (var i = 0; i < FirstJobs.Length; i++)
            {
                FirstJobTemplates.Add(FirstJobs[i].ID);
            }
        }

        public bool IsFirstJob(string templateId)
        {
            return FirstJobTemplates.Contains(templateId);
        }
    }
}
