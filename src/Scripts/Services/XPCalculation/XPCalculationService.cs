/*
 * Grants the configured level rewards when the player's level rises and reconciles stored
 * experience with the stored level. The static constructor subscribes OnLevelUpdate to
 * PlayerDataModel.LevelUpdateEvent, which happens only once the runtime first touches this class,
 * for example through ApplyXPOffset. Both methods read level data from the SettingsProvider
 * singleton and act on the PlayerData singleton.
 */
using Scripts.Core.Types;
using Scripts.Models.Settings.XpLevels;

namespace Scripts.Services.XPCalculation
{
    using PlayerData = global::PlayerData;
    public static class XPCalculationService
    {
        static XPCalculationService()
        {
            PlayerDataModel.LevelUpdateEvent += OnLevelUpdate;
        }

        private static void OnLevelUpdate(int prevLevel, int nextLevel)
        {
            var awardModel = new AwardModel();
            // Collects the rewards of every level passed, prev exclusive and next inclusive: 3 to
            // 5 takes levels 4 and 5. If next is not above prev the award stays empty, yet it is
            // still added and saved.
            for (int i = prevLevel + 1; i <= nextLevel; i++)
            {
                XpLevelConfigModel xpLevelConfigModel = Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevel(i);
                foreach (var rewardModel in xpLevelConfigModel.Rewards)
                {
                    awardModel.AddRewardModel(rewardModel);
                }
            }

            Singleton<PlayerData>.Instance.DataModel.AddAwardModel(awardModel, AddRewardReason.LevelUp);
            Singleton<PlayerData>.Instance.SaveAll();
        }

        public static void ApplyXPOffset()
        {
            int xp = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Experience;
            int level = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;
            XpLevelConfigModel nomLevel = Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevel(level);
            XpLevelConfigModel factLevel = Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevelByXp(xp);

            // nomLevel is the stored level and factLevel the one the stored experience falls into;
            // when they match nothing changes.
            if (nomLevel.Level != factLevel.Level)
            {
                if (factLevel.Level > nomLevel.Level)
                {
                    int xpShift = 0;
                    // Sums EndXp from the stored level up to but excluding the fact level, e.g.
                    // stored 2 and fact 4 adds EndXp(2)+EndXp(3) through AddXp.
                    for (int i = nomLevel.Level; i < factLevel.Level ; i++)
                    {
                        xpShift += Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevel(i).EndXp;
                    }
                    Singleton<PlayerData>.Instance.DataModel.AddXp(xpShift, AddRewardReason.Undeffined);
                }

                else if (nomLevel.Level > factLevel.Level)
                {
                    int xpShift = 0;
                    for (int i = factLevel.Level; i < nomLevel.Level ; i++)
                    {
                        xpShift += Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevel(i).EndXp;
                    }
                    // The downward case subtracts from Experience directly rather than through
                    // AddXp.
                    Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Experience -= xpShift;
                }
            }
        }
    }
}
