using System;
using Scripts.Core.Types.Lottery;
using UnityEngine;

[Serializable]
public class DropTableModel : LotteryItemModel
{
    public string Type;
    public string Value;
    public GameLootType LootType;
    public int MinAmount = 1;
    public int MaxAmount = 1;

    public DropTableModel()
    {
    }

    public int Amount
    {
        get
        {
            // Unity's integer Range excludes its upper bound, so one is added to MaxAmount to
            // include it, and with Min equal to Max it always returns Min. For example, Min 1 and
            // Max 3 give 1, 2 or 3.
            return UnityEngine.Random.Range(MinAmount, MaxAmount + 1);
        }
    }

    public string AssetName
    {
        // For example, Type "chest" and Value "gold" give "chest_gold".
        get { return $"{Type}_{Value}"; }
    }
}
