namespace Scripts.Services.LevelRestrictions
{
    /// <summary>
    /// Kind of level restriction.
    /// </summary>
    public enum RestrictionType
    {
        RollLootDifficult,
        RollLootGameMode,
        ESportTab,
        Location,
        LootQuality
    }
}
