/// <summary>
/// How an ability effect applies its value. Stored as int in abilities.json.
/// </summary>
public enum ActorModelCoeficientsApplpayerType
{
    Add,
    Multyply,
    SetValue
}
