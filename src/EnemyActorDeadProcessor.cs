/*
 * Counts enemy kills toward a target, ignoring actors that have no owner or are owned by the main
 * snake.
 */
using I2.Loc;

public class EnemyActorDeadProcessor : BaseEventProcessor
{
	protected int valueNeededToCollect;

	protected int valueCollected;

	public override string ShortDescription
	{
		get
		{
			return valueCollected + " / " + valueNeededToCollect;
		}
	}

	public override string FullDescription
	{
		get
		{
			return LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_ENEMIES, valueCollected, valueNeededToCollect);
		}
	}

	public EnemyActorDeadProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed)
		: base(_type, _eventComplited, _eventFailed)
	{
		valueNeededToCollect = _valueNeededToCollect;
	}

	/// <summary>
	/// Only OutOfHealth and CollisionActor deaths add one, but the threshold check runs for every
	/// event not skipped, so a target of zero completes on the first enemy death of any reason.
	/// With a target of 3, the third qualifying death completes it.
	/// </summary>
	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		ActorDeadEvent actorDeadEvent = (ActorDeadEvent)eventToProcess;
		if (actorDeadEvent.actor.Owner == null)
		{
			return;
		}
		if (actorDeadEvent.actor.Owner.IsMainSnake)
		{
			return;
		}
		if (actorDeadEvent.reason == DeadReason.OutOfHealth || actorDeadEvent.reason == DeadReason.CollisionActor)
		{
			valueCollected++;
		}
		if (valueCollected >= valueNeededToCollect)
		{
			EventComplited();
		}
	}

	public override bool SuitableEvent(BaseEvent eventToProcess)
	{
		return eventToProcess.GetType() == typeof(ActorDeadEvent);
	}
}
