/// <summary>
/// Actor value an ability effect changes. Stored as int in abilities.json.
/// </summary>
public enum ActorModelCoeficientsType
{
    AttackDamage,
    AttackDelay,
    AttackDistance,
    AttackAngle,
    AttackAngleOffset,
    CriticalChancePercent,
    Speed,
    CurrentHealth,
    MaxHealth,
    Defence,
    HeadSpriteImage,
    BodySpriteImage,
    Transparency,
    AbilitiesEnabled
}
