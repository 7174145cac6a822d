/*
 * Records the version number of each settings section and works out which sections need
 * refreshing. Compare returns the key strings of every section whose number here is lower than in
 * the other instance, always in the same fixed order. Equal or higher numbers add nothing. A newer
 * character collection also pulls in actor data, named either by the Actors key or by the other
 * instance's Actors list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SettingsVersion
{
    /// <summary>
    /// These are the key strings Compare returns. A key may differ from its field name; for
    /// example, the RollLoot field reports 'RollLoot2'.
    /// </summary>
    public const string SETTING_VERSION_NUMBER = "VersionNumber";
    public const string SETTING_ACTORS = "Actors";
    public const string SETTING_ABILITIES = "Abilities";
    public const string SETTING_SQAUDS = "Squads";
    public const string SETTING_DIFFICULTIES = "Difficulties";
    public const string SETTING_ROLL_LOOT = "RollLoot2";
    public const string SETTING_PAY_TO_CONTINUE = "PayToContinue";
    public const string SETTING_SQUAD_BONUSES = "SquadsBonus";
    public const string SETTING_CHARACTERS_COLLECTION = "CharacterCollectionList";
    public const string SETTING_SHOP_COLLECTION = "ShopCollection";
    public const string SETTING_ESPORT = "ESportCollection";
    public const string SETTING_DAILYREWARD = "DailyRewardCollection";
    public const string SETTING_GAME_OBJECTIVES_COLLECTION = "GameObjectivesCollection";
    public const string SETTING_REROLL = "ReRollCollection";
    public const string SETTING_JOBS = "Jobs";
    public const string SETTING_JOBS_LOOT = "JobsLoot";
    public const string SETTING_JOBS_TEMPLATES = "JobsTemplates";
    public const string SETTING_PARCELS = "Parcels";
    public const string SETTINGS_LEVEL_RESTRICTIONS = "LevelRestrictions";
    public const string SETTING_XP_LEVELS = "XpLevels";
    public const string SETTING_XP_REWARDS = "XpRewards";

    /// <summary>
    /// Not compared as a number. Compare reads it only when the other instance is newer in
    /// CharacterCollectionList.
    /// </summary>
    public List<string> Actors = new List<string>();
    public int Abilities;
    public int Squads;
    public int Difficulties;
    public int RollLoot;
    public int PayToContinue;
    public int SquadsBonus;
    public int CharacterCollectionList;
    public int ShopCollection;
    public int ESportCollection;
    public int DailyRewardCollection;
    public int GameObjectivesCollection;
    public int ReRollCollection;
    public int Jobs;
    public int JobsLoot;
    public int JobsTemplates;
    public int Parcels;
    public int LevelRestrictions;
    public int XpLevels;
    public int XpRewards;

    /// <summary>
    /// With this.Jobs at 3 and other.Jobs at 4, the result contains 'Jobs'; with 4 and 3 it does
    /// not, so the receiver is the side holding the older versions. VersionNumber and Actors are
    /// never compared directly.
    /// </summary>
    public List<string> Compare(SettingsVersion other, bool isLocal)
    {
        var result = new List<string>();

        if (Abilities < other.Abilities) result.Add(SETTING_ABILITIES);
        if (Squads < other.Squads) result.Add(SETTING_SQAUDS);
        if (Difficulties < other.Difficulties) result.Add(SETTING_DIFFICULTIES);
        if (RollLoot < other.RollLoot) result.Add(SETTING_ROLL_LOOT);
        if (PayToContinue < other.PayToContinue) result.Add(SETTING_PAY_TO_CONTINUE);
        if (SquadsBonus < other.SquadsBonus) result.Add(SETTING_SQUAD_BONUSES);

        // When isLocal is true, only the generic Actors key is added. Otherwise each string in
        // other.Actors is appended, so the result can mix those entries with section keys.
        if (CharacterCollectionList < other.CharacterCollectionList)
        {
            result.Add(SETTING_CHARACTERS_COLLECTION);
            if (isLocal)
            {
                result.Add(SETTING_ACTORS);
            }
            else
            {
                result.AddRange(other.Actors);
            }
        }

        if (ShopCollection < other.ShopCollection) result.Add(SETTING_SHOP_COLLECTION);
        if (ESportCollection < other.ESportCollection) result.Add(SETTING_ESPORT);
        if (DailyRewardCollection < other.DailyRewardCollection) result.Add(SETTING_DAILYREWARD);
        if (GameObjectivesCollection < other.GameObjectivesCollection) result.Add(SETTING_GAME_OBJECTIVES_COLLECTION);
        if (ReRollCollection < other.ReRollCollection) result.Add(SETTING_REROLL);
        if (Jobs < other.Jobs) result.Add(SETTING_JOBS);
        if (JobsLoot < other.JobsLoot) result.Add(SETTING_JOBS_LOOT);
        if (JobsTemplates < other.JobsTemplates) result.Add(SETTING_JOBS_TEMPLATES);
        if (Parcels < other.Parcels) result.Add(SETTING_PARCELS);
        if (XpLevels < other.XpLevels) result.Add(SETTING_XP_LEVELS);
        if (XpRewards < other.XpRewards) result.Add(SETTING_XP_REWARDS);
        // Level restrictions are checked after the XP sections, so their key comes last in the
        // result.
        if (LevelRestrictions < other.LevelRestrictions) result.Add(SETTINGS_LEVEL_RESTRICTIONS);

        return result;
    }
}
