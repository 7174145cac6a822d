/// <summary>
/// How a damagable found in range was reached: by the hit itself or by its splash.
/// </summary>
public enum AttackType
{
    Direct,
    Splash
}
