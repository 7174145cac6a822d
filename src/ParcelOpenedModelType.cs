/// <summary>
/// Kind of item found in an opened parcel; ERROR for one that could not be read.
/// </summary>
public enum ParcelOpenedModelType
{
    Characters,
    Coins,
    Gems,
    Tickets,
    ERROR
}
