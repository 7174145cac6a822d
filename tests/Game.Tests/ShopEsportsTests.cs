using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shop, esports, leaderboards, ads, account, video theatre, notifications and dev tools, each
    /// through its panel's own handlers, on a profile past the main tutorial.
    /// </summary>
    public class ShopEsportsTests
    {
        [Fact]
        public void ShopSellsForCoinsAndGemsAndRefusesWhatThePlayerCannotPay()
        {
            World.Run(ShopBuysWithCash);
        }

        [Fact]
        public void RealMoneyItemIsGrantedOnlyWhenTheStorePays()
        {
            World.Run(ShopBuysWithRealMoney);
        }

        private static void ShopBuysWithCash()
        {
            StartPastTutorial();
            PlayerDataModel data = Data;
            OpenShop();
            Card("SHOP_ITEM_1").OnBuyItemClick();
            Card("SHOP_ITEM_2").OnBuyItemClick();
            Assert.Equal(0, data.Cash.Coins + data.Cash.Gems);
            Assert.Equal(6, data.Tickets.GetTicketsCount(TicketType.ESport_1));
            Assert.Contains(data.Parcels.Parcels, _parcel => _parcel.ContainerName == "CONTAINER_2");
            Card("SHOP_ITEM_2").OnBuyItemClick();
            Assert.Equal(6, data.Tickets.GetTicketsCount(TicketType.ESport_1));
            Assert.Equal(LocalizationProvider.GetString(StringKey.NEED_MONEY, Environment.NewLine, new Cash(100, 0).ToString()), Description(ScreenController.Instance.GetTop()));
            Engine.RunFrames(5);
            Assert.Equal(2, ServerEvents("purchase_made").Count);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void ShopBuysWithRealMoney()
        {
            StartPastTutorial();
            OpenShop();
            Card("SHOP_ITEM_3").OnBuyItemClick();
            Engine.RunFrames(3);
            Assert.Equal(100, Data.Cash.Coins);
            Assert.Equal(LocalizationProvider.GetString(StringKey.SHOP_PAYMENT_DECLINED), Description(ScreenController.Instance.GetTop()));
            UnityPurchasingStandIn.PayNextPurchase = true;
            Card("SHOP_ITEM_3").OnBuyItemClick();
            Engine.RunFrames(3);
            Assert.Equal(600, Data.Cash.Coins);
            Assert.Equal(0, PlayerPrefs.GetInt(StoreManager.FIRST_PURCHASE_KEY, 1));
            Assert.Contains(AppsFlyer.TrackedEvents, _event => _event.Key == AFInAppEvents.PURCHASE && _event.Value[AFInAppEvents.CONTENT_ID] == "coins_pack_1");
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void BundlesTabSellsTheServerStoreBundles()
        {
            World.Run(BundlesTabSells);
        }

        private static void BundlesTabSells()
        {
            StartPastTutorial();
            OpenShop();
            ShopBundlesTab tab = new GameObject("ShopBundlesTab").AddComponent<ShopBundlesTab>();
            Engine.FillPlaceholders(tab.gameObject);
            tab.Show(ScreenController.Instance.GetExistPanel<ShopPanel>());
            Engine.RunFrames(3);
            List<ShopItemCard> cards = Get<ScrollRectExtentionShopModel>(tab, "shopItemScroll").UIElementList;
            Assert.Equal(new[] { "BUNDLE_1", "BUNDLE_2" }, cards.Select(_card => _card.GetModel.ID));
            cards[0].OnBuyItemClick();
            Assert.Equal(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_COINS_DESCRIPTION), Description(ScreenController.Instance.GetTop()));
            Assert.DoesNotContain(Data.Parcels.Parcels, _parcel => _parcel.ContainerName == "CONTAINER_1");
            Data.AddCash(new Cash(0, 5), AddRewardReason.Reward);
            cards[0].OnBuyItemClick();
            Assert.Equal(0, Data.Cash.Gems);
            Assert.Equal(3, Data.Parcels.Parcels.Where(_parcel => _parcel.ContainerName == "CONTAINER_1").Sum(_parcel => _parcel.count));
            Assert.Empty(Engine.LoggedErrors);
        }

        // ---- helpers ----

        private static PlayerDataModel Data
        {
            get { return Singleton<PlayerData>.Instance.DataModel; }
        }

        /// <summary>
        /// Marks the main and the side tutorials as done the way TutorialManager saves them, starts
        /// to the map and closes the esport introduction that a player with no name still gets.
        /// </summary>
        private static void StartPastTutorial()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            foreach (string key in new[] { "@@tutorialXp", "@@tutorialJobs", "@@tutorialStore", "@@tutorialStep2" })
            {
                PlayerPrefs.SetInt(key, 1);
            }
            World.StartToMap();
            TutorialPanel tutorial = ScreenController.Instance.GetExistPanel<TutorialPanel>();
            if (tutorial != null)
            {
                tutorial.Close();
            }
        }

        /// <summary>
        /// The shop prefab's blocks each show one shop type and make their cards from a card prefab.
        /// </summary>
        private static void OpenShop()
        {
            List<ShopCategoryBlockView> blocks = Get<List<ShopCategoryBlockView>>(Prefab<ShopPanel>(), "shopBlocks");
            for (int i = 0; i < blocks.Count; i++)
            {
                Set(blocks[i], "shopType", (ShopType)i);
                GameObject card = Get<GameObject>(blocks[i], "shopItemPrefab");
                card.AddComponent<ShopItemCard>();
                Engine.FillPlaceholders(card);
            }
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnShopButtonClicked();
        }

        private static ShopItemCard Card(string _id)
        {
            return ScreenController.Instance.GetExistPanel<ShopPanel>().GetComponentsInChildren<ShopItemCard>(true)
                .Single(_card => _card.GetModel != null && _card.GetModel.ID == _id);
        }

        private static string Description(BasePanel _popup)
        {
            return Get<TMPro.TextMeshProUGUI>(_popup, "descriptionField").text;
        }

        /// <summary>
        /// The custom events the server stand-in holds for the player.
        /// </summary>
        private static List<JToken> ServerEvents(string _name)
        {
            JObject state = JObject.Parse(File.ReadAllText(Path.Combine(Engine.DataFolder, "playfab.json")));
            return state["Players"][AccountManager.PlayFabId]["Events"].Where(_event => (string)_event["Name"] == _name).ToList();
        }

        private static T Prefab<T>() where T : BasePanel
        {
            return Resources.Load<T>("Panels/" + typeof(T).Name);
        }

        private static T Get<T>(object _target, string _field)
        {
            return (T)FieldOf(_target.GetType(), _field).GetValue(_target);
        }

        private static void Set(object _target, string _field, object _value)
        {
            FieldOf(_target.GetType(), _field).SetValue(_target, _value);
        }

        private static FieldInfo FieldOf(Type _type, string _field)
        {
            FieldInfo field = _type.GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field ?? FieldOf(_type.BaseType, _field);
        }
    }
}
