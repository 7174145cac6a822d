/*
 * Computes XP rewards for killing enemies, finishing matches and e-sport runs from serialized
 * arrays. ConvertToDictionary must run first. It indexes kill XP by parsed ActorRarity, match
 * models by parsed GameObjective (building each model's own difficulty modifiers), and e-sport
 * models by their Tier string. Getters return 0 or an empty list for keys missing from those
 * lookups, and each result is BaseXP times a modifier, rounded to the nearest integer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scripts.Utils;

namespace Scripts.Models.Settings.XpRewards
{
    [Serializable]
    public class XpRewardsConfigCollectionModel
    {
        public XpRewardsKillEnemyModel[] KillEnemy = new XpRewardsKillEnemyModel[0];
        public XpRewardsMatchVictoryModel[] MatchVictory = new XpRewardsMatchVictoryModel[0];
        public XpRewardseSportModel[] eSport = new XpRewardseSportModel[0];

        private readonly Dictionary<ActorRarity, int> killEmemyDictionary = new Dictionary<ActorRarity, int>();
        private readonly Dictionary<GameObjective, XpRewardsMatchVictoryModel> matchVictoryDictionary = new Dictionary<GameObjective, XpRewardsMatchVictoryModel>();
        private readonly Dictionary<string, XpRewardseSportModel> eSportDictionary = new Dictionary<string, XpRewardseSportModel>();

        public void ConvertToDictionary()
        {
            ConvertKillEnemyToDictionary();
            ConvertMatchVictoryToDictionary();
            ConverteSportToDictionary();
        }

        public int GetKillEnemyXp(ActorRarity rarity)
        {
            if (killEmemyDictionary.ContainsKey(rarity))
            {
                return killEmemyDictionary[rarity];
            }

            return 0;
        }

        public int GetMatchVictoryXp(GameObjective objective, GameDifficulty difficulty, bool isVictory)
        {
            if (matchVictoryDictionary.ContainsKey(objective))
            {
                return matchVictoryDictionary[objective].GetMatchVictoryXp(difficulty, isVictory);
            }

            return 0;
        }

        /// <summary>
        /// Matches tournamentId against the Tier strings and returns a fresh empty list when
        /// nothing matches.
        /// </summary>
        public List<int> GeteSportXp(string tournamentId, int roundsWin)
        {
            if (eSportDictionary.ContainsKey(tournamentId))
            {
                return eSportDictionary[tournamentId].GeteSportXp(roundsWin);
            }

            return new List<int>();
        }

        private void ConvertKillEnemyToDictionary()
        {
            killEmemyDictionary.Clear();
            for (int i = 0; i < KillEnemy.Length; i++)
            {
                var key = EnumUtils.CastStringToEnum<ActorRarity>(KillEnemy[i].Tier);
                // A later entry with the same tier overwrites an earlier one.
                killEmemyDictionary[key] = KillEnemy[i].Value;
            }
        }

        private void ConvertMatchVictoryToDictionary()
        {
            matchVictoryDictionary.Clear();
            for (int i = 0; i < MatchVictory.Length; i++)
            {
                var key = EnumUtils.CastStringToEnum<GameObjective>(MatchVictory[i].Mode);
                matchVictoryDictionary[key] = MatchVictory[i];
                // Each match model has to build its modifier table here before GetMatchVictoryXp
                // can find difficulty modifiers.
                matchVictoryDictionary[key].ConvertToDictionary();
            }
        }

        private void ConverteSportToDictionary()
        {
            eSportDictionary.Clear();
            for (int i = 0; i < eSport.Length; i++)
            {
                var key = eSport[i].Tier;
                eSportDictionary[key] = eSport[i];
            }
        }
    }

    [Serializable]
    public class XpRewardseSportModel
    {
        public string Tier;
        public int BaseXP;
        public float LoseModifier;
        public float[] WinModifiers;

        /// <summary>
        /// Returns one XP value per round won, capped at the number of win modifiers. It adds one
        /// extra value for the losing round when the run ended before the last modifier. With
        /// BaseXP 100, WinModifiers [1, 1.5, 2] and LoseModifier 0.5: roundsWin 1 gives [100, 75],
        /// roundsWin 0 gives [50], and roundsWin 3 or more gives [100, 150, 200].
        /// </summary>
        public List<int> GeteSportXp(int roundsWin)
        {
            int maxVicrotyModifierIndex = Mathf.Min(roundsWin, WinModifiers.Length);
            List<int> rewards = new List<int>();
            for (int i = 0; i < maxVicrotyModifierIndex; i++)
            {
                rewards.Add(Mathf.RoundToInt(BaseXP * WinModifiers[i]));
            }

            // The losing round reuses the modifier of the round that was not won, scaled by
            // LoseModifier.
            if (roundsWin < WinModifiers.Length)
            {
                rewards.Add(Mathf.RoundToInt(BaseXP * WinModifiers[roundsWin] * LoseModifier));
            }

            return rewards;
        }
    }

    [Serializable]
    public class XpRewardsKillEnemyModel
    {
        public string Tier;
        public int Value;
    }

    [Serializable]
    public class XpRewardsMatchVictoryModel
    {
        public string Mode;
        public int BaseXP;
        public float DefeatModifier;
        public XpRewardVictoryModifierModel[] VictoryModifiers = new XpRewardVictoryModifierModel[0];

        private readonly Dictionary<GameDifficulty, float> victoryModifiersDictionary = new Dictionary<GameDifficulty, float>();

        public void ConvertToDictionary()
        {
            victoryModifiersDictionary.Clear();
            for (int i = 0; i < VictoryModifiers.Length; i++)
            {
                var key = EnumUtils.CastStringToEnum<GameDifficulty>(VictoryModifiers[i].Difficulty);
                // A repeated difficulty keeps the last value.
                victoryModifiersDictionary[key] = VictoryModifiers[i].Value;
            }
        }

        /// <summary>
        /// A defeat always uses DefeatModifier, whatever the difficulty. A victory at a difficulty
        /// with no modifier entry yields 0 XP. For example, BaseXP 100 with a victory modifier of
        /// 1.5 gives 150.
        /// </summary>
        public int GetMatchVictoryXp(GameDifficulty difficulty, bool isVictory)
        {
            float mod = 0;
            if (!isVictory)
            {
                mod = DefeatModifier;
            }
            else if (victoryModifiersDictionary.ContainsKey(difficulty))
            {
                mod = victoryModifiersDictionary[difficulty];
            }

            return Mathf.RoundToInt(BaseXP * mod);
        }
    }

    [Serializable]
    public class XpRewardVictoryModifierModel
    {
        public string Difficulty;
        public float Value;
    }
}
