namespace Scripts.Models.Settings.Parcels
{
    /// <summary>
    /// Location a parcel comes from; Undefined is the default.
    /// </summary>
    public enum ParcelOrigin
    {
        Undefined,
        Mall,
        Office,
        Festival
    }
}
