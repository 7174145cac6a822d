/*
 * Fills a fixed list of inventory slot views with parcels, eSport tickets, coins and gems, in that
 * order, reading counts from the shared player data. UpdateUI rebuilds each slot's sprite, text
 * and click callback and records which view holds each resource. UpdateCounters changes only the
 * counts and relies on those recorded views. On enable the panel rebuilds and subscribes to wallet
 * and parcel-count events, and it unsubscribes on disable. The parcel slot opens the first parcel
 * or offers the shop; the other slots open the shop.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using UnityEngine;

public class SubInventoryPanel : MonoBehaviour
{
	[SerializeField]
	private Sprite[] ticketsSprite;
	[SerializeField]
	private Sprite dollarsSprite;
	[SerializeField]
	private Sprite gemSprite;
	[SerializeField]
	private Sprite parcelSprite;
	[SerializeField]
	private int visibleElements;
	[SerializeField]
	private List<SubInventoryElementView> uiElementList;
	/// <summary>
	/// Flipped by the up/down button and cleared by ForceHidePanel; both rebuild the slots after
	/// changing it.
	/// </summary>
	private bool isOpen;
	/// <summary>
	/// Index of the next slot AddSubElement fills; UpdateUI resets it to 0 so each rebuild starts
	/// from the first slot.
	/// </summary>
	private int counter;
	public SubInventoryElementView parcelsModelView;
	private SubInventoryElementView ticketsModelView;
	private SubInventoryElementView coinsModelView;
	private SubInventoryElementView gemsModelView;

	private void Awake()
	{
		this.isOpen = false;
		this.UpdateUI(AddRewardReason.Undeffined);
	}
	public void OnEnable()
	{
		this.UpdateUI(AddRewardReason.Undeffined);
		// Wallet changes only refresh counts, while parcel-count changes rebuild every slot.
		PlayerDataModel.WalletUpdateEvent += this.UpdateCache;
		PlayerParcelsKeeper.OnParcelCountChanged += this.UpdateUI;
	}
	public void OnDisable()
	{
		PlayerDataModel.WalletUpdateEvent -= this.UpdateCache;
		PlayerParcelsKeeper.OnParcelCountChanged -= this.UpdateUI;
	}
	public void ForceHidePanel()
	{
		if (!this.isOpen)
		{
			return;
		}
		this.isOpen = false;
		this.UpdateUI(AddRewardReason.Undeffined);
	}
	public void OnUpDownButtonClick()
	{
		this.isOpen = !this.isOpen;
		SoundsPlayer.Instance.OnButtonClick();
		this.UpdateUI(AddRewardReason.Undeffined);
	}
	/// <summary>
	/// Needs UpdateUI to have run first, because the view fields are set there; with fewer than
	/// four slots, some of those fields are null.
	/// </summary>
	public void UpdateCounters()
	{
		this.parcelsModelView.UpdateCount(Singleton<PlayerData>.Instance.DataModel.Parcels.Count);
		this.ticketsModelView.UpdateCount(Singleton<PlayerData>.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1));
		this.coinsModelView.UpdateCount(Singleton<PlayerData>.Instance.DataModel.Cash.Coins);
		this.gemsModelView.UpdateCount(Singleton<PlayerData>.Instance.DataModel.Cash.Gems);
	}
	private void UpdateCache(Cash _cashResponse, PlayerTicketsKeeper ticketsKeeper)
	{
		this.UpdateCounters();
	}
	private void UpdateUI(AddRewardReason reason)
	{
		this.counter = 0;
		this.parcelsModelView = this.AddSubElement(this.parcelSprite, Singleton<PlayerData>.Instance.DataModel.Parcels.Count.ToString(), this.OnParcelElementClick);
		this.ticketsModelView = this.AddSubElement(this.ticketsSprite[7], Singleton<PlayerData>.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1).ToString(), this.OnPlusElementClick);
		this.coinsModelView = this.AddSubElement(this.dollarsSprite, Singleton<PlayerData>.Instance.DataModel.Cash.Coins.ToString(), this.OnPlusElementClick);
		this.gemsModelView = this.AddSubElement(this.gemSprite, Singleton<PlayerData>.Instance.DataModel.Cash.Gems.ToString(), this.OnPlusElementClick);
	}
	private SubInventoryElementView AddSubElement(Sprite _sprite, string _text, Callbacks.EmptyCallback _onElementClick = null)
	{
		SubElementModel subElementModel = new SubElementModel
		{
			ElementSprite = _sprite,
			ElementCountText = _text,
			OnElementClickCallback = _onElementClick,
			Odd = false
		};
		SubInventoryElementView result = null;
		// When there are fewer slots than resources, the extra resources are skipped and null is
		// returned. The counter still advances, so later resources keep their positions. For
		// example, with three slots, gems fall at index 3 and get null.
		if (this.counter < this.uiElementList.Count)
		{
			this.uiElementList[this.counter].Init(subElementModel);
			result = this.uiElementList[this.counter];
		}
		this.counter++;
		return result;
	}
	public void OnParcelElementClick()
	{
		// With no parcels, a confirm popup offers to open the shop, and cancel does nothing.
		if (Singleton<PlayerData>.Instance.DataModel.Parcels.Count == 0)
		{
			SoundsPlayer.Instance.OnButtonClick();
			MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.INVENTORY_NO_PARCELS_TO_OPEN_TITLE), LocalizationProvider.GetString(StringKey.INVENTORY_NO_PARCELS_TO_OPEN_DESCRIPTION), delegate
			{
				ScreenController.Instance.Show<ShopPanel>(true);
			}, LocalizationProvider.GetString(StringKey.GO_TO_SHOP), delegate
			{
			}, LocalizationProvider.GetString(StringKey.CANCEL));
		}
		else
		{
			// Otherwise the first parcel opens in the parcel panel.
			ParcelModel first = Singleton<PlayerData>.Instance.DataModel.Parcels.GetFirst();
			ScreenController.Instance.Show<ParcelOpenPanel>(true).Init(first, null, null);
		}
	}
	private void OnPlusElementClick()
	{
		ScreenController.Instance.Show<ShopPanel>(true).Init(ShopTabEnum.GoodiesTab);
	}
}
