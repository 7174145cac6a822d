namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// The player reached a new level.
    /// </summary>
    public class LevelUpEvent : BaseEvent
    {
        public int Level;

        public LevelUpEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
