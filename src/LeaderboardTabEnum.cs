/// <summary>
/// Leaderboard tab, one per esport tournament.
/// </summary>
public enum LeaderboardTabEnum
{
    ESport_1,
    ESport_2,
    ESport_3,
    ESport_4
}
