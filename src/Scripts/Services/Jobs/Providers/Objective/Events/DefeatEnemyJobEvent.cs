/*
 * Objective event carrying a defeated enemy actor and its DeadReason. The two-argument constructor
 * sets both fields, while the parameterless one leaves them for initializers.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class DefeatEnemyJobEvent : BaseObjectiveJobEvent
	{
		public BaseActor Actor;
		public DeadReason Reason;

		public DefeatEnemyJobEvent ()
		{
		}

		public DefeatEnemyJobEvent (BaseActor actor, DeadReason reason)
		{
			Actor = actor;
			Reason = reason;
		}
	}
}
