/// <summary>
/// Why cash, xp or parcels were added; Undeffined is the default.
/// </summary>
public enum AddRewardReason
{
    Undeffined,
    FirstStart,
    Tutorial,
    EndBattle,
    OpenParcel,
    InAppPurchase,
    DailyReward,
    LevelUp,
    JobReward,
    Esport,
    Reward,
    SellCharacter,
    Delete
}
