/// <summary>
/// TimePassedProcessor counts each instance as one second survived.
/// </summary>
public class MapSecondPassedEvent : BaseEvent
{
}
