/// <summary>
/// Carries a coin amount that CoinValueCollectedProcessor adds to its running total.
/// </summary>
public class CoinCollectedEvent : BaseEvent
{
	public int CoinsAmount
	{
		get;
		internal set;
	}

	public CoinCollectedEvent(int amount)
	{
		CoinsAmount = amount;
	}
}
