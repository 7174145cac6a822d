/*
 * Turns serialized lists of ID/level pairs into lookups of the level at which a game mode,
 * difficulty, e-sport tab, location or loot quality unlocks. ConvertToDictionary must run after
 * the lists are filled, because each getter reads only the dictionaries it builds. Enum-keyed
 * categories parse each ID by name through LevelRestrictionDictionary, while loot quality keeps
 * the raw string as its key. Any key absent from the data yields -1.
 */
using System;
using System.Collections.Generic;

namespace Scripts.Models.Settings.Restrictions
{
    [Serializable]
    public class LevelRestriction
    {
        public List<LevelRestrictionModel> GameModeRestrictions = new List<LevelRestrictionModel>();
        public List<LevelRestrictionModel> DifficultRestrictions = new List<LevelRestrictionModel>();
        public List<LevelRestrictionModel> ESportTabRestrictions = new List<LevelRestrictionModel>();
        public List<LevelRestrictionModel> LocationRestrictions = new List<LevelRestrictionModel>();
        public List<LevelRestrictionModel> LootQualityRestrictions = new List<LevelRestrictionModel>();

        private readonly LevelRestrictionDictionary<GameObjective> gameModeDictionary = new LevelRestrictionDictionary<GameObjective>();
        private readonly LevelRestrictionDictionary<GameDifficulty> gameDifficultDictionary = new LevelRestrictionDictionary<GameDifficulty>();
        private readonly LevelRestrictionDictionary<ESportTabEnum> esportTabDictionary = new LevelRestrictionDictionary<ESportTabEnum>();
        private readonly LevelRestrictionDictionary<BuildingID> locationsDictionary = new LevelRestrictionDictionary<BuildingID>();
        private readonly LevelRestrictionIdDictionary lootQualityDictionary = new LevelRestrictionIdDictionary();

        /// <summary>
        /// Rebuilds every lookup from scratch. Call it again after the public lists change, or the
        /// getters keep answering from the old data.
        /// </summary>
        public void ConvertToDictionary()
        {
            gameModeDictionary.ConvertToDictionary(GameModeRestrictions);
            gameDifficultDictionary.ConvertToDictionary(DifficultRestrictions);
            esportTabDictionary.ConvertToDictionary(ESportTabRestrictions);
            locationsDictionary.ConvertToDictionary(LocationRestrictions);
            lootQualityDictionary.ConvertToDictionary(LootQualityRestrictions);
        }

        public int GetGameModeRequiredLevel(GameObjective key)
        {
            return gameModeDictionary.GetRequiredLevelById(key);
        }

        public int GetGameDiffucultRequiredLevel(GameDifficulty key)
        {
            return gameDifficultDictionary.GetRequiredLevelById(key);
        }

        public int GetESportTabRequiredLevel(ESportTabEnum key)
        {
            return esportTabDictionary.GetRequiredLevelById(key);
        }

        public int GetLocationRequiredLevel(BuildingID key)
        {
            return locationsDictionary.GetRequiredLevelById(key);
        }

        public int GetLootQualityRequiredLevel(string key)
        {
            return lootQualityDictionary.GetRequiredLevelById(key);
        }
    }

    /// <summary>
    /// Maps keys of an enum type T to their restriction. T must be an enum, or Enum.Parse throws.
    /// </summary>
    public class LevelRestrictionDictionary<T>
    {
        private readonly Dictionary<T, LevelRestrictionModel> restrictions = new Dictionary<T, LevelRestrictionModel>();

        /// <summary>
        /// Clears and then refills the lookup. When two models share an ID, the first one in list
        /// order wins.
        /// </summary>
        public void ConvertToDictionary(List<LevelRestrictionModel> models)
        {
            restrictions.Clear();
            foreach (var m in models)
            {
                // Parsing ignores case, so 'easy' and 'Easy' map to the same key. An ID that names
                // no member of T makes Enum.Parse throw, which stops the rebuild partway through.
                var key = CastStringToEnum(m.ID);
                if (!restrictions.ContainsKey(key))
                {
                    restrictions.Add(key, m);
                }
            }
        }

        public int GetRequiredLevelById(T key)
        {
            // -1 marks a key with no entry and is distinct from any configured UnlockAtLevel of 0.
            int level = -1;
            if (restrictions.ContainsKey(key))
            {
                level = restrictions[key].UnlockAtLevel;
            }

            return level;
        }

        private T CastStringToEnum(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }

    /// <summary>
    /// Works like LevelRestrictionDictionary but is keyed by the ID string exactly as written.
    /// Matching is therefore case-sensitive, and no parsing step can fail.
    /// </summary>
    public class LevelRestrictionIdDictionary
    {
        private readonly Dictionary<string, LevelRestrictionModel> restrictions = new Dictionary<string, LevelRestrictionModel>();

        public void ConvertToDictionary(List<LevelRestrictionModel> models)
        {
            restrictions.Clear();
            foreach (var m in models)
            {
                var key = m.ID;
                // When an ID repeats, the first occurrence is kept.
                if (!restrictions.ContainsKey(key))
                {
                    restrictions.Add(key, m);
                }
            }
        }

        public int GetRequiredLevelById(string key)
        {
            // Returns -1 for an unknown ID.
            int level = -1;
            if (restrictions.ContainsKey(key))
            {
                level = restrictions[key].UnlockAtLevel;
            }

            return level;
        }
    }
}
