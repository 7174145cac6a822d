/*
 * Builds a row of reward icons with counts from an AwardModel and hands each row's fly item to a
 * shared fly container. Init stores the model and calls CreateUI, which clears the container and
 * adds rows for coins, gems, parcels, tickets and experience. Each row goes through
 * AddAwardElement, which clones objectToClone under rewardRectTransformObject. ClaimRewards only
 * forwards to the container, so it relies on the fly items registered while CreateUI built the
 * rows.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Utils;
using UnityEngine;

public class AwardView : MonoBehaviour
{
	[SerializeField]
	private RectTransform rewardRectTransformObject;
	[SerializeField]
	private GameObject objectToClone;
	[SerializeField]
	private Scripts.UI.Rewards.Fly.FlyItemsContainerView flyItemsContainer;

	private AwardModel awardModel;

	/// <summary>
	/// Setups this instance.
	/// </summary>
	public void Init(AwardModel award)
	{
		awardModel = award;
		CreateUI();
	}

	public void CreateUI()
	{
		// The container is cleared before the new rows register their fly items with it.
		if (flyItemsContainer != null)
		{
			flyItemsContainer.Clear();
		}

		if (awardModel != null)
		{
			// This call order fixes the on-screen order: coins, gems, parcels, tickets, then
			// experience.
			AddCoins(awardModel.coinsAward);
			AddGems(awardModel.gemsAward);
			AddParcels(awardModel.parcels);
			AddTickets(awardModel.tickets);
			AddXp(awardModel.xp);
		}
	}

	public void ClaimRewards(Action onComplete)
	{
		// Without an assigned fly container nothing happens and onComplete is never invoked.
		if (flyItemsContainer != null)
		{
			flyItemsContainer.ClaimReward(onComplete);
		}
	}

	private void AddXp(int xpCount)
	{
		// Zero or negative amounts add no row; coins and gems follow the same rule.
		if (xpCount > 0)
		{
			Sprite elementSprite = ResourcesManager.GetRewardSprite("Xp");
			Sprite rewardSprite = ResourcesManager.GetAnimatedRewardSprite("Xp");
			AddAwardElement(RewardItemType.Xp, elementSprite, rewardSprite, xpCount);
		}
	}

	private void AddCoins(int coinsCount)
	{
		if (coinsCount > 0)
		{
			Sprite elementSprite = ResourcesManager.GetRewardSprite("Coins");
			Sprite rewardSprite = ResourcesManager.GetAnimatedRewardSprite("Coins");
			AddAwardElement(RewardItemType.Coins, elementSprite, rewardSprite, coinsCount);
		}
	}

	private void AddGems(int gemsCount)
	{
		if (gemsCount > 0)
		{
			Sprite elementSprite = ResourcesManager.GetRewardSprite("Gems");
			Sprite rewardSprite = ResourcesManager.GetAnimatedRewardSprite("Gems");
			AddAwardElement(RewardItemType.Gems, elementSprite, rewardSprite, gemsCount);
		}
	}

	private void AddParcels(List<ParcelModel> parcels)
	{
		// Each dictionary entry becomes one row, using its sprite for both the icon and the fly
		// sprite and its value as the count, so two entries give two parcel rows.
		Dictionary<Sprite, int> packedParcelsByType = ParcelsUtils.PackParcelSpritesByType(parcels);

		foreach (var parcelData in packedParcelsByType)
		{
			AddAwardElement(RewardItemType.Parcels, parcelData.Key, parcelData.Key, parcelData.Value);
		}
	}

	private void AddTickets(List<TicketModel> ticketsModel)
	{
		if (ticketsModel != null)
		{
			// Each ticket model gets its own row, so tickets with counts 3 and 5 give two rows,
			// not one row of 8.
			for (int i = 0; i < ticketsModel.Count; ++i)
			{
				AddTicket(ticketsModel[i]);
			}
		}
	}

	private void AddTicket(TicketModel ticketModel)
	{
		if (ticketModel != null && ticketModel.Count > 0)
		{
			Sprite elementSprite = ResourcesManager.GetRewardSprite("Ticket");
			Sprite rewardSprite = ResourcesManager.GetAnimatedRewardSprite("Ticket");
			AddAwardElement(RewardItemType.Tickets, elementSprite, rewardSprite, ticketModel.Count);
		}
	}

	private SubInventoryElementView AddAwardElement(RewardItemType type, Sprite elementSprite, Sprite rewardSprite, int count, Callbacks.EmptyCallback onElementClick = null)
	{
		GameObject rowObject = Instantiate<GameObject>(objectToClone, rewardRectTransformObject);

		// The clone is activated explicitly so the row shows even when the template is kept
		// inactive.
		rowObject.SetActive(true);

		SubInventoryElementView subInventoryElementView = rowObject.GetComponent<SubInventoryElementView>();

		bool odd = false;


		SubElementModel subElementModel = new SubElementModel
		{
			ElementSprite = elementSprite,
			ElementCountText = count.ToString(),
			OnElementClickCallback = onElementClick,
			Odd = odd,
			Count = count,
			Type = type,
			RewardSprite = rewardSprite
		};

		subInventoryElementView.Init(subElementModel);

		// Only rows whose view exposes a fly item take part in ClaimRewards.
		if (flyItemsContainer != null && subInventoryElementView.FlyItem != null)
		{
			flyItemsContainer.AddItem(subInventoryElementView.FlyItem);
		}

		return subInventoryElementView;
	}
}
