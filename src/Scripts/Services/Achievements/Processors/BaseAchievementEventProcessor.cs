/*
 * Base for achievement counters. Subclasses choose in SuitableEvent which events count.
 * ProccessEvent then adds one per call until the target is reached, and after that calls
 * OnEventComplited.
 */
using System;

namespace Scripts.Services.Achievements.Processors
{
    /// <summary>
    /// Counts each suitable global event once toward an achievement, until valueNeededToCollect is reached.
    /// </summary>
    public abstract class BaseAchievementEventProcessor : BaseEventProcessor
    {
        protected readonly int valueNeededToCollect;

        protected int collected;

        public BaseAchievementEventProcessor(int _valueNeededToCollect, int _collected, AchievementType _type)
            : base(SystemEventType.Global, null, null)
        {
            valueNeededToCollect = _valueNeededToCollect;
            // Starts from saved progress; a saved value at or above the target makes the processor
            // complete at once, so later events are ignored.
            collected = _collected;
            Type = _type;
        }

        /// <summary>
        /// Raised after each counted event, before completion.
        /// </summary>
        public event Action ProgressChanged;

        public AchievementType Type { get; private set; }

        public int Collected
        {
            get { return collected; }
        }

        public override bool IsComplited
        {
            get { return collected >= valueNeededToCollect; }
        }

        public abstract override bool SuitableEvent(BaseEvent eventToProcess);

        public override void ProccessEvent(BaseEvent eventToProcess)
        {
            if (IsComplited)
            {
                return;
            }

            // Example with target 1 and collected 0: collected becomes 1, ProgressChanged fires so
            // listeners see the final count, and then OnEventComplited runs once.
            collected++;
            if (ProgressChanged != null)
            {
                ProgressChanged();
            }

            if (IsComplited)
            {
                OnEventComplited();
            }
        }

        protected virtual void OnEventComplited()
        {
            EventComplited();
        }
    }
}
