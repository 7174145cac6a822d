/// <summary>
/// Character rarity from common to rarest (RARITY_0..3); TECHNICAL marks rewards that are no
/// character.
/// </summary>
public enum ActorRarity
{
    Basic,
    LowKey,
    Boujee,
    GOAT,
    TECHNICAL
}
