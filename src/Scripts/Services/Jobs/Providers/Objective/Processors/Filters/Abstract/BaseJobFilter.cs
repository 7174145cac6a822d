/*
 * Chains job filters: Filter passes the list to the linked filter, or returns it unchanged if none
 * is linked. The subclasses shown call it before their own checks.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract
{
    public abstract class BaseJobFilter
    {
        protected BaseJobFilter LinkedJobFilter;

        public void Initialize(BaseJobFilter jobFilter)
        {
            this.LinkedJobFilter = jobFilter;
        }

        public virtual List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs)
        {
            return LinkedJobFilter != null ? LinkedJobFilter.Filter(activeJobs) : activeJobs;
        }
    }
}
