/// <summary>
/// Reports an actor's death and its reason; EnemyActorDeadProcessor counts the qualifying ones.
/// </summary>
public class ActorDeadEvent : BaseEvent
{
	public BaseActor actor;

	public DeadReason reason;

	public ActorDeadEvent()
	{
	}

	public ActorDeadEvent(BaseActor _actor, DeadReason _reason)
	{
		actor = _actor;
		reason = _reason;
	}
}
