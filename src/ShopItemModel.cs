/*
 * Describes one shop entry and derives its display price, sprite and category label. Real-money
 * prices come from PriceInCents. When that is zero or less, Price shows the Cash price instead.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemModel
{
    private const string DEFAULT_SPRITE_NAME = "shop_item_placeholder";
    
    public string AndroidBundleID;
    public string IOSBundleID;
    public string ID;
    public string SpriteName;
    public Cash PriceInCash;
    public int PriceInCents;
    public string Name;
    public string Description;
    public ShopType ShopItemType;
    public ShopAwardType AwardType;
    public string AwardValue;
    public int AwardAmount;
    public string ExternalSpriteName = string.Empty;
 
    /// <summary>
    /// Always returns the Android bundle ID.
    /// </summary>
    public string BundleID { get { return AndroidBundleID; } }
    
    public string PriceUSD
    {
        get
        {
            // 499 cents gives '4.99', with the decimal separator of the current culture. Zero or
            // less gives '0.0'.
            if (PriceInCents > 0)
            {
                return (PriceInCents / 100.0f).ToString("F2");
            }

            return "0.0";
        }
    }

    public string Price
    {
        get
        {
            if (PriceInCents > 0)
            {
                // The 'C' format uses the current culture's currency symbol.
                return ((PriceInCents / 100.0f)).ToString("C");
            }

            return PriceInCash.ToString();
        }
    }

    public Sprite Sprite 
    {
        get
        {
            var sprite = ResourcesManager.GetSprite(SpriteName);
            // Falls back to the placeholder sprite when the named sprite is not found.
            if (sprite == null)
            {
                sprite = ResourcesManager.GetSprite(DEFAULT_SPRITE_NAME);
            }

            return sprite;
        }
    }

    public static string GetShopCategoryByShopType(ShopType shopType)
    {
        // Appends the numeric value of shopType to the category key before the localization
        // lookup.
        return LocalizationProvider.GetString(StringKey.SHOP_CATEGORY_ + ((int)shopType).ToString());
    }
}
