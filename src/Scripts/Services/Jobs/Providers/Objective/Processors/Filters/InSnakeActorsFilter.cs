/*
 * Keeps the active jobs that pass BaseActorsFilter's own Filter and whose actor requirements
 * IsJobFitted accepts for the actors currently in the main snake. The snake's actors are reduced
 * to their models first, and job order is kept.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Filters
{
	public class InSnakeActorsFilter : BaseActorsFilter
	{
		public InSnakeActorsFilter()
		{
		}


		public override List<ActiveJobModel> Filter(List<ActiveJobModel> activeJobs)
		{
			List<ActiveJobModel> result = new List<ActiveJobModel>();

			activeJobs = base.Filter(activeJobs);

			var actorsInSnake = GameManager.Instance.GameMode.MainSnake.ActorsInSnake;

			var actors = new List<ActorModel>();

			foreach (var actor in actorsInSnake)
			{
				actors.Add(actor.Model);
			}

			for (var i = 0; i < activeJobs.Count; i++)
			{
				var job = activeJobs[i];

				if (IsJobFitted(job, actors))
				{
					result.Add(job);
				}
			}

			return result;
		}
	}
}
