namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// An e-sport tournament was launched.
    /// </summary>
    public class EsportLaunchedStatisticEvent : BaseEvent
    {
        public string ESportId;

        public EsportLaunchedStatisticEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
