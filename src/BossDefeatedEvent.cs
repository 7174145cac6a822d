/// <summary>
/// Carries no data; only its runtime type identifies it in SuitableEvent checks.
/// </summary>
public class BossDefeatedEvent : BaseEvent
{
}
