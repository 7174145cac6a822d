/*
 * Connects Unity IAP to the shop settings. Init registers each priced shop item as a consumable
 * product and starts initialization; OnInitialized keeps the store controller and the localized
 * prices. ProcessPurchase(string) starts a purchase, and the IStoreListener callbacks validate
 * receipts or report failures. A validated receipt is matched to its shop item by BundleID, and
 * the static ProcessPurchase grants coins, gems, parcels or tickets to PlayerData and saves it.
 * Init needs SettingsProvider's ShopCollection loaded, and purchases can start only after
 * OnInitialized has stored the controller.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.Core.Types;
using Scripts.Services.AppsFlyer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class StoreManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set to 0 in PlayerPrefs, through the same literal, after each receipt handled in
    /// ProcessPurchase(PurchaseEventArgs).
    /// </summary>
    public const string FIRST_PURCHASE_KEY = "!!firstPurchase";

    public static StoreManager Instance;

    private IStoreController controller;

    private CrossPlatformValidator validator;

    /// <summary>
    /// Maps product id to the store's localized price text, only for products available to
    /// purchase. Init clears it before each initialization because OnInitialized uses Add, which
    /// throws on a repeated id.
    /// </summary>
    public Dictionary<string, string> localizaedPrices = new Dictionary<string, string>();

    /// <summary>
    /// Keeps the first instance alive across scene loads. Any later instance destroys its own
    /// GameObject before touching Instance.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Object.Destroy(base.gameObject);
            return;
        }
        Object.DontDestroyOnLoad(this);
        Instance = this;
    }

    public void Init()
    {
        localizaedPrices.Clear();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ShopItemModel shopItem in Singleton<SettingsProvider>.Instance.ShopCollection.ShopItems)
        {
            // Only items priced above zero become store products. BundleID is the shared product
            // id, and the Android and iOS ids map it to each store.
            if (shopItem.PriceInCents > 0)
            {
                builder.AddProduct(shopItem.BundleID, ProductType.Consumable, new IDs
                {
                    {
                        shopItem.AndroidBundleID,
                        "GooglePlay"
                    },
                    {
                        shopItem.IOSBundleID,
                        "AppleAppStore"
                    }
                });
            }
        }
        // Receipts are checked against the tangle data and the app's own identifier.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), Application.identifier);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Only logs until OnInitialized has stored a controller.
    /// </summary>
    public void ProcessPurchase(string productId)
    {
        if (controller == null)
        {
            Debug.Log("store not inited");
            return;
        }
        Debug.Log("init purchase");
        controller.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        foreach (Product item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                localizaedPrices.Add(item.definition.id, item.metadata.localizedPriceString);
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// One purchase may carry several receipts, and each is matched to a shop item and rewarded. A
    /// receipt that fails validation throws IAPSecurityException and grants nothing. Complete is
    /// returned on both paths, so the store treats the transaction as finished either way.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        try
        {
            IPurchaseReceipt[] array = validator.Validate(e.purchasedProduct.receipt);
            IPurchaseReceipt[] array2 = array;
            foreach (IPurchaseReceipt purchaseReceipt in array2)
            {
                Debug.Log(purchaseReceipt.productID);
                Debug.Log(purchaseReceipt.purchaseDate);
                Debug.Log(purchaseReceipt.transactionID);
                ShopItemModel shopItemModel = Singleton<SettingsProvider>.Instance.ShopCollection.ShopItems.FirstOrDefault((ShopItemModel s) => s.BundleID.Equals(purchaseReceipt.productID));
                if (shopItemModel != null)
                {
                    AppsFlyerService.MonetizationComplete(shopItemModel);
                    // Resolves to the static overload, which grants the reward and saves
                    // PlayerData.
                    ProcessPurchase(shopItemModel);
                }
                else
                {
                    MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.BAD_PURCHASE_TITLE), LocalizationProvider.GetString(StringKey.BAD_PURCHASE_DESCRIPTION, purchaseReceipt.productID));
                }
                PlayerPrefs.SetInt("!!firstPurchase", 0);
                PlayerPrefs.Save();
            }
        }
        catch (IAPSecurityException ex)
        {
            Debug.Log("Invalid receipt, not unlocking content. " + ex);
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Maps the failure reason to a localized message. A reason missing from the table keeps the
    /// unknown-error text.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        string text = LocalizationProvider.GetString(StringKey.SHOP_ERROR_UNKNOWN);
        Dictionary<PurchaseFailureReason, StringKey> dictionary = new Dictionary<PurchaseFailureReason, StringKey>
        {
            {
                PurchaseFailureReason.UserCancelled,
                StringKey.SHOP_PURCHASE_CANCELLED
            },
            {
                PurchaseFailureReason.PurchasingUnavailable,
                StringKey.SHOP_PURCHASE_UNAVAILABLE
            },
            {
                PurchaseFailureReason.DuplicateTransaction,
                StringKey.SHOP_DUPLICATE_TRANSACTION
            },
            {
                PurchaseFailureReason.ExistingPurchasePending,
                StringKey.SHOP_EXISTING_PENDING
            },
            {
                PurchaseFailureReason.PaymentDeclined,
                StringKey.SHOP_PAYMENT_DECLINED
            },
            {
                PurchaseFailureReason.ProductUnavailable,
                StringKey.SHOP_PRODUCT_UNAVAILABLE
            },
            {
                PurchaseFailureReason.SignatureInvalid,
                StringKey.SHOP_SIGNATURE_INVALID
            },
            {
                PurchaseFailureReason.Unknown,
                StringKey.SHOP_ERROR_UNKNOWN
            }
        };
        if (dictionary.ContainsKey(p))
        {
            text = LocalizationProvider.GetString(dictionary[p]);
        }
        MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.FAILED_PURCHASE_TITLE), text);
    }

    /// <summary>
    /// Shows the success popup and saves PlayerData only for the four handled award types. Any
    /// other type shows an error popup and returns before saving.
    /// </summary>
    public static void ProcessPurchase(ShopItemModel shopItemModel)
    {
        switch (shopItemModel.AwardType)
        {
            case ShopAwardType.Coins:
                ProcessCoinsPurchase(shopItemModel);
                break;
            case ShopAwardType.Gems:
                ProcessGemsPurchase(shopItemModel);
                break;
            case ShopAwardType.Parcel:
                ProcessParcelsPurchase(shopItemModel);
                break;
            case ShopAwardType.Tickets:
                ProcessTicketsPurchase(shopItemModel);
                break;
            default:
                MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.STORE_INCORRECT_AWARD_TYPE_TITLE), LocalizationProvider.GetString(StringKey.STORE_INCORRECT_AWARD_TYPE_DESCRIPTION, shopItemModel.AwardType));
                return;
        }
        MainController.ShowConfirmPopup(StringKey.STORE_PURCHASE_OK_TITLE, StringKey.STORE_PURCHASE_OK_DESCRIPTION);
        Singleton<PlayerData>.Instance.SaveLocalData();
    }

    /// <summary>
    /// Starts the store purchase through the instance. The reward is granted later in
    /// ProcessPurchase(PurchaseEventArgs), not here.
    /// </summary>
    public static void ProcessIAPPurchase(ShopItemModel shopItemModel)
    {
        StoreManager.Instance.ProcessPurchase(shopItemModel.BundleID);
        AppsFlyerService.MonetizationAttempted(shopItemModel);
    }

    private static void ProcessCoinsPurchase(ShopItemModel shopItemModel)
    {
        // The reported balance is computed before AddCash. With 100 coins and an award of 50, 150
        // is reported and then 50 is added. Coins go in the first Cash argument.
        AppsFlyerService.CoinsPurchased(shopItemModel, Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.Cash.coins + shopItemModel.AwardAmount);
        Singleton<PlayerData>.Instance.DataModel.AddCash(new Cash(shopItemModel.AwardAmount, 0), AddRewardReason.InAppPurchase);
    }

    private static void ProcessGemsPurchase(ShopItemModel shopItemModel)
    {
        // Same order as coins, with the award placed in the second Cash argument.
        AppsFlyerService.GemPurchased(shopItemModel, Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.Cash.gems + shopItemModel.AwardAmount);
        Singleton<PlayerData>.Instance.DataModel.AddCash(new Cash(0, shopItemModel.AwardAmount), AddRewardReason.InAppPurchase);
    }

    private static void ProcessParcelsPurchase(ShopItemModel shopItemModel)
    {
        Singleton<PlayerData>.Instance.DataModel.Parcels.Add(shopItemModel.AwardValue, AddRewardReason.InAppPurchase, shopItemModel.AwardAmount, true);
    }

    private static void ProcessTicketsPurchase(ShopItemModel shopItemModel)
    {
        // An AwardValue that is not a ticket type logs an error and grants no tickets.
        TicketType ticketType = TicketModel.ParseTicketType(shopItemModel.AwardValue);
        if (ticketType == TicketType.FailedToParse)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup ", shopItemModel.AwardValue, " is not ticket type");
            return;
        }
        Singleton<PlayerData>.Instance.DataModel.Tickets.AddTickets(ticketType, shopItemModel.AwardAmount);
    }
}
