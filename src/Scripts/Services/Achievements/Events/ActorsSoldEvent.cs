namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// Duplicates of a character were sold.
    /// </summary>
    public class ActorsSoldEvent : BaseEvent
    {
        public int count;

        public ActorsSoldEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
