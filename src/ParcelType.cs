/// <summary>
/// Parcel grade, Cardboard (the default) to Golden.
/// </summary>
public enum ParcelType
{
    Cardboard,
    Wooden,
    Steel,
    Golden
}
