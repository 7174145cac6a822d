/*
 * Keeps the active jobs that pass BaseJobFilter's Filter and whose parcel requirement IsFitted
 * accepts the given type and origin, in their original order. Callers may pass empty strings when
 * the parcel has no config.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters
{
	public class ParcelsJobFilter : BaseJobFilter
	{
		public ParcelsJobFilter()
		{
		}


		public List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs, string parcelType, string parcelOrigin)
		{
			List<ActiveJobModel> result = new List<ActiveJobModel>();

			activeJobs = base.Filter(activeJobs);

			for (var i = 0; i < activeJobs.Count; i++)
			{
				var job = activeJobs[i];

				if (job.Requirements.Parcel.IsFitted(parcelType, parcelOrigin))
				{
					result.Add(job);
				}
			}

			return result;
		}
	}
}
