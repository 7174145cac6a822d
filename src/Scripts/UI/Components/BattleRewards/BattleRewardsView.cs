/*
 * Builds the end-of-battle reward list from an EndGameModel. It adds one row each for coins, every
 * parcel type, four ticket types and XP, in that order, and skips zero amounts. Rows come from a
 * pooled spawner and, when a container is present, register their fly item with that container,
 * which later animates the claim. Parcel rows are kept by parcel key so callers can update them
 * after opening.
 */
using System;
using System.Collections.Generic;
using Scripts.Extensions;
using Scripts.UI.Components;
using Scripts.Utils;
using UnityEngine;

namespace Scripts.UI.Components.BattleRewards
{
    public class BattleRewardsView : DataContextView<EndGameModel>
    {
        private int counter;
        private Callbacks.EmptyCallback onOpenParcelButtonClick;
        [SerializeField]
        private BattleRewardsViewSpawner viewSpawner;

		[SerializeField]
		private Scripts.UI.Rewards.Fly.FlyItemsContainerView	flyItemsContainer;

        public Dictionary<string, SubInventoryElementView> ParcelSubInventoryElementViews { get; private set; }

        public void Initialize(EndGameModel endGameModel, Callbacks.EmptyCallback openParcelButtonClick)
        {
            if (flyItemsContainer != null)
            {
                flyItemsContainer.Clear();
            }
            // The callback is stored before Initialize because OnInitialize reads it to make the
            // parcel rows clickable.
            onOpenParcelButtonClick = openParcelButtonClick;
            Initialize(endGameModel);
        }

        public void ClaimRewards( Action onComplete )
		{
            if (flyItemsContainer != null)
            {
                // Without a container nothing happens and onComplete is not called.
                flyItemsContainer.ClaimReward(onComplete);
            }
        }

        protected override void OnInitialize()
        {
            // Clearing first deactivates rows left from a previous result, so reinitializing does
            // not stack them.
            viewSpawner.Clear();
            ParcelSubInventoryElementViews = new Dictionary<string, SubInventoryElementView>();
            counter = 0;

            var coinSprite = ResourcesManager.GetRewardSprite("Coins");
            var flyCoinSprite = ResourcesManager.GetRewardSprite("Coins");
            AddSubElement(coinSprite, flyCoinSprite, RewardItemType.Coins, ContextData.CoinsCount);

            // Parcels are grouped by type, and each key gets one row with its packed count. A key
            // whose count is not positive maps to null in ParcelSubInventoryElementViews.
            var parcels = ParcelsUtils.PackParcelsByType(ContextData.Parcels);
            foreach (var parcel in parcels)
            {
                var parcelSprite = ResourcesManager.GetRewardSprite(parcel.Key);
                var flyParcelSprite = ResourcesManager.GetRewardSprite(parcel.Key);
                ParcelSubInventoryElementViews[parcel.Key] = AddSubElement(parcelSprite, flyParcelSprite, RewardItemType.Parcels, parcel.Value, onOpenParcelButtonClick);
            }

            AddTicket( TicketType.ESport_1 );
            AddTicket( TicketType.ESport_2 );
            AddTicket( TicketType.ESport_3 );
            AddTicket( TicketType.ESport_4 );

            var xpSprite = ResourcesManager.GetRewardSprite("Xp");
            // Coins use the static reward sprite for their fly item, while XP and tickets use the
            // animated one.
            var flyXpSprite = ResourcesManager.GetAnimatedRewardSprite("Xp");
            AddSubElement(xpSprite, flyXpSprite, RewardItemType.Xp, ContextData.XpCount);
        }

        private void AddTicket( TicketType ticketType )
		{
            var ticketSprite = ResourcesManager.GetRewardSprite("Ticket");
            var flyTicketSprite = ResourcesManager.GetAnimatedRewardSprite("Ticket");
            AddSubElement( ticketSprite, flyTicketSprite, RewardItemType.Tickets, ContextData.ColectedLootInfo.GetTicketCount( ticketType ) );
		}

        private SubInventoryElementView AddSubElement(Sprite elementSprite, Sprite rewardSprite, RewardItemType type, int count,Callbacks.EmptyCallback onElementClick = null)
        {
            if (count > 0)
            {
                var itemView = viewSpawner.GetItem();
                // Odd alternates in pairs over the rows actually added, since zero-count calls do
                // not advance counter. Counters 0 and 1 give false, 2 and 3 give true, and 4 and 5
                // give false again. This works because the C# remainder keeps the sign, so (0-2)%4
                // is -2, not 0.
                var odd = ((counter - 2) % 4 == 0) || ((counter - 3) % 4 == 0);
                var model = new SubElementModel
                {
                    ElementSprite = elementSprite,
                    ElementCountText = count.ToString(),
                    OnElementClickCallback = onElementClick,
                    Odd = odd,
                    Type = type,
                    Count = count,
                    RewardSprite = rewardSprite
                };
                itemView.Init(model);
                if (flyItemsContainer != null && itemView.FlyItem != null)
                {
                    flyItemsContainer.AddItem(itemView.FlyItem);
                }
                counter++;
                return itemView;
            }
            return null;
        }
    }
}
