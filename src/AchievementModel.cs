using System;
using Scripts.Services.Achievements;

/// <summary>
/// Saved progress of one achievement.
/// </summary>
[Serializable]
public class AchievementModel
{
    public AchievementType Type;
    public int Collected;
    public bool Complited;
}
