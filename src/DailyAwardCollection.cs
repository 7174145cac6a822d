/*
 * Holds per-day reward configs, sorts them by day and indexes them so callers can check for and
 * fetch the award of a given day. Convert must run before HasDayAward or GetDayAward, because the
 * dictionary is only created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DailyRewardConfigModel {

    public int Day;
    public AwardModel Award;
}

[Serializable]
public class DailyAwardCollection : IEnumerable {

    public List<DailyRewardConfigModel> RewardsList;
    private Dictionary<int, DailyRewardConfigModel> rewardsDictionary;

    public int MaxRewardDay { get { return maxRewardDay; } }
    /// <summary>
    /// Starts at 1 and only grows inside Convert, so an empty list, or one whose days are all 1 or
    /// less, leaves it at 1.
    /// </summary>
    private int maxRewardDay = 1;

    public DailyAwardCollection() { }

    public void Convert()
    {
        // Sorts RewardsList in place, so enumeration afterwards also yields rewards in ascending
        // day order. Among duplicate days, the one the sort places first is kept.
        RewardsList.Sort((x,y) => x.Day.CompareTo(y.Day));

        rewardsDictionary = new Dictionary<int, DailyRewardConfigModel>();

        for (int i = 0; i < RewardsList.Count; i++)
        {
            DailyRewardConfigModel rewardConfig = RewardsList[i];
            int day = rewardConfig.Day;
            if(day > maxRewardDay)
            {
                maxRewardDay = day;
            }
            if (!rewardsDictionary.ContainsKey(day))
            {
                rewardsDictionary.Add(day, rewardConfig);
            }
            else
            {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing,
                    "DailyRewardCollection has day dublicates. Dublicate skiped."
                );
            }
        }
    }

    public bool HasDayAward(int _day)
    {
        return rewardsDictionary.ContainsKey(_day);
    }

    /// <summary>
    /// A day missing from the dictionary throws KeyNotFoundException, so check HasDayAward first.
    /// </summary>
    public AwardModel GetDayAward(int _day)
    {
        return rewardsDictionary[_day].Award;
    }

    public IEnumerator GetEnumerator()
    {
        for (int i = 0; i < RewardsList.Count; i++)
        {
            yield return RewardsList[i];
        }
    }
}
