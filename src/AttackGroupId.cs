/// <summary>
/// Side of a fighter: a damagable of the attacker's own group is never hit; None is hit by all.
/// </summary>
public enum AttackGroupId
{
    None,
    Enemies,
    Player
}
