/*
 * Serializable container for a list of achievement models, created empty rather than null.
 */
using System.Collections.Generic;
[System.Serializable]
public class AchievemntsHolder
{
    public List<AchievementModel> Achievements;

    public AchievemntsHolder()
    {
        Achievements = new List<AchievementModel>();
    }
}
