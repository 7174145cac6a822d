/// <summary>
/// Carries a single float damage value set at construction.
/// </summary>
public class DamageDealEvent : BaseEvent
{
	public float DamageDeal
	{
		get;
		set;
	}

	public DamageDealEvent(float _damage)
	{
		DamageDeal = _damage;
	}
}
