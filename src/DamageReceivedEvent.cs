/// <summary>
/// Carries the damage amount and the attacking actor; both can be set only within this assembly.
/// </summary>
public class DamageReceivedEvent : BaseEvent
{
	public float DealedDamage
	{
		get;
		internal set;
	}

	public BaseActor Attacker
	{
		get;
		internal set;
	}

	public DamageReceivedEvent(float _damage, BaseActor _attacker)
	{
		DealedDamage = _damage;
		Attacker = _attacker;
	}
}
