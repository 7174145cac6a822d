/*
 * A global event sent when a round ends, carrying its difficulty, objective, loot model id,
 * victory flag and actorsDeadInSnake count.
 */
namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// A battle round ended.
    /// </summary>
    public class RoundPlayedStatisticEvent : BaseEvent
    {
        public int actorsDeadInSnake;
        public GameDifficulty difficulty;
        public int lootModelId;
        public GameObjective objective;
        public bool isVistory;

        public RoundPlayedStatisticEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
