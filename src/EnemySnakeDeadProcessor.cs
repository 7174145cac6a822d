/*
 * Counts enemy snake deaths toward a target and completes once the count reaches it.
 */
using I2.Loc;

public class EnemySnakeDeadProcessor : BaseEventProcessor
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
			return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_SNAKES, valueCollected, valueNeededToCollect));
		}
	}

	public EnemySnakeDeadProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed)
		: base(_type, _eventComplited, _eventFailed)
	{
		valueNeededToCollect = _valueNeededToCollect;
	}

	/// <summary>
	/// The main snake, and deaths for any reason other than OutOfHealth, return before counting or
	/// checking. With a target of 2, the second enemy snake that runs out of health triggers
	/// EventComplited, and ShortDescription then reads "2 / 2".
	/// </summary>
	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		SnakeDeadEvent snakeDeadEvent = (SnakeDeadEvent)eventToProcess;
		if (snakeDeadEvent.snake.IsMainSnake)
		{
			return;
		}
		if (snakeDeadEvent.reason != DeadReason.OutOfHealth)
		{
			return;
		}
		valueCollected++;
		if (valueCollected >= valueNeededToCollect)
		{
			EventComplited();
		}
	}

	public override bool SuitableEvent(BaseEvent eventToProcess)
	{
		return eventToProcess.GetType() == typeof(SnakeDeadEvent);
	}
}
