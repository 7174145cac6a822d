/*
 * Base for objective progress events: it marks them as Global, defaults Count to 1, and sends no
 * analytics.
 */
namespace Scripts.Services.Jobs.Providers.Objective.Events.Abstract
{
	public class BaseObjectiveJobEvent : BaseEvent
	{
		public int Count = 1;

		public BaseObjectiveJobEvent ()
		{
			eventType = SystemEventType.Global;
		}

		public override void SendAnaliticsData ()
		{
		}
	}
}
