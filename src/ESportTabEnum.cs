/// <summary>
/// Esport tab, one per rarity tier; level restrictions name it.
/// </summary>
public enum ESportTabEnum
{
    Basic,
    LowKey,
    Boujee,
    Goat
}
