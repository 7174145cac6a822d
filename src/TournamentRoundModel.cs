/*
 * Holds one tournament round's power level, its roll bounds and a weighted end-of-level drop
 * table.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TournamentRoundModel
{
    public int PowerLevel;
    public int MinRolls;
    public int MaxRolls;
    public List<DropTableModel> LevelEndDroptable;

    public DropTableModel GetRandomLootFromDroptable()
    {
        // Weights need not sum to 1; they are summed first.
        float MaxChance = 0;
        
        foreach (var item in LevelEndDroptable)
        {
            MaxChance += item.Chance;
        }

        // The float Range is inclusive, so the roll runs from 0 through the total. For example,
        // weights 1 and 3 with a roll of 2.5 skip the first entry at running sum 1 and return the
        // second at 4.
        float randomChance = UnityEngine.Random.Range(0, MaxChance);

        float currentChance = 0;
        foreach (var item in LevelEndDroptable)
        {
            currentChance += item.Chance;
            if (currentChance >= randomChance)
            {
                return item;
            }
        }
        
        // The last entry is returned if no running sum reaches the roll.
        return LevelEndDroptable[LevelEndDroptable.Count - 1];
    }
}
