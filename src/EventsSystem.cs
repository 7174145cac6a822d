/*
 * Routes game events to registered goal processors. Processors are grouped by their processorType,
 * and an event goes only to the group that matches its eventType. Each processor then checks the
 * event's exact runtime type in SuitableEvent. Removals requested during a dispatch are queued and
 * applied after the loop.
 */
using System.Collections.Generic;

public static class EventsSystem
{
	private static Dictionary<SystemEventType, List<BaseEventProcessor>> eventProccesors = new Dictionary<SystemEventType, List<BaseEventProcessor>>();

	private static List<BaseEventProcessor> listToRemove = new List<BaseEventProcessor>();

	/// <summary>
	/// Nothing stops the same processor from being added twice, in which case it handles each event
	/// twice.
	/// </summary>
	public static void AddProccessor(BaseEventProcessor _eventProcessor)
	{
		if (_eventProcessor == null)
		{
			return;
		}
		if (_eventProcessor.IsComplited)
		{
			Logger.Log(LogMode.Normal, LoggerLogType.Achievement, new object[]{
				"processor complited, skip = ",
				_eventProcessor.GetType()
			});
			return;
		}
		if (!eventProccesors.ContainsKey(_eventProcessor.processorType))
		{
			eventProccesors.Add(_eventProcessor.processorType, new List<BaseEventProcessor>());
		}
		eventProccesors[_eventProcessor.processorType].Add(_eventProcessor);
		Logger.Log(LogMode.Normal, LoggerLogType.Achievement, new object[]{
			"processor added = ",
			_eventProcessor.GetType()
		});
	}

	public static void RemoveProccessor(BaseEventProcessor _eventProcessor)
	{
		if (_eventProcessor == null)
		{
			Logger.Log(new object[]{
				"trying to remove NULL processor "
			});
		}
		else
		{
			listToRemove.Add(_eventProcessor);
		}
	}

	/// <summary>
	/// Completion callbacks run inside the foreach, so they must not add processors of the event's
	/// type. RemoveProccessor only queues, which keeps the list unchanged while it is enumerated.
	/// </summary>
	public static void ProccessEvent(BaseEvent _eventToProcces)
	{
		if (!eventProccesors.ContainsKey(_eventToProcces.eventType))
		{
			return;
		}
		List<BaseEventProcessor> list = eventProccesors[_eventToProcces.eventType];
		foreach (BaseEventProcessor item in list)
		{
			if (item != null && item.SuitableEvent(_eventToProcces))
			{
				item.ProccessEvent(_eventToProcces);
			}
		}
		DoRemoveProccessors();
		SendAnaliticsData(_eventToProcces);
	}

	public static void SendAnaliticsData(BaseEvent _eventToProcces)
	{
	}

	/// <summary>
	/// List.Remove drops the first matching entry and does nothing when the processor is absent.
	/// </summary>
	private static void DoRemoveProccessors()
	{
		foreach (BaseEventProcessor item in listToRemove)
		{
			if (eventProccesors.ContainsKey(item.processorType))
			{
				eventProccesors[item.processorType].Remove(item);
			}
			else
			{
				Logger.Log(new object[]{
					"trying to remove not added processor ",
					item.processorType
				});
			}
		}
		listToRemove.Clear();
	}
}
