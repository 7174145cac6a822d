/*
 * Serializable data holder for one local notification's type, UTC time, title and content; no
 * logic.
 */
using System;

[Serializable]
public class LocalPushNotificationsModel
{

    public LocalPushNotificationType LocalPushNotificationType { get; set; }
    public DateTime EventUTCTime { get; set; }
    public string Title { get; set; }

    public string Content { get; set; }
}
