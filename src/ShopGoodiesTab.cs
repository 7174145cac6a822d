/*
 * Goodies tab whose item list is always a new, empty list.
 */
using System.Collections.Generic;

public class ShopGoodiesTab : BaseShopTab
{
	public override List<ShopItemModel> GetItemsList()
	{
		return new List<ShopItemModel>();
	}
}
