/// <summary>
/// Base for dispatched events; eventType picks the processor group and defaults to Battle.
/// </summary>
public class BaseEvent
{
	public SystemEventType eventType = SystemEventType.Battle;

	public virtual void SendAnaliticsData()
	{
	}
}
