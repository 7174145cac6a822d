namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// A video of the theatre was opened.
    /// </summary>
    public class VideoViewedEvent : BaseEvent
    {
        public VideoViewedEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
