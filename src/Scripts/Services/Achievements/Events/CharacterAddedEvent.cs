namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// A new character joined the player's collection.
    /// </summary>
    public class CharacterAddedEvent : BaseEvent
    {
        public ActorModel addecActor;

        public CharacterAddedEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
