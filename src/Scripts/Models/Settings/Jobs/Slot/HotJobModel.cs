/*
 * Serializable hot job settings: a frequency interval, a reward multiplier, a base timer value and
 * a limit.
 */
using System;

namespace Scripts.Models.Settings.Jobs.Slot
{
    [Serializable]
    public class HotJobModel
    {
        public IntervalModel Frequency;
        public float RewardMultiplayer;
        public int BaseTimerValue;
        public int Limit;
    }
}
