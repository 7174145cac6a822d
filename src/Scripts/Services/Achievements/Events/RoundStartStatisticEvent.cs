/*
 * A global event sent when a round starts, carrying its difficulty, objective, loot model id and
 * squad bonus model.
 */
namespace Scripts.Services.Achievements.Events
{
    /// <summary>
    /// A battle round started.
    /// </summary>
    public class RoundStartStatisticEvent : BaseEvent
    {
        public GameDifficulty difficulty;
        public int lootModelId;
        public GameObjective objective;
        public SquadBonusMatchModel startBonues;

        public RoundStartStatisticEvent()
        {
            eventType = SystemEventType.Global;
        }
    }
}
