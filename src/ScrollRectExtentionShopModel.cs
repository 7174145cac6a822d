/// <summary>
/// Scroll list of ShopItemModel shown by ShopItemCard.
/// </summary>
public class ScrollRectExtentionShopModel : ScrollRectExtention<ShopItemModel, ShopItemCard>
{
}
