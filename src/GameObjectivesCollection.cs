/*
 * Serializable list of per-objective settings, each holding common, uncommon and rare loot
 * coefficients that default to 1.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameObjectivesCollection {

    public List<GameObjectiveSetup> GameObjectives;

    public GameObjectivesCollection()
    {

    }
}

[Serializable]
public class GameObjectiveSetup
{
    public GameObjective Type;
    public float CommonLootCoef = 1;
    public float UncommonLootCoef = 1;
    public float RareLootCoef = 1;
}
