/*
 * Pairs a job template ID with an Index that JobsModel uses to order first jobs.
 */
using System;

namespace Scripts.Models.Settings.Jobs.Slot
{
    [Serializable]
    public class FirstJobModel
    {
        public string ID;
        public int Index;
    }
}
