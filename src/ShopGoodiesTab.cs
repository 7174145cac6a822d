using System.Collections.Generic;

/// <summary>
/// Shop tab whose item list is always empty.
/// </summary>
public class ShopGoodiesTab : BaseShopTab
{
	public override List<ShopItemModel> GetItemsList()
	{
		List<ShopItemModel> list = new List<ShopItemModel>();
		return list;
	}
}
