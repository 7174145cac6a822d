/// <summary>
/// Shop category. No member is named in code: the values are the ints set on each
/// ShopCategoryBlockView and in shop.json, and the label key is SHOP_CATEGORY_<int>.
/// </summary>
public enum ShopType
{
}
