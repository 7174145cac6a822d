/*
 * Settings for one job slot: index, cooldown, difficulty interval, daily and weekly flags, unlock
 * price and unlock level.
 */
using System;

namespace Scripts.Models.Settings.Jobs.Slot
{
    [Serializable]
    public class JobSlotModel
    {
        public int     Index;
        public int     Cooldown;
        public IntervalModel Difficulty;

        public bool    IsDaily;
        public bool    IsWeekly;

        public Cash    UnlockPrice;
        public int     UnlockAtLevel;

        public bool    SkipWaitingOnlyGems;

        /// <summary>
        /// True only when the slot is neither daily nor weekly.
        /// </summary>
        public bool    IsRegular
        {
            get
            {
                return !IsDaily && !IsWeekly;
            }
        }

        /// <summary>
        /// Returns one of two fixed Cash values chosen by SkipWaitingOnlyGems: (0, 1) when it is
        /// set, (1, 0) otherwise.
        /// </summary>
        public Cash GetCashMask()
        {
            return SkipWaitingOnlyGems ? new Cash(0, 1) : new Cash(1, 0);
        }
    }
}
