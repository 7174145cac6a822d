/// <summary>
/// Shop tab to open.
/// </summary>
public enum ShopTabEnum
{
    GoodiesTab,
    ParcelTab
}
