/*
 * Serializable state of one job in a slot: progress Count toward ObjectiveValue, a StartTime to
 * EndTime window, requirements and rewards. Progress changes raise UpdateEvent, and the time
 * checks treat the Infelicity type as having no window.
 */
using Scripts.Extensions;
using Scripts.Models.Settings.RewardModel;
using Scripts.PlayerData.Jobs;
using System;
using System.Collections.Generic;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class ActiveJobModel
    {
        /// <summary>
        /// Maps difficulty indices 0 to 3 to display keys; GetDifficultyStringKey falls back to
        /// easy for any other index.
        /// </summary>
        private static readonly Dictionary<int, StringKey> DifficultyMap = new Dictionary<int, StringKey>()
        {
             { 0, StringKey.DIFFICULTY_EASY },
             { 1, StringKey.DIFFICULTY_NORMAL },
             { 2, StringKey.DIFFICULTY_HARD },
             { 3, StringKey.DIFFICULTY_NIGHTMARE }
        };

        public event Action UpdateEvent;

        public string Id;
        public string Name;
        public string Description;
        public string TemplateId;
        public int SlotIndex;
        public int Difficulty;
        public int Count;
        public JobType Type;
        public ObjectiveType Objective;
        public int ObjectiveValue;
        public long StartTime;
        public long EndTime;

        public ActiveJobRequirementsModel Requirements = new ActiveJobRequirementsModel();
        public List<RewardModel> Rewards = new List<RewardModel>();

        public bool IsCompleted
        {
            get { return Count >= ObjectiveValue; }
        }

        public ClaimAnimationState AnimationState { get; private set; }

        /// <summary>
        /// Each new instance gets a fresh GUID as its Id.
        /// </summary>
        public ActiveJobModel()
        {
            Id = Guid.NewGuid().ToString();
        }

        public void ResetProgress()
        {
            Count = 0;

            UpdateEvent.SafeInvoke();
        }

        /// <summary>
        /// Caps Count at ObjectiveValue: Count 8 with objective 10 and value 5 gives 10. A negative
        /// value can lower Count.
        /// </summary>
        public void AddProgress(int value)
        {
            Count = Math.Min(ObjectiveValue, Count + value);

            UpdateEvent.SafeInvoke();
        }

        /// <summary>
        /// When currentTime equals EndTime the job is neither expired nor active, since IsExpired
        /// needs a strictly later time and IsActive a strictly earlier one.
        /// </summary>
        public bool IsExpired(long currentTime)
        {
            if (Type == JobType.Infelicity)
            {
                return false;
            }

            return currentTime > EndTime;
        }

        public bool IsActive(long currentTime)
        {
            if(Type == JobType.Infelicity)
            {
                return true;
            }

            return currentTime >= StartTime && currentTime < EndTime;
        }

        public void SetClaimState(ClaimAnimationState value)
        {
            AnimationState = value;
        }

        /// <summary>
        /// Logs TemplateId rather than Id, the window length as the duration, and the reward count
        /// as the last field.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ID:{0}, Type:{1}, Slot: {2}, Difficulty:{3}, Duration:{4}, Objective:{5}, ObjectiveValue: {6}, {7}",
                TemplateId, Type, SlotIndex, Difficulty, EndTime - StartTime, Objective, ObjectiveValue, Rewards.Count);
        }

        public static StringKey GetDifficultyStringKey(int difficulty)
        {
            if (DifficultyMap.ContainsKey(difficulty))
            {
                return DifficultyMap[difficulty];
            }

            return StringKey.DIFFICULTY_EASY;
        }
    }
}
