/// <summary>
/// What a shop item gives. Stored as int in shop.json (Coins 0, Gems 1, Parcel 2, Tickets 4);
/// Parcel and Parcels are one value.
/// </summary>
public enum ShopAwardType
{
    Coins,
    Gems,
    Parcel,
    Parcels = Parcel,
    Tickets = 4
}
