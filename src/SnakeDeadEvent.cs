/// <summary>
/// Reports a snake's death and its reason; EnemySnakeDeadProcessor consumes it.
/// </summary>
public class SnakeDeadEvent : BaseEvent
{
	public BaseSnake snake;

	public DeadReason reason;

	public SnakeDeadEvent()
	{
	}

	public SnakeDeadEvent(BaseSnake _snake, DeadReason _reason)
	{
		snake = _snake;
		reason = _reason;
	}
}
