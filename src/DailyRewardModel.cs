/*
 * Serializable streak state: the current reward day and the last reward time, stored as UTC ticks
 * and exposed as a DateTime.
 */
using System;

[Serializable]
public class DailyRewardModel
{
    public int RewardDayCounter;
    public long LastRewardTick;

    public DailyRewardModel()
    {
        RewardDayCounter = 0;
        // A new model therefore counts today as already rewarded.
        LastRewardDate = DateTime.UtcNow;
    }

    public DateTime LastRewardDate
    {
        get 
        {
            return new DateTime(LastRewardTick, DateTimeKind.Utc);
        }
        set
        {
            LastRewardTick = value.Ticks;
        }
    }
}
