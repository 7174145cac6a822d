/*
 * Groups serialized shop items by ShopItemType so that a category can be fetched directly.
 * ConvertToDictionary must run first, or GetShopCategory returns only empty lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ShopItemsCollection
{
    public List<ShopItemModel> ShopItems;

    private Dictionary<ShopType, List<ShopItemModel>> shopItemsByType;

    public void ConvertToDictionary()
    {
        // Rebuilds the lookup from scratch on each call. A null ShopItems list leaves it empty.
        shopItemsByType = new Dictionary<ShopType, List<ShopItemModel>>();
        if (ShopItems != null)
        {
            for (int i = 0; i < ShopItems.Count; i++)
            {
                AddShopItemToCategoryDictionary(ShopItems[i]);
            }
        }
    }

    private void AddShopItemToCategoryDictionary(ShopItemModel shopItemModel)
    {
        if (shopItemModel == null)
        {
            return;
        }

        // Items keep their list order within each category, and null entries have already been
        // skipped.
        if (!shopItemsByType.ContainsKey(shopItemModel.ShopItemType))
        {
            shopItemsByType[shopItemModel.ShopItemType] = new List<ShopItemModel>();
        }

        shopItemsByType[shopItemModel.ShopItemType].Add(shopItemModel);
    }

    public List<ShopItemModel> GetShopCategory(ShopType shopType)
    {
        if (shopItemsByType != null && shopItemsByType.ContainsKey(shopType))
        {
            // Returns the stored list itself, so a caller that changes it changes the category.
            return shopItemsByType[shopType];
        }

        return new List<ShopItemModel>();
    }
}
