/*
 * Common base for all objective processors: each instance is bound to one ObjectiveType and
 * accepts events of its generic event type. It collects the player's jobs of that objective that
 * are active at the current server UTC time and not yet completed. Subclasses narrow that list
 * with filters, then either add the event's Count to each job's progress or reset it. Both paths
 * save all player data in one call.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;
using Scripts.Services.ServerTime;

namespace Scripts.Services.Jobs.Providers.Objective.Processors.Abstract
{
    public class BaseObjectiveJobProcessor<T> : BaseEventProcessor
        where T : BaseObjectiveJobEvent
    {
        protected ObjectiveType Type;

        public BaseObjectiveJobProcessor(ObjectiveType type) : base(SystemEventType.Global, null, null)
        {
            Type = type;
        }

        public override bool SuitableEvent(BaseEvent eventToProcess)
        {
            // An EmptyJobEvent is refused even when it also derives from T.
            return !(eventToProcess is EmptyJobEvent) && eventToProcess is T;
        }

        protected List<ActiveJobModel> GetActiveJobs()
        {
            var activeJobs = new List<ActiveJobModel>();
            List<ActiveJobModel> jobs = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetActiveJobsByObjective(Type);
            foreach (var activeJobModel in jobs)
            {
                // Completed jobs are dropped here, so updates and resets in subclasses skip them.
                if (activeJobModel.IsActive(SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime) &&
                    !activeJobModel.IsCompleted)
                {
                    activeJobs.Add(activeJobModel);
                }
            }

            return activeJobs;
        }

        protected virtual void UpdateActiveJobs(List<ActiveJobModel> activeJobs, BaseObjectiveJobEvent eventToProcess)
        {
            // With an empty list nothing is saved, so an event that matches no job causes no
            // write.
            if (activeJobs.Count > 0)
            {
                foreach (var job in activeJobs)
                {
                    job.AddProgress(eventToProcess.Count);
                }

                Singleton<global::PlayerData>.Instance.SaveAll();
            }
        }

        protected virtual void ResetActiveJobs(List<ActiveJobModel> activeJobs)
        {
            if (activeJobs.Count > 0)
            {
                activeJobs.ForEach(e => { e.ResetProgress(); });
                Singleton<global::PlayerData>.Instance.SaveAll();
            }
        }
    }
}
