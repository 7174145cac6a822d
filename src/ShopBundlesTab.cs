/*
 * Shows shop items in a paged scroll with arrow navigation and handles purchases, with subclasses
 * supplying the items. Show subscribes the arrows and builds the UI from GetItemsList, Hide
 * unsubscribes, and orientation changes re-page the scroll only while the tab is shown.
 * OnBuyClicked sends real-money items to IAP; otherwise it checks cash, processes the purchase,
 * deducts cash, posts analytics and saves. ShopBundlesTab first shows an empty list, then rebuilds
 * the UI from a PlayFab store whose items carry their shop data as CustomData JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Types;
using PlayFab.ClientModels;
using PlayFab;

public abstract class BaseShopTab : BaseTabPanel
{
    /// <summary>
    /// Items per page: 3 in landscape, 4 in portrait.
    /// </summary>
    protected const int ITEM_PER_PAGE_HORIZONTAL = 3;
    protected const int ITEM_PER_PAGE_VERICAL = 4;

    [SerializeField]
    protected Button leftScrollArrow;
    [SerializeField]
    protected Button rightScrollArrow;

    [SerializeField]
    protected HorizontalScrollSnap horizontalScrollSnap;
    [SerializeField]
    protected ScrollRectExtentionShopModel shopItemScroll;

    List<ShopItemModel> items;

    /// <summary>
    /// Orientation changes are ignored while this is false.
    /// </summary>
    bool tabActive;

    public abstract List<ShopItemModel> GetItemsList();

    /// <summary>
    /// Removing the listeners added in Show keeps repeated Show calls from stacking duplicate arrow
    /// handlers.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        tabActive = false;
        leftScrollArrow.onClick.RemoveListener(OnPrevElementClicked);
        rightScrollArrow.onClick.RemoveListener(OnNextElementClicked);
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);
        tabActive = true;
        leftScrollArrow.onClick.AddListener(OnPrevElementClicked);
        rightScrollArrow.onClick.AddListener(OnNextElementClicked);
        InitUI(GetItemsList());
    }

    /// <summary>
    /// Page settings are applied before the models are laid out, cards receive the buy callback
    /// only after they exist, and the page count is computed last from the new items.
    /// </summary>
    protected void InitUI(List<ShopItemModel> _items)
    {
        items = _items;
        SetupScrollRect(UIRoot.Instance.CurrentOrientation);
        shopItemScroll.SetupListOfModels(items);
        List<ShopItemCard> shopUIElements = shopItemScroll.UIElementList;
        for (int i = 0; i < shopUIElements.Count; i++)
        {
            ShopItemCard card = shopUIElements[i];
            card.InitElement(OnBuyClicked);
        }
        SetupHorizontalSnap(UIRoot.Instance.CurrentOrientation);
    }

    void OnPrevElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        horizontalScrollSnap.PreviousScreen();
    }

    void OnNextElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        horizontalScrollSnap.NextScreen();
    }

    /// <summary>
    /// Items with a real-money price return right after handing off to IAP, skipping the cash
    /// check, deduction and analytics below.
    /// </summary>
    public void OnBuyClicked(ShopItemModel shopItemModel)
    {
        Debug.LogFormat("item = {0}", shopItemModel.Name);
        if (shopItemModel.PriceInCents > 0)
        {
            StoreManager.ProcessIAPPurchase(shopItemModel);
            return;
        }

        if (!InventoryManager.HasCash(shopItemModel.PriceInCash))
        {
            MainController.ShowConfirmPopup(StringKey.NOT_ENOUGH_COINS_TITLE, StringKey.NOT_ENOUGH_COINS_DESCRIPTION);
            return;
        }

        StoreManager.ProcessPurchase(shopItemModel);
        Singleton<PlayerData>.Instance.DataModel.RemoveCash(shopItemModel.PriceInCash);

        // Only e-sports tickets count toward eSportsTicketsBought; other ticket types report 0.
        int eSportsTicketsBought = 0;
        int parcelsBought = 0;
        if (shopItemModel.AwardType == ShopAwardType.Tickets)
        {
            TicketType ticketType = TicketModel.ParseTicketType(shopItemModel.AwardValue);
            if (SquadCalc.IsESportTicket(ticketType))
                eSportsTicketsBought = shopItemModel.AwardAmount;
        }
        if (shopItemModel.AwardType == ShopAwardType.Parcels)
        {
            parcelsBought = shopItemModel.AwardAmount;
        }

        string gaEventName = "purchase_made";
        Dictionary<string, object> gaEventParams = new Dictionary<string, object>()
        {
            {"ItemID", shopItemModel.ID},
            {"CoinsSpent", shopItemModel.PriceInCash.Coins},
            {"GemsSpent", shopItemModel.PriceInCash.Gems},
            {"IRLSpent", shopItemModel.PriceInCents},
            {"CoinsPurchased", shopItemModel.AwardType == ShopAwardType.Coins ? shopItemModel.AwardAmount : 0},
            {"GemsPurchased", shopItemModel.AwardType == ShopAwardType.Gems ? shopItemModel.AwardAmount : 0},
            {"eSportsTicketsBought", eSportsTicketsBought},
            {"ParcelsBought", parcelsBought},
            {"FirstIRLPurchaseFlag", PlayerPrefs.GetInt("!!firstPurchase", 1)}
        };

        // Posted to PlayFab as a custom event; both callbacks only log.
        PlayfabWrapper.PostCustomEvent(gaEventName, gaEventParams, delegate (WriteEventResponse data)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, new object[]
            {
                "posted"
            });
        }, delegate (PlayFab.PlayFabError error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GA, new object[]
            {
                "post error ",
                error.ErrorMessage
            });
        });

        Singleton<PlayerData>.Instance.SaveLocalData();
    }

    public override void OnOrientationChange(Orientation _newOrientation)
    {
        if (tabActive)
        {
            SetupScrollRect(_newOrientation);
            SetupHorizontalSnap(_newOrientation);
        }
    }

    private void SetupScrollRect(Orientation _orientation)
    {
        if (_orientation == Orientation.Landscape)
        {
            shopItemScroll.PageElements = ITEM_PER_PAGE_HORIZONTAL;
            shopItemScroll.UsePageGrid = false;
        }
        else
        {
            shopItemScroll.PageElements = ITEM_PER_PAGE_VERICAL;
            shopItemScroll.UsePageGrid = true;
        }
    }

    /// <summary>
    /// Pages are rounded up, so 7 items give ceil(7/3) = 3 pages in landscape and ceil(7/4) = 2 in
    /// portrait; with no items set, the snap is not initialized.
    /// </summary>
    private void SetupHorizontalSnap(Orientation _orientation)
    {
        if (items != null)
        {
            int pageCount = 0;

            if (_orientation == Orientation.Landscape)
            {
                pageCount = Mathf.CeilToInt(items.Count / (float)ITEM_PER_PAGE_HORIZONTAL);
            }
            else
            {
                pageCount = Mathf.CeilToInt(items.Count / (float)ITEM_PER_PAGE_VERICAL);
            }

            horizontalScrollSnap.Init(pageCount);
        }
    }
}

public class ShopBundlesTab : BaseShopTab
{
    /// <summary>
    /// base.Show builds the UI from the empty GetItemsList result, then LoadDelayed rebuilds it
    /// when the store response arrives.
    /// </summary>
    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);
        this.LoadDelayed();
    }

    public override List<ShopItemModel> GetItemsList()
    {
        return new List<ShopItemModel>();
    }

    public void LoadDelayed()
    {
        // On error only the PlayFab error is logged, leaving the empty list on screen.
        PlayfabWrapper.GetStore("Test", delegate (GetStoreItemsResult _responce)
        {
            List<ShopItemModel> list = new List<ShopItemModel>();
            foreach (StoreItem storeItem in _responce.Store)
            {
                ShopItemModel shopItem = TryParseTimeModel(storeItem.CustomData.ToString());
                if (shopItem != null)
                {
                    list.Add(shopItem);
                }
            }
            InitUI(list);
        }, delegate (PlayFabError _err)
        {
            Debug.LogError(_err);
        });
    }

    /// <summary>
    /// Returns null and logs the stack trace when the JSON cannot be parsed, and the caller then
    /// skips that store item.
    /// </summary>
    ShopItemModel TryParseTimeModel(string json)
    {
        ShopItemModel res = null;

        try
        {
            res = JsonUtility.FromJson<ShopItemModel>(json);
        }
        catch (System.Exception e)
        {
            Logger.LogError(e.StackTrace);
        }

        return res;
    }
}
