namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// A parcel was opened.
    /// </summary>
    public class ParcelOpenEvent : BaseEvent
    {
        public ParcelOpenEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
