/*
 * Holds the deserialized rolls and picks one of them: by ID, the roll with ID 0 for the tutorial,
 * or at random among the rolls the player's level unlocks. Rolls is null until it is filled, and
 * CacheData must then run so each roll prepares its loot lotteries before any pick. Every lookup
 * falls back to Rolls[0] when nothing matches.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Core.Types.Lottery;
using Scripts.Models.Player;

[Serializable]
public class RollLootCollection
{
    public RollModel[] Rolls;

    public RollLootCollection() : base()
    {
        Rolls = null;
    }

    public void CacheData()
    {
        for (int i = 0; i < Rolls.Length; i++)
        {
            Rolls[i].CacheData();
        }
    }

    public RollModel GetRollLootById(int id)
    {
        foreach (var roll in Rolls)
        {
            if (roll.ID == id)
            {
                return roll;
            }
        }

        return Rolls[0];
    }

    public RollModel GetRandomModel()
    {
        var lottery = new LotteryModel<RollModel>();

        int playerLevel = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;

        List<RollModel> availableRollModels = new List<RollModel>();
        for (int i = 0; i < Rolls.Length; i++)
        {
            // A roll is offered when the player's level is at least the level required for its
            // Name; for example, level 4 includes rolls requiring 4 or less but not 5.
            int requiredLevel = Singleton<SettingsProvider>.Instance.LevelRestrictions.GetLootQualityRequiredLevel(Rolls[i].Name);
            if (playerLevel >= requiredLevel)
            {
                availableRollModels.Add(Rolls[i]);
            }
        }

        lottery.Initialize(availableRollModels.ToArray());

        var randomRoll = lottery.GetRandom();
        if (randomRoll != null)
        {
            return randomRoll;
        }

        // Any null result from the lottery falls back to the first roll.
        return Rolls[0];
    }

    public RollModel GetTutorialRoll()
    {
        foreach (var roll in Rolls)
        {
            if(roll.ID == 0)
            {
                return roll;
            }
        }

        return Rolls[0];
    }
}
