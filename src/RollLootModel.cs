/*
 * Holds one difficulty's loot settings for a roll: a difficulty name, a fail-loot percentage, a
 * reward count interval and two drop tables, each sampled through its own LotteryModel. CacheData
 * loads both lotteries from the arrays and maps the difficulty string to GameDifficulty, so it
 * must run after the arrays are filled and before any random pick.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types.Lottery;
using Scripts.Models;
using UnityEngine;

[Serializable]
public class RollLootModel
{
    /// <summary>
    /// Set only by CacheData, and keeps its default value when Difficulty is not an exact,
    /// case-sensitive key of DifficultyMap.
    /// </summary>
    public GameDifficulty GameDifficulty { get; private set; }

    public int LootPercentAfterFail;
    public string Difficulty = "Easy";
    public IntervalModel RewardCount = new IntervalModel();
    public DropTableModel[] LevelEndDroptable = new DropTableModel[0];
    public DropTableModel[] GameplayLootDroptable = new DropTableModel[0];

    private readonly static Dictionary<string, GameDifficulty> DifficultyMap = new Dictionary<string, GameDifficulty>()
    {
        { "Easy", global::GameDifficulty.Easy },
        { "Normal", global::GameDifficulty.Normal },
        { "Hard", global::GameDifficulty.Hard },
        { "Nightmare", global::GameDifficulty.Nightmare },
    };
    
    private readonly LotteryModel<DropTableModel> levelEndLottery = new LotteryModel<DropTableModel>();
    private readonly LotteryModel<DropTableModel> gameplayLootLottery = new LotteryModel<DropTableModel>();

    public RollLootModel()
    {
    }

    public void CacheData()
    {
        levelEndLottery.Initialize(LevelEndDroptable);
        gameplayLootLottery.Initialize(GameplayLootDroptable);

        if (DifficultyMap.ContainsKey(Difficulty))
        {
            GameDifficulty = DifficultyMap[Difficulty];
        }
    }

    public float GetLootPercentAfterFail()
    {
        // Converts a whole percentage to a fraction: 25 gives 0.25.
        return LootPercentAfterFail / 100f;
    }

    public DropTableModel GetRandomLevelEndLoot()
    {
        return levelEndLottery.GetRandom();
    }

    public DropTableModel GetRandomGameplayLoot()
    {
        return gameplayLootLottery.GetRandom();
    }
}
