/*
 * Describes one roll with an ID, a name and per-difficulty loot; localized names use the
 * ROLL_LOOT_MODEL_NAME_ key name followed by the ID, so ID 3 looks up the key ending in 3.
 */
using System;
using Scripts.Core.Types.Lottery;

[Serializable]
public class RollModel : LotteryItemModel
{
    public int ID;
    public string Name;
    public RollLootModel[] Loot = new RollLootModel[0];

    public RollModel()
    {
        Loot = new RollLootModel[0];
    }

    public string FullName
    {
        get { return LocalizationProvider.GetString(StringKey.ROLL_LOOT_MODEL_NAME_.ToString() + ID); }
    }

    public string FullNameENG
    {
        get { return LocalizationProvider.GetStringENG(StringKey.ROLL_LOOT_MODEL_NAME_.ToString() + ID); }
    }

    public void CacheData()
    {
        for (int i = 0; i < Loot.Length; i++)
        {
            Loot[i].CacheData();
        }
    }

    /// <summary>
    /// Returns the first loot entry whose cached difficulty matches, or a new empty RollLootModel
    /// when there is none. GameDifficulty is set only by CacheData, so that call must come first.
    /// </summary>
    public RollLootModel GetLoot(GameDifficulty gameDifficult)
    {
        if (Loot == null || Loot.Length == 0)
            return new RollLootModel();
        
        for (int i = 0; i < Loot.Length; i++)
        {
            if (Loot[i].GameDifficulty == gameDifficult)
                return Loot[i];
        }
        return new RollLootModel();
    }
}
