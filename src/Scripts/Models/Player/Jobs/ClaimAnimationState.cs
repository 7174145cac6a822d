namespace Scripts.Models.Player.Jobs
{
    /// <summary>
    /// Claim or dismiss animation step of an active job; Idle is the default.
    /// </summary>
    public enum ClaimAnimationState
    {
        Idle,
        ReadyClaim,
        ReadyDismiss,
        Animated
    }
}
