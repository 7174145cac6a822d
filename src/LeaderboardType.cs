/// <summary>
/// Period of a leaderboard.
/// </summary>
public enum LeaderboardType
{
    Daily,
    Weekly,
    AllTime
}
