namespace Scripts.Models.Player.Jobs
{
    /// <summary>
    /// Kind of job; saved as int with the player's jobs.
    /// </summary>
    public enum JobType
    {
        Regular,
        Daily,
        Weekly,
        Hot,
        Infelicity
    }
}
