/*
 * Survival-time goal that counts one second per MapSecondPassedEvent and completes when the count
 * reaches the target.
 */
using UnityEngine;
using I2.Loc;

public class TimePassedProcessor : BaseEventProcessor
{
	private int secondsNeededToSurvive;

	private int secondsSurvived;

	public override string ShortDescription
	{
		get
		{
			return TimeUtil.StringTimeFromSecondsShort((float)secondsSurvived) + " / " + TimeUtil.StringTimeFromSecondsShort((float)secondsNeededToSurvive);
		}
	}

	public override string FullDescription
	{
		get
		{
			// Shows the time remaining: with 60 seconds needed and 45 survived, it formats 15.
			return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_SURVIVE_TIME, TimeUtil.StringTimeFromSeconds(secondsNeededToSurvive - secondsSurvived)));
		}
	}

	public TimePassedProcessor(int _valueNeeded, SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed)
		: base(_type, _eventComplited, _eventFailed)
	{
		secondsNeededToSurvive = _valueNeeded;
		secondsSurvived = 0;
	}

	public override bool SuitableEvent(BaseEvent eventToProcess)
	{
		return eventToProcess.GetType() == typeof(MapSecondPassedEvent);
	}

	/// <summary>
	/// The event carries no data, so each matching event adds exactly one; with a target of 60, the
	/// sixtieth event completes the goal.
	/// </summary>
	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		secondsSurvived++;
		if (secondsSurvived >= secondsNeededToSurvive)
		{
			EventComplited();
		}
	}
}
