namespace Scripts.Services.Achievements
{
    /// <summary>
    /// The achievements; the social platform knows each one by its name.
    /// </summary>
    public enum AchievementType
    {
        First = 1,
    }
}
