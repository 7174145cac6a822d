/*
 * Holds the XP level table: each level's end XP threshold, description and rewards.
 * ConvertToDictionary indexes levels by number for GetLevel and fills a map from level to EndXp.
 * GetLevelByXp instead scans the array in order, so it depends on the thresholds ascending there.
 * Unknown levels, and XP beyond every threshold, fall back to the last array entry.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.RewardModel;

namespace Scripts.Models.Settings.XpLevels
{
    [Serializable]
    public class XpLevelConfigModel
    {
        public int Level;
        public int EndXp;
        public string Description = string.Empty;
        public RewardModel.RewardModel[] Rewards = new RewardModel.RewardModel[0];
    }

    [Serializable]
    public class XpLevelsConfigCollectionModel
    {
        public XpLevelConfigModel[] XpLevels;

        private readonly Dictionary<int, XpLevelConfigModel> xpLevelsDictionary = new Dictionary<int, XpLevelConfigModel>();
        private readonly Dictionary<int, int> maxLevels = new Dictionary<int, int>();

        public void ConvertToDictionary()
        {
            xpLevelsDictionary.Clear();
            for (int i = 0; i < XpLevels.Length; i++)
            {
                // Indexer assignment lets a later entry with the same Level replace an earlier
                // one.
                xpLevelsDictionary[XpLevels[i].Level] = XpLevels[i];
                maxLevels[XpLevels[i].Level] = XpLevels[i].EndXp;
            }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so any change a caller makes affects this
        /// collection.
        /// </summary>
        public Dictionary<int, int> GetMaxLevels()
        {
            return maxLevels;
        }

        public XpLevelConfigModel GetLevel(int level)
        {
            if (xpLevelsDictionary.ContainsKey(level))
            {
                return xpLevelsDictionary[level];
            }

            return GetLastLevel();
        }

        public XpLevelConfigModel GetLevelByXp(int xp)
        {
            if (XpLevels.Length == 0)
            {
                return null;
            }

            // Returns the first level whose EndXp exceeds xp. With EndXp 100 and 250, xp 99 gives
            // the first level, xp 100 gives the second, and xp 300 falls through to the last.
            for (int i = 0; i < XpLevels.Length; i++)
            {
                if (xp < XpLevels[i].EndXp)
                {
                    return XpLevels[i];
                }
            }

            return GetLastLevel();
        }

        /// <summary>
        /// Reads the final array entry, so XpLevels must be non-empty here.
        /// </summary>
        public XpLevelConfigModel GetLastLevel()
        {
            return XpLevels[XpLevels.Length - 1];
        }
    }
}
