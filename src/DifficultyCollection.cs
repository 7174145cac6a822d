/*
 * Holds named difficulty setups and looks one up by name. Each setup carries map and tile sizes,
 * AI tuning and per-objective ranges, from which GetRandomValueBasedOnGameObjective draws a random
 * target. LootProbability is a plain pair of a name and a probability.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.Jobs.Loot;
using Scripts.Models.Settings.Jobs.Templates;
using UnityEngine;

[System.Serializable]
public class DifficultyCollection {

    public List<DifficultySetup> Difficulties;

    public DifficultyCollection() { }

    /// <summary>
    /// Uses exact, case-sensitive name equality and returns the first match, or null when none
    /// matches.
    /// </summary>
    public DifficultySetup GetByName(string difficultyName) {
        return Difficulties.Find(diff => diff.Name == difficultyName);
    }
}

[Serializable]
public class LootProbability {
    public string name;
    public float probability;
}

[Serializable]
public class DifficultySetup {
    public string Name;
    public int ID;

    public Vector2 TileSize = new Vector2(32, 32);
    public Vector2 MapSize;

    public int LevelAICount = 20;

    public Vector2 GameObjectiveCollect;
    public Vector2 GameObjectiveSurvive;

    public Vector2 GameObjectiveHorde;
    public Vector2 GameObjectiveBoss;


    public float EmemieSpeedCoef = 0.5f;
    public int    AISkipsMovements = 3;
    public int SentryPersentage;//%

    /// <summary>
    /// Each objective uses the x and y of its own Vector2 as float bounds for Random.Range and
    /// truncates the result: bounds (3, 7) drawing 6.8 give 6, and 7 comes only from an exact draw
    /// of 7.0. Payday reads the Collect range and Battle reads the Horde range. Any other objective
    /// gives 1.
    /// </summary>
    public int GetRandomValueBasedOnGameObjective(GameObjective _objective) {
        switch (_objective)
        {
            case GameObjective.Payday:
                return (int)UnityEngine.Random.Range(GameObjectiveCollect.x, GameObjectiveCollect.y);
            case GameObjective.Battle:
                return (int)UnityEngine.Random.Range(GameObjectiveHorde.x, GameObjectiveHorde.y);
            case GameObjective.Survival:
                return (int)UnityEngine.Random.Range(GameObjectiveSurvive.x, GameObjectiveSurvive.y);
            case GameObjective.Boss:
                return (int)UnityEngine.Random.Range(GameObjectiveBoss.x, GameObjectiveBoss.y);
            default:
                return 1;
        }
    }

}
