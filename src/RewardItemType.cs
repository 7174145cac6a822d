/// <summary>
/// Kind of reward icon that animates into the wallet.
/// </summary>
public enum RewardItemType
{
    Coins,
    Gems,
    Parcels,
    Tickets,
    Xp
}
