/// <summary>
/// Goal of a job. None and Undefinned are the same value, used for no known objective.
/// </summary>
public enum ObjectiveType
{
    None,
    Undefinned = None,
    CollectCharacters,
    DefeatBoss,
    DefeatEnemiesOngoing,
    DefeatEnemiesSingleGame,
    EarnCashOngoing,
    EarnCashSingleGame,
    EarnCashInGameOngoing,
    eSportsParticipation,
    eSportsVictories,
    OpenParcels,
    UpgradeCharacters,
    AchieveVictories,
    WinStreak
}
