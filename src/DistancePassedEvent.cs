/// <summary>
/// Carries a float distance value set when the event is built.
/// </summary>
public class DistancePassedEvent : BaseEvent
{
	public float DistancePassed
	{
		get;
		set;
	}

	public DistancePassedEvent(float _distance)
	{
		DistancePassed = _distance;
	}
}
