using System;
using UnityEngine;

/// <summary>
/// Raises the level-end drop chances whose Value contains DropLootKeyUpdate. Coeficients are
/// indexed by ActorRarity; a rarity past the end uses the last one.
/// </summary>
[Serializable]
public class LootUpdateBonusModel
{
    public string DropLootKeyUpdate;
    public float[] Coeficients = new float[0];

    public float GetMatchCoeficient(ActorRarity _rarity)
    {
        if (Coeficients == null || Coeficients.Length == 0)
        {
            return 0f;
        }

        return Coeficients[Mathf.Min((int)_rarity, Coeficients.Length - 1)];
    }
}
