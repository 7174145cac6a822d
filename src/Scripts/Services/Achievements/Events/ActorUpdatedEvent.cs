namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// A character was upgraded.
    /// </summary>
    public class ActorUpdatedEvent : BaseEvent
    {
        public ActorModel updatedActor;

        public ActorUpdatedEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
