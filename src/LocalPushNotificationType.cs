/// <summary>
/// Kind of local push; its int is the notification id.
/// </summary>
public enum LocalPushNotificationType
{
    ESport,
    Retention,
    DeathTicket,
    DailyReward,
    HotJob
}
