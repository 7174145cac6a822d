/// <summary>
/// Base for goal trackers registered with EventsSystem. A subclass filters events in SuitableEvent,
/// updates its counts in ProccessEvent and calls EventComplited, which fires the success callbacks
/// and queues the processor's own removal.
/// </summary>
public class BaseEventProcessor
{
	public SystemEventType processorType;

	protected Callbacks.EmptyCallback eventComplited;

	protected Callbacks.EmptyCallback eventFailed;

	public virtual string ShortDescription
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual string FullDescription
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual bool IsComplited
	{
		get
		{
			return false;
		}
	}

	public BaseEventProcessor(SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed)
	{
		processorType = _type;
		eventComplited = _eventComplited;
		eventFailed = _eventFailed;
	}

	/// <summary>
	/// Adds to the callbacks given to the constructor rather than replacing them.
	/// </summary>
	public void SetComplitedEvent(Callbacks.EmptyCallback _eventComplited)
	{
		eventComplited += _eventComplited;
	}

	public void SetFailedEvent(Callbacks.EmptyCallback _eventFailed)
	{
		eventFailed += _eventFailed;
	}

	public virtual void ProccessEvent(BaseEvent eventToProcess)
	{
	}

	public virtual bool SuitableEvent(BaseEvent eventToProcess)
	{
		return false;
	}

	public virtual void EventComplited()
	{
		if (eventComplited != null)
		{
			eventComplited();
		}
		EventsSystem.RemoveProccessor(this);
	}

	/// <summary>
	/// Unlike EventComplited, this leaves the processor registered, so it keeps receiving events.
	/// </summary>
	public virtual void EventFailed()
	{
		if (eventFailed != null)
		{
			eventFailed();
		}
	}
}
