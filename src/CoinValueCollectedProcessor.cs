/*
 * Counts coins picked up toward a target and signals completion once the running total reaches it.
 */
using I2.Loc;

public class CoinValueCollectedProcessor : BaseEventProcessor
{
	protected int valueNeededToCollect;

	protected int valueNeededCollected;

	public override string ShortDescription
	{
		get
		{
			return valueNeededCollected + " / " + valueNeededToCollect;
		}
	}

	public override string FullDescription
	{
		get
		{
			return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_COLLECT_COINS, valueNeededCollected, valueNeededToCollect));
		}
	}

	public CoinValueCollectedProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed)
		: base(_type, _eventComplited, _eventFailed)
	{
		valueNeededToCollect = _valueNeededToCollect;
	}

	/// <summary>
	/// The cast throws for any other event type, so this needs a prior true SuitableEvent. Amounts
	/// are summed rather than counted: with a target of 100, pickups of 60 and 50 give 110 and
	/// complete on the second, and ShortDescription then reads "110 / 100".
	/// </summary>
	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		CoinCollectedEvent coinCollectedEvent = (CoinCollectedEvent)eventToProcess;
		valueNeededCollected += coinCollectedEvent.CoinsAmount;
		if (valueNeededCollected >= valueNeededToCollect)
		{
			EventComplited();
		}
	}

	public override bool SuitableEvent(BaseEvent eventToProcess)
	{
		return eventToProcess.GetType() == typeof(CoinCollectedEvent);
	}
}
