/*
 * Data for one leaderboard row; ShowLine defaults to true.
 */
using System;

[Serializable]
public class LeaderboardItemModel
{
    public string Name;
    public int Position;
    public int Score;
    public bool IsCurrentPlayer;
    public bool ShowLine = true;
}
