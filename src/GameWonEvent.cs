/// <summary>
/// Field-free event; SuitableEvent checks can match it only by type.
/// </summary>
public class GameWonEvent : BaseEvent
{
}
