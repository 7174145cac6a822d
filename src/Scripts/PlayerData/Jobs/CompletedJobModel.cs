/*
 * Serializable pair of a job template id and a count.
 */
using System;

namespace Scripts.PlayerData.Jobs
{
    [Serializable]
    public class CompletedJobModel
    {
        public string TemplateId;
        public int Count;
    }
}
