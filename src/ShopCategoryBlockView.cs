/*
 * Builds one shop category block. The first Show loads that shop type's items from the settings
 * provider, instantiates one card per item under the root transform and wires each card's buy
 * button to OnBuyClicked. It then hides the block if the category is empty and applies the current
 * orientation's grid layout. OnBuyClicked sends real-money items to the IAP flow and warns with
 * the missing amount when cash is short. Otherwise it processes the purchase, deducts the price,
 * posts an analytics event and saves local data.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using Scripts.Core.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopCategoryBlockView : MonoBehaviour
{
	[SerializeField]
	private GameObject shopItemPrefab;
	[SerializeField]
	private TextMeshProUGUI categoryName;
	[SerializeField]
	private ShopType shopType;
	[SerializeField]
	private GridLayoutGroup gridLayoutGroup;
	[SerializeField]
	private Image headerBackground;
	[SerializeField]
	private bool showHeaderBackground;
	[SerializeField]
	private RectTransform rootRectTransform;
	private List<ShopItemModel> categoryShopItems;
	/// <summary>
	/// Set on the first Show, so cards are instantiated only once per block and later Show calls do
	/// nothing.
	/// </summary>
	private bool generateBlolck;
	public void Show()
	{
		if (!this.generateBlolck)
		{
			this.generateBlolck = true;
			this.categoryShopItems = Singleton<SettingsProvider>.Instance.ShopCollection.GetShopCategory(this.shopType);
			this.categoryName.text = ShopItemModel.GetShopCategoryByShopType(this.shopType);
			this.headerBackground.enabled = this.showHeaderBackground;
			for (int i = 0; i < this.categoryShopItems.Count; i++)
			{
				ShopItemModel shopItemModel = this.categoryShopItems[i];
				GameObject cardObject = UnityEngine.Object.Instantiate<GameObject>(this.shopItemPrefab, this.rootRectTransform);
				ShopItemCard card = cardObject.GetComponent<ShopItemCard>();
				// An instantiated prefab without a ShopItemCard stays in the grid but is never
				// bound to a model or callback.
				if (card != null)
				{
					card.InvalidateModel(shopItemModel, 0f, 0f);
					card.InitElement(this.OnBuyClicked);
				}
			}
			// An empty category hides the whole block, header included, after the loop has created
			// no cards.
			if (this.categoryShopItems.Count == 0)
			{
				base.gameObject.SetActive(false);
			}
			this.OnChangeOrientation(UIRoot.Instance.CurrentOrientation);
		}
	}
	public void UpdateHeaderVisibility(bool visibility)
	{
		this.showHeaderBackground = visibility;
		this.headerBackground.enabled = this.showHeaderBackground;
	}
	public void OnChangeOrientation(Orientation _newOrientation)
	{
		// Portrait uses three columns with 60-unit side padding; any other orientation uses two
		// columns with 22. Top and bottom padding are 12 and 50 in both.
		this.gridLayoutGroup.constraintCount = ((_newOrientation != Orientation.Portrait) ? 2 : 3);
		this.gridLayoutGroup.padding = ((_newOrientation != Orientation.Portrait) ? new RectOffset(22, 22, 12, 50) : new RectOffset(60, 60, 12, 50));
	}
	public void OnBuyClicked(ShopItemModel shopItemModel)
	{
		Debug.LogFormat("item = {0}", new object[]
		{
			shopItemModel.Name
		});
		// Any price in cents sends the item down the store's IAP path; the cash checks below apply
		// only to items priced at zero cents.
		if (shopItemModel.PriceInCents > 0)
		{
			StoreManager.ProcessIAPPurchase(shopItemModel);
		}
		else if (!InventoryManager.HasCash(shopItemModel.PriceInCash))
		{
			// The popup text shows the cash still missing, computed from the price by
			// ExtraCashNeed.
			Cash cash = shopItemModel.PriceInCash.ExtraCashNeed();
			ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(string.Empty, LocalizationProvider.GetString(StringKey.NEED_MONEY, new object[]
			{
				Environment.NewLine,
				cash.ToString()
			}));
			confirmPopupPanel.AddDescriptionIcon("icon_desc_warning");
		}
		else
		{
			StoreManager.ProcessPurchase(shopItemModel);
			// Cash is removed after ProcessPurchase is called and before the analytics event is
			// built.
			Singleton<PlayerData>.Instance.DataModel.RemoveCash(shopItemModel.PriceInCash);
			int num = 0;
			int num2 = 0;
			// Ticket awards count toward eSportsTicketsBought only for eSport ticket types; other
			// ticket types report 0.
			if (shopItemModel.AwardType == ShopAwardType.Tickets)
			{
				TicketType ticketType = TicketModel.ParseTicketType(shopItemModel.AwardValue);
				num = ((!SquadCalc.IsESportTicket(ticketType)) ? 0 : shopItemModel.AwardAmount);
			}
			if (shopItemModel.AwardType == ShopAwardType.Parcels)
			{
				num2 = shopItemModel.AwardAmount;
			}
			// Coin and gem purchase fields are 0 unless the award type matches.
			// FirstIRLPurchaseFlag reads the saved pref and defaults to 1 when it is unset.
			PlayfabWrapper.PostCustomEvent("purchase_made", new Dictionary<string, object>
			{
				{
					"ItemID",
					shopItemModel.ID
				},
				{
					"CoinsSpent",
					shopItemModel.PriceInCash.Coins
				},
				{
					"GemsSpent",
					shopItemModel.PriceInCash.Gems
				},
				{
					"IRLSpent",
					shopItemModel.PriceInCents
				},
				{
					"CoinsPurchased",
					(shopItemModel.AwardType != ShopAwardType.Coins) ? 0 : shopItemModel.AwardAmount
				},
				{
					"GemsPurchased",
					(shopItemModel.AwardType != ShopAwardType.Gems) ? 0 : shopItemModel.AwardAmount
				},
				{
					"eSportsTicketsBought",
					num
				},
				{
					"ParcelsBought",
					num2
				},
				{
					"FirstIRLPurchaseFlag",
					PlayerPrefs.GetInt("!!firstPurchase", 1)
				}
			}, delegate(WriteEventResponse data)
			{
				Logger.Log(LogMode.Normal, LoggerLogType.GA, new object[]
				{
					"posted"
				});
			}, delegate(PlayFab.PlayFabError error)
			{
				Logger.Log(LogMode.Error, LoggerLogType.GA, new object[]
				{
					"post error ",
					error.ErrorMessage
				});
			});
			// Local data is saved after the deduction. The analytics callbacks only log success or
			// the error message.
			Singleton<PlayerData>.Instance.SaveLocalData();
		}
	}
}
