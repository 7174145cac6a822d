/*
 * Drives shop, esports, leaderboard, rewarded video, account, video theatre, notification, replay
 * and editor flows end to end by calling panel handlers directly, then asserting on player data,
 * popup text, the saved server record and the game log. Each xUnit fact passes a private scenario
 * to World.Run, and each scenario starts from StartPastTutorial. Most scenarios end by requiring
 * Engine.LoggedErrors to be empty. The shared helpers find panels through
 * ScreenController.Instance and look up named parts of panels through Get. They advance time with
 * Engine.RunFrames, Engine.Tick or Engine.RunUntil so that deferred callbacks land before the next
 * assertion. Server-side state is read back by parsing playfab.json in Engine.DataFolder, which
 * some scenarios also seed beforehand or take offline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Scripts.Core.Types;
using Scripts.UI.Panels.EsportReward;
using Scripts.UI.Rewards;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Host.Scenes;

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
            // The fact holds no assertions of its own; World.Run executes the scenario, and every
            // check lives in the scenario method.
            World.Run(ShopBuysWithCash);
        }

        [Fact]
        public void RealMoneyItemIsGrantedOnlyWhenTheStorePays()
        {
            World.Run(ShopBuysWithRealMoney);
        }

        /// <summary>
        /// Spends the whole purse on two shop items, then checks that a third, unaffordable tap
        /// grants nothing and is not reported to the server.
        /// </summary>
        private static void ShopBuysWithCash()
        {
            StartPastTutorial();
            // The model is taken once into a local, and all the balance, ticket and parcel checks
            // below read it.
            PlayerDataModel data = Data;
            OpenShop();
            Card("SHOP_ITEM_1").OnBuyItemClick();
            Card("SHOP_ITEM_2").OnBuyItemClick();
            // Coins plus gems sum to zero, so the two purchases together use up everything the
            // profile has. This is what makes the repeated SHOP_ITEM_2 tap below unaffordable.
            Assert.Equal(0, data.Cash.Coins + data.Cash.Gems);
            // This is the ESport_1 ticket count after both purchases. The same count is checked
            // again after the refused tap, which proves nothing was granted.
            Assert.Equal(6, data.Tickets.GetTicketsCount(TicketType.ESport_1));
            Assert.Contains(data.Parcels.Parcels, _parcel => _parcel.ContainerName == "CONTAINER_2");
            Card("SHOP_ITEM_2").OnBuyItemClick();
            Assert.Equal(6, data.Tickets.GetTicketsCount(TicketType.ESport_1));
            // The refusal puts a popup on top whose text is NEED_MONEY, formatted with a line
            // break and the amount 100 coins, 0 gems.
            Assert.Equal(LocalizationProvider.GetString(StringKey.NEED_MONEY, Environment.NewLine, new Cash(100, 0).ToString()), Description(ScreenController.Instance.GetTop()));
            // Server events arrive a few frames later. After five frames exactly two purchase_made
            // events are saved, so the refused tap added none.
            Engine.RunFrames(5);
            Assert.Equal(2, ServerEvents("purchase_made").Count);
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>
        /// A real-money item must grant nothing while the store declines it, and must grant its
        /// coins, analytics and first-purchase flag once the store pays.
        /// </summary>
        private static void ShopBuysWithRealMoney()
        {
            StartPastTutorial();
            OpenShop();
            // The first attempt is declined: coins stay at 100 and the declined-payment popup is
            // on top.
            Card("SHOP_ITEM_3").OnBuyItemClick();
            Engine.RunFrames(3);
            Assert.Equal(100, Data.Cash.Coins);
            Assert.Equal(LocalizationProvider.GetString(StringKey.SHOP_PAYMENT_DECLINED), Description(ScreenController.Instance.GetTop()));
            // Arms the next store purchase to succeed. The retry then takes the balance from 100
            // to 600 coins, so the pack grants 500.
            UnityPurchasingStandIn.PayNextPurchase = true;
            Card("SHOP_ITEM_3").OnBuyItemClick();
            Engine.RunFrames(3);
            Assert.Equal(600, Data.Cash.Coins);
            // The key is read with a default of 1, so a result of 0 shows that the paid purchase
            // wrote 0 under FIRST_PURCHASE_KEY.
            Assert.Equal(0, PlayerPrefs.GetInt(StoreManager.FIRST_PURCHASE_KEY, 1));
            // The paid purchase is also tracked with AppsFlyer as a PURCHASE event whose content
            // id is coins_pack_1.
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
            // The bundles tab is built on a fresh GameObject and is not taken from the shop.
            // Engine.FillPlaceholders prepares it before Show ties it to the already open
            // ShopPanel, and three frames let the bundle list arrive.
            ShopBundlesTab tab = new GameObject("ShopBundlesTab").AddComponent<ShopBundlesTab>();
            Engine.FillPlaceholders(tab.gameObject);
            tab.Show(ScreenController.Instance.GetExistPanel<ShopPanel>());
            Engine.RunFrames(3);
            List<ShopItemCard> cards = Get<ScrollRectExtentionShopModel>(tab, "shopItemScroll").UIElementList;
            // Exactly two bundles are listed, in this order; the card's model ID is what
            // identifies each one.
            Assert.Equal(new[] { "BUNDLE_1", "BUNDLE_2" }, cards.Select(_card => _card.GetModel.ID));
            cards[0].OnBuyItemClick();
            // With no gems the first bundle is refused with NOT_ENOUGH_COINS_DESCRIPTION, and no
            // CONTAINER_1 parcel is added.
            Assert.Equal(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_COINS_DESCRIPTION), Description(ScreenController.Instance.GetTop()));
            Assert.DoesNotContain(Data.Parcels.Parcels, _parcel => _parcel.ContainerName == "CONTAINER_1");
            // Five gems is what the first bundle costs: after the retry the gem balance is 0.
            // CONTAINER_1 parcels then total 3, summed over count because the parcels may be held
            // in more than one entry.
            Data.AddCash(new Cash(0, 5), AddRewardReason.Reward);
            cards[0].OnBuyItemClick();
            Assert.Equal(0, Data.Cash.Gems);
            Assert.Equal(3, Data.Parcels.Parcels.Where(_parcel => _parcel.ContainerName == "CONTAINER_1").Sum(_parcel => _parcel.count));
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void TournamentWithASquadAndATicketPlaysItsRoundsAndPaysOnCollect()
        {
            World.Run(TournamentPlaysAndPays);
        }

        [Fact]
        public void TournamentSpeedsUpForGemsAndWithoutThemOffersTheShop()
        {
            World.Run(TournamentSpeedsUp);
        }

        [Fact]
        public void PlayerNameIsSetAndChangedAndARefusedNameShowsItsError()
        {
            World.Run(NameSetAndChanged);
        }

        private static void TournamentPlaysAndPays()
        {
            StartPastTutorial();
            ESportTabElement tab = OpenEsports();
            // Starting with an empty squad is refused by a popup asking for at least 4 actors.
            // Closing it leaves the tab ready for StartTournament.
            tab.OnStartESportBattleClick();
            Engine.RunFrames(2);
            Assert.Equal(LocalizationProvider.GetString(StringKey.ESPORT_MIN_ACTOR, 4), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnClose();
            // A round is shortened to 2 seconds in the settings, so the whole tournament finishes
            // within the few real seconds waited for below.
            Singleton<SettingsProvider>.Instance.ESportCollection.FindESportTournamentModel("ESport_1").DurationOfOneRoundSec = 2;
            StartTournament(tab);
            // Entry is paid in tickets: 2 ESport_1 tickets remain once the tournament is under
            // way.
            Assert.Equal(2, Data.Tickets.GetTicketsCount(TicketType.ESport_1));
            ScreenController.Instance.GetExistPanel<ESportPanelNew>().OnClickBackButton();
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            EsportsTournamentNotification notification = map.GetComponent<EsportsTournamentNotification>();
            // One tick lets the map's notification refresh, and its button is still hidden while
            // the tournament runs.
            Engine.Tick();
            Assert.False(notification.tournamentButton.gameObject.activeSelf);
            // The button shows once the tournament is over; with 2-second rounds this has to
            // happen within 4 seconds.
            Assert.True(RunWhileTimePasses(() => notification.tournamentButton.gameObject.activeSelf, 4));
            // The notification button reopens the esport panel, and the selected tab is read again
            // from that panel before its state is checked.
            notification.OnTournamentButtonPressed();
            tab = ScreenController.Instance.GetExistPanel<ESportPanelNew>().SelectedESportTab;
            Assert.Equal(EsportState.ReadyToComplite, tab.State);
            // 95 XP from earlier games, shown on the bar: the tournament's XP flies to the bar,
            // which crosses level 2 and opens the level-up panel.
            Data.AddXp(95, AddRewardReason.Reward);
            // Waits up to 600 frames for the bar to finish animating the added XP, so the
            // tournament's XP later starts from a bar at rest.
            Assert.True(Engine.RunUntil(() => !PlayerRewardsPanel.PlayerExperience.IsAnimated, 600));
            tab.OnCollectButtonClick();
            ClaimReward();
            // Level 2 is reached in the data model and in the bar's levelText, and the level-up
            // panel is open.
            Assert.Equal(2, Data.PlayerDataModelCommon.PlayerExperience.Level);
            Assert.True(ScreenController.Instance.HasPanel<Scripts.UI.Panels.LevelUp.LevelUpPanel>());
            Assert.Equal("2", Get<TMPro.TextMeshProUGUI>(PlayerRewardsPanel.PlayerExperience, "levelText").text);
            // The rating held locally for ESport_1 must equal the Value of each of the three
            // server statistics: all-time, daily and weekly.
            int rating = Data.ESportsRaiting.GetRaiting("ESport_1");
            foreach (string board in new[] { "ESport_1_AllTime", "ESport_1_Daily", "ESport_1_Weekly" })
            {
                Assert.Equal(rating, (int)ServerPlayer()["Statistics"][board]["Value"]);
            }
            // Collecting posts exactly one eSport_end event and leaves no pending tournament.
            Assert.Single(ServerEvents("eSport_end"));
            Assert.Equal(0, Data.ESports.GetNumberPendingTournaments());
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void TournamentSpeedsUp()
        {
            StartPastTutorial();
            ESportTabElement tab = OpenEsports();
            StartTournament(tab);
            // After the removal the player cannot pay for a speed-up. The popup names a shortfall
            // of 1 gem, and adding exactly 1 gem later is enough.
            Data.RemoveCash(new Cash(0, 10));
            tab.OnSpeedupButton();
            Assert.Equal(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, new Cash(0, 1)), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            // OK on the shortfall popup opens the shop on top, and the tournament keeps running
            // meanwhile.
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            Assert.IsType<ShopPanel>(ScreenController.Instance.GetTop());
            Assert.Equal(EsportState.InProcess, tab.State);
            ScreenController.Instance.GetExistPanel<ShopPanel>().OnClickBackButton();
            Data.AddCash(new Cash(0, 1), AddRewardReason.Reward);
            // A paid speed-up ends the tournament at once: the gems drop to 0, the tab is back in
            // SetupEsport, and the reward panel waits to be claimed.
            tab.OnSpeedupButton();
            Assert.Equal(0, Data.Cash.Gems);
            Assert.Equal(EsportState.SetupEsport, tab.State);
            ClaimReward();
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void EveryTierOpensAtItsLevelAndIsEnteredWithItsTicketsAndFourCharactersOfItsRarity()
        {
            World.Run(EveryTierEntered);
        }

        /// <summary>
        /// Tiers 3 and 4 say their level until the player reaches it; each tier above the first
        /// is then entered with tickets bought in the shop and four characters of its rarity from
        /// parcels bought there and opened from the map's wallet.
        /// </summary>
        private static void EveryTierEntered()
        {
            StartPastTutorial();
            ESportTabElement tab = OpenEsports();
            ESportPanelNew panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
            // The same lockDescription text object is read after each tab tap, so one lookup
            // covers every tier.
            TMPro.TextMeshProUGUI lockText = Get<TMPro.TextMeshProUGUI>(panel, "lockDescription");
            World.TapTab(panel, "ESportTabButton_2");
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ESPORT_REQUIRED_LEVEL), 3), lockText.text);
            World.TapTab(panel, "ESportTabButton_3");
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ESPORT_REQUIRED_LEVEL), 4), lockText.text);
            // Returns to the first tier and plays one tournament there before the player is
            // levelled up.
            World.TapTab(panel, "eSportTabButton_0");
            StartTournament(tab);
            panel.OnClickBackButton();
            // These amounts must be enough for tiers 3 and 4 to open and for every ticket and
            // parcel bought below.
            Data.AddXp(1000, AddRewardReason.Reward);
            Data.AddCash(new Cash(2000, 1000), AddRewardReason.Reward);
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            // The player has no character of the second tier's rarity yet: its picker, sorted by class,
            // offers none.
            map.OnESportButtonClicked();
            panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
            World.TapTab(panel, "ESportTabButton_1");
            // Tapping the first slot card of the second tier opens ActorSelectPanel. After
            // ordering by Class, no card in it carries a model.
            Get<SelectCharacterCardItem[]>(panel.SelectedESportTab, "selectCharacterCardItem")[0].OnClickSlotButton();
            ActorSelectPanel picker = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();
            Get<UnityEngine.UI.Dropdown>(picker, "orderByDropdown").value = (int)ActorOrderBySettings.ActorOrderBy.Class;
            Assert.DoesNotContain(picker.GetComponentsInChildren<SelectCharacterCardItem>(true), _card => _card.GetModel != null);
            picker.Close();
            panel.OnClickBackButton();
            // Both arrays are indexed by tier - 1, which pairs each tier with its ticket item and
            // its parcel item.
            string[] tickets = { "SHOP_ITEM_7", "SHOP_ITEM_8", "SHOP_ITEM_9" };
            string[] parcels = { "SHOP_ITEM_1", "SHOP_ITEM_5", "SHOP_ITEM_6" };
            // Tier values 1 to 3 are cast to both ActorRarity and TicketType, so tier n needs
            // rarity-n characters and spends tickets of type n.
            for (int tier = 1; tier < 4; tier++)
            {
                OpenShop();
                Card(tickets[tier - 1]).OnBuyItemClick();
                ScreenController.Instance.GetExistPanel<ShopPanel>().OnClickBackButton();
                // At most 40 parcels are opened per tier, stopping as soon as four characters of
                // the tier's rarity are owned. The cap bounds the loop when draws keep missing.
                for (int i = 0; i < 40 && Owned((ActorRarity)tier) < 4; i++)
                {
                    // A new parcel is bought only when none is left to open.
                    if (Data.Parcels.Count == 0)
                    {
                        OpenShop();
                        Card(parcels[tier - 1]).OnBuyItemClick();
                        ScreenController.Instance.GetExistPanel<ShopPanel>().OnClickBackButton();
                    }
                    // Parcels are opened through the map's wallet. Six taps play the opening
                    // through, and the panel is closed only after PlayerParcelsKeeper stops
                    // waiting for a parcel.
                    map.subInventoryPanel.parcelsModelView.OnElementClick(true);
                    ParcelOpenPanel parcel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
                    for (int tap = 0; tap < 6; tap++)
                    {
                        parcel.OnParcelClick();
                    }
                    Assert.True(Engine.RunUntil(() => !PlayerParcelsKeeper.IsWaitingParcel, 600));
                    parcel.Close();
                }
                map.OnESportButtonClicked();
                panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
                World.TapTab(panel, "ESportTabButton_" + tier);
                StartTournament(panel.SelectedESportTab);
                // Each tier leaves 2 tickets of its own type after entry, the same count the first
                // tier leaves.
                Assert.Equal(2, Data.Tickets.GetTicketsCount((TicketType)tier));
                panel.OnClickBackButton();
            }
            // Four records have a nonzero endsAt, one tournament for each tier entered.
            Assert.Equal(4, Data.ESports.EsportsRecords.Count(_record => _record.endsAt != 0));
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>The number of characters of _rarity the player owns.</summary>
        private static int Owned(ActorRarity _rarity)
        {
            // The rarity comes from each character's settings model, and each owned entry is
            // counted separately.
            return Data.Characters.Characters.Count(_character => _character.SettingsActorModel.Rarity == _rarity);
        }

        private static void NameSetAndChanged()
        {
            StartPastTutorial();
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnESportButtonClicked();
            // A three-letter name is refused as too short, and the popup quotes it back.
            EnterName("abc");
            Assert.Equal(LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TOO_SHORT_DESCRIPTION, "abc"), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            // A name containing a profane word gets its own refusal message, which also quotes the
            // name.
            EnterName("Stupid Steve");
            Assert.Equal(LocalizationProvider.GetString(StringKey.ESPORT_PROFANE_NAME_DESCRIPTION, "Stupid Steve"), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            // An accepted name becomes AccountManager.DisplayName. OnChangeNameClick reopens the
            // input popup, and the second name reaches both the local account and the saved server
            // record.
            EnterName("Rival One");
            Assert.Equal("Rival One", Singleton<PlayerData>.Instance.AccountManager.DisplayName);
            ScreenController.Instance.GetExistPanel<ESportPanelNew>().OnChangeNameClick();
            EnterName("Rival Two");
            Assert.Equal("Rival Two", Singleton<PlayerData>.Instance.AccountManager.DisplayName);
            Assert.Equal("Rival Two", (string)ServerPlayer()["DisplayName"]);
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void LeaderboardsShowTheDailyWeeklyAndAllTimeBoardsWithThePlayersOwnPlace()
        {
            World.Run(LeaderboardsShowBoards);
        }

        private static void LeaderboardsShowBoards()
        {
            // The count of whole days since a fixed epoch day. The daily entries carry this day
            // count as Version, and the weekly entries carry day / 7, so both count as current.
            int day = (int)(DateTime.UtcNow.Date - new DateTime(1970, 1, 5)).TotalDays;
            JObject players = new JObject();
            // Fifty rivals, R0 to R49, get daily scores from 100 to 149; only R0 to R2 also get
            // weekly scores, from 20 to 22.
            for (int i = 0; i < 50; i++)
            {
                JObject statistics = new JObject { ["ESport_1_Daily"] = new JObject { ["Value"] = 100 + i, ["Version"] = day } };
                if (i < 3)
                {
                    statistics["ESport_1_Weekly"] = new JObject { ["Value"] = 20 + i, ["Version"] = day / 7 };
                }
                players["R" + i] = new JObject { ["PlayFabId"] = "R" + i, ["DisplayName"] = "Rival " + i, ["Statistics"] = statistics };
            }
            // The file is written before StartPastTutorial, so the rivals are already in the
            // server record when the game starts.
            File.WriteAllText(Path.Combine(Engine.DataFolder, "playfab.json"), new JObject { ["Players"] = players }.ToString());
            StartPastTutorial();
            // The player's own score is 10 on both the daily and the weekly board, below every
            // rival.
            PlayfabWrapper.PostLeaderboardData(new List<PlayFab.ClientModels.StatisticUpdate>
            {
                new PlayFab.ClientModels.StatisticUpdate { StatisticName = "ESport_1_Daily", Value = 10 },
                new PlayFab.ClientModels.StatisticUpdate { StatisticName = "ESport_1_Weekly", Value = 10 }
            }, null, null);
            OpenEsports();
            // A tier tab tap selects its tier; LowKey, locked at level 1, says from which level it opens.
            ESportPanelNew esports = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
            World.TapTab(esports, "ESportTabButton_1");
            Assert.Same(Get<ESportTabElement>(esports, "eSportTab_1"), esports.SelectedESportTab);
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ESPORT_REQUIRED_LEVEL), 2), Get<TMPro.TextMeshProUGUI>(esports, "lockDescription").text);
            World.TapTab(esports, "eSportTabButton_0");
            Assert.Same(Get<ESportTabElement>(esports, "eSportTab_0"), esports.SelectedESportTab);

            // The leaderboard opens on the Basic daily board; each tab tap switches it.
            esports.OnLeaderboardClick();
            LeaderboardPanel panel = ScreenController.Instance.GetExistPanel<LeaderboardPanel>();
            LeaderboardTabView tab = Get<LeaderboardTabView>(panel, "tab_0");
            List<LeaderboardItemModel> rows = Rows(tab);
            // The board has 51 rows: 50 rivals plus the player, ranked by score. Rival 49, with
            // 149, is first, and the player, with 10, is 51st and flagged as the current player.
            Assert.Equal(51, rows.Count);
            Assert.Equal(("Rival 49", 1, 149), (rows[0].Name, rows[0].Position, rows[0].Score));
            Assert.Equal(("Rival One", 51, 10, true), (rows[50].Name, rows[50].Position, rows[50].Score, rows[50].IsCurrentPlayer));
            World.TapTab(tab, "tabButton_1");
            // The weekly board holds only the three rivals with weekly scores plus the player, in
            // descending order: 22, 21, 20, 10.
            Assert.Equal(new[] { 22, 21, 20, 10 }, Rows(tab).Select(_row => _row.Score));
            Assert.True(Rows(tab)[3].IsCurrentPlayer);
            // Another tier keeps the period and loads its own board.
            World.TapTab(panel, "tabButton_1");
            Assert.Empty(Rows(tab));
            World.TapTab(panel, "tabButton_0");
            Assert.Equal(4, Rows(tab).Count);
            // The remaining period tab shows no rows and LEADERBOARD_EMPTY, since only daily and
            // weekly values were seeded and posted.
            World.TapTab(tab, "tabButton_2");
            Assert.Empty(Rows(tab));
            Assert.Equal(LocalizationProvider.GetString(StringKey.LEADERBOARD_EMPTY), Get<TMPro.TextMeshProUGUI>(tab, "messageText").text);
            // Logged errors are checked before going offline; after that, the offline case is
            // checked only by its rows and message.
            Assert.Empty(Engine.LoggedErrors);
            // With PlayFabStandIn offline, loading the fourth tier's board yields no rows and the
            // LEADERBOARD_FAIL_LOAD message.
            PlayFab.PlayFabStandIn.Offline = true;
            World.TapTab(panel, "tabButton_3");
            Assert.Empty(Rows(tab));
            Assert.Equal(LocalizationProvider.GetString(StringKey.LEADERBOARD_FAIL_LOAD), Get<TMPro.TextMeshProUGUI>(tab, "messageText").text);
        }

        [Fact]
        public void VideoAdsShortenADeathTimerOncePerDeathAndFreeAJobSlot()
        {
            World.Run(VideoAdsReward);
        }

        private static void VideoAdsReward()
        {
            StartPastTutorial();
            CharacterModel character = Data.Characters.Characters[0];
            // A death in battle sets a DeathEndsAtDateTime, which the death ticket panel reached
            // from the detail panel can shorten.
            character.DieInBattle();
            DateTime deathEnds = character.DeathEndsAtDateTime;
            CharacterDetailInfoPanel info = ScreenController.Instance.Show<CharacterDetailInfoPanel>(true).Init(character);
            info.OnResurectButtonClick();
            Get<VideoDeathTicketButton>(ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>(), "videoTicketButton").OnTicketButtonClick();
            Engine.RunFrames(3);
            // The video takes exactly 3 minutes off the death timer and closes the ticket panel.
            Assert.Equal(deathEnds.AddMinutes(-3), character.DeathEndsAtDateTime);
            Assert.Null(ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>());
            info.OnResurectButtonClick();
            Engine.RunFrames(1);
            // On reopening, the video button is hidden, so a video can shorten a given death only
            // once.
            Assert.False(Get<VideoDeathTicketButton>(ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>(), "videoTicketButton").gameObject.activeSelf);

            // Waits up to 300 frames for ServerTimeService to initialize before the job slot is
            // touched.
            Assert.True(Engine.RunUntil(() => SingletonMonoBehaviour<Scripts.Services.ServerTime.ServerTimeService>.Instance.IsInitialized, 300));
            // The XP of a battle reaches level 2, which opens the jobs building.
            Data.AddXp(100, AddRewardReason.EndBattle);
            // Slot index 1 is unlocked and its active job dismissed, which leaves it needing an
            // ad. WatchAd clears that need, and a new active job is in the slot three frames
            // later.
            Scripts.Models.Settings.Jobs.Slot.JobSlotModel slot = Singleton<SettingsProvider>.Instance.Jobs.GetSlotByIndex(1);
            Singleton<Scripts.Services.Jobs.JobsService>.Instance.UnlockSlot(slot);
            Singleton<Scripts.Services.Jobs.JobsService>.Instance.Dismiss(Data.Jobs.GetActiveJobInSlot(1));
            Assert.True(Data.Jobs.GetSlotByIndex(1).NeedWatchAd());
            Singleton<Scripts.Services.Jobs.JobsService>.Instance.WatchAd(slot);
            Engine.RunFrames(3);
            Assert.False(Data.Jobs.GetSlotByIndex(1).NeedWatchAd());
            Assert.NotNull(Data.Jobs.GetActiveJobInSlot(1));
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void AccountPanelShowsTheFailureOfEverySignInThatIsRefused()
        {
            World.Run(AccountSignInsFail);
        }

        private static void AccountSignInsFail()
        {
            StartPastTutorial();
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnSettingsButtonClicked();
            ScreenController.Instance.GetExistPanel<SettingsMenuPanel>().OnClickAccountLogin();
            AccountPanel account = ScreenController.Instance.GetExistPanel<AccountPanel>();
            GoogleConnectManager google = Get<GoogleConnectManager>(account, "googleConnectManager");
            // Two frames let the account panel settle before the Google sign-in starts.
            Engine.RunFrames(2);
            account.OnGoogleConnectButtonClick();
            // While the sign-in is pending, the Google button is not interactable.
            Assert.False(Get<UnityEngine.UI.Button>(account, "googleButton").interactable);
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.HasPanel<ConfirmPopupPanel>(), 600));
            // The refusal arrives as a ConfirmPopupPanel with ACCOUNT_CANT_LOAD naming
            // google.Name. Afterwards the button is interactable again and no Google link exists.
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_CANT_LOAD), google.Name), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            Assert.True(Get<UnityEngine.UI.Button>(account, "googleButton").interactable);
            Assert.False(Singleton<PlayerData>.Instance.AccountManager.AccountLinkedWithGoogle());
            // Unlinking an account that was never linked fails too, with ACCOUNT_FAIL_UNLINK.
            google.Unlink();
            Engine.RunFrames(2);
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_UNLINK), google.Name), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            account.OnGameCenterConnectButtonClick();
            // The Game Center messages name the localized GAME_CENTER string rather than a
            // manager's Name.
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_CANT_LOAD), LocalizationProvider.GetString(StringKey.GAME_CENTER)), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            Get<GameCenterConnectManager>(account, "gameCenterConnectManager").LoadProgressFromAccount();
            Assert.Equal(string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_LOADED), LocalizationProvider.GetString(StringKey.GAME_CENTER)), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            // After every failed sign-in and load, the player still has 5 characters, so local
            // progress is left as it was.
            Assert.Equal(5, Data.Characters.Characters.Count);
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void VideoTheatreListsTheTitleDataVideosNewestFirstAndOpensOne()
        {
            World.Run(VideoTheatreOpens);
        }

        private static void VideoTheatreOpens()
        {
            StartPastTutorial();
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.OnRSSTheatreButtonClicked();
            Engine.RunFrames(3);
            // The titles are read from the cards in addedCards order, which puts the newer video
            // first.
            List<RSSVideoCard> cards = Get<List<RSSVideoCard>>(ScreenController.Instance.GetExistPanel<RSSPanel>(), "addedCards");
            Assert.Equal(new[] { "Opening parcels: what is inside", "Squad tactics for beginners" }, cards.Select(_card => Get<TMPro.TextMeshProUGUI>(_card, "videoTitle").text));
            // Tapping the first card opens its video's address, which is read back through
            // Application.LastOpenedUrl.
            cards[0].OnButtonClick();
            Assert.Equal("https://www.youtube.com/watch?v=standin-video-2", Application.LastOpenedUrl);
            Assert.Empty(Engine.LoggedErrors);
            ScreenController.Instance.GetExistPanel<RSSPanel>().OnBackButtonClicked();
            // Offline, opening the theatre shows ACCOUNT_FAIL_SYNC_SERVER. OK on that popup leaves
            // no RSS panel open.
            PlayFab.PlayFabStandIn.Offline = true;
            map.OnRSSTheatreButtonClicked();
            Engine.RunFrames(3);
            Assert.Equal(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_SYNC_SERVER), Description(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()));
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            Assert.False(ScreenController.Instance.HasPanel<RSSPanel>());
        }

        [Fact]
        public void PauseSchedulesRemindersAndDynamicLinksAreLogged()
        {
            World.Run(PauseAndLinks);
        }

        [Fact]
        public void ReplayRecordingFollowsTheGameUnlessTurnedOffInSettings()
        {
            World.Run(ReplayRecording);
        }

        /// <summary>
        /// The reminders and the links show only in the game's log (the Android plugin is not here).
        /// </summary>
        private static void PauseAndLinks()
        {
            // Console output is redirected to a StringWriter, and GAME_LOG is set so that the
            // game's log lines land there. The finally block restores both even if a step throws.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Environment.SetEnvironmentVariable("GAME_LOG", "1");
            Console.SetOut(log);
            try
            {
                StartPastTutorial();
                // A dead character gives a DeathTicket reminder to schedule, and one tick passes
                // before the pause.
                Data.Characters.Characters[0].DieInBattle();
                Engine.Tick();
                Firebase.DynamicLinks.DynamicLinks.ReceiveLink("https://game.example/invite?from=42");
                // The log must show the reminders as added and, after the DeathTicket entry, a
                // CancelAllNotifications line.
                Engine.SetApplicationPaused(true);
                Engine.SetApplicationPaused(false);
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("GAME_LOG", null);
            }
            string text = log.ToString();
            Assert.Contains("Received dynamic link https://game.example/invite?from=42", text);
            // The Retention delay is 48 hours in milliseconds, 172800000, with up to one second
            // already elapsed.
            Assert.InRange(Delay(text, "Retention"), 48 * 3600000L - 1000, 48 * 3600000L);
            // The DailyReward delay lies between 23 and 24 hours in milliseconds.
            Assert.InRange(Delay(text, "DailyReward"), 23 * 3600000L, 24 * 3600000L);
            // The DeathTicket delay is positive and no longer than the character's DeathInSeconds
            // converted to milliseconds.
            Assert.InRange(Delay(text, "DeathTicket"), 1, Data.Characters.Characters[0].SettingsActorModel.DeathInSeconds * 1000L);
            Assert.Contains("CancelAllNotifications", text.Substring(text.IndexOf("Add push notification:DeathTicket")));
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>
        /// The delay in milliseconds of the reminder of _type that the log shows.
        /// </summary>
        private static long Delay(string _log, string _type)
        {
            // Takes the digits after "duration: " from the first matching log line. If no line
            // matches, long.Parse throws and the test fails.
            return long.Parse(System.Text.RegularExpressions.Regex.Match(_log, "Add push notification:" + _type + " duration: (\\d+)").Groups[1].Value);
        }

        private static void ReplayRecording()
        {
            StartPastTutorial();
            EveryplayWraper replay = EveryplayWraper.Instance;
            // The recorder instance is taken before play, and two frames let it set up.
            Engine.RunFrames(2);
            GameFlowManager.StartGame();
            Engine.RunFrames(2);
            // Recording follows the game flow: StartGame starts it, PauseGame pauses it, and
            // EndGame stops it and leaves a replay ready.
            Assert.True(Everyplay.IsRecording());
            GameFlowManager.PauseGame();
            Assert.True(Everyplay.IsPaused());
            GameFlowManager.ContinueGame();
            GameFlowManager.EndGame();
            Engine.RunFrames(2);
            Assert.False(Everyplay.IsRecording());
            Assert.True(replay.IsReplayVideoReady);
            // With EveryplayEnabled off, a new game starts without recording.
            GameSettingsData.Instance.EveryplayEnabled = false;
            GameFlowManager.StartGame();
            Assert.False(Everyplay.IsRecording());
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void DebugPanelAddsActorsAndXpAndResetsProgress()
        {
            World.Run(DebugPanelActs);
        }

        [Fact]
        public void ActorRedactorsLoadEditAndSaveTheActorsFile()
        {
            World.Run(RedactorsSave);
        }

        private static void DebugPanelActs()
        {
            StartPastTutorial();
            DebugPanel debug = ScreenController.Instance.Show<DebugPanel>(true);
            debug.OnAddAllActorsButton();
            // Expects one character per distinct actor ID. ListOfActors can hold several entries
            // for one ID at different levels, so the IDs are deduplicated before counting.
            Assert.Equal(Singleton<SettingsProvider>.Instance.Actors.ListOfActors.Select(_actor => _actor.ID).Distinct().Count(), Data.Characters.Characters.Count);
            // Adding all actors also leaves 103 ESport_1 tickets.
            Assert.Equal(103, Data.Tickets.GetTicketsCount(TicketType.ESport_1));
            UnityEngine.UI.Slider slider = Get<UnityEngine.UI.Slider>(debug, "slider");
            // A slider value of 40.7 is shown as "add xp = 40", and AddXp then adds exactly 40
            // experience.
            slider.value = 40.7f;
            debug.OnSliderValueChange();
            Assert.Equal("add xp = 40", Get<UnityEngine.UI.Text>(debug, "xpButtonText").text);
            int xp = Data.PlayerDataModelCommon.PlayerExperience.Experience;
            debug.AddXp();
            Assert.Equal(xp + 40, Data.PlayerDataModelCommon.PlayerExperience.Experience);
            FontTestPanel fonts = ScreenController.Instance.Show<FontTestPanel>(true);
            slider = Get<UnityEngine.UI.Slider>(fonts, "slider");
            slider.value = 31f;
            fonts.OnChangeSliderValue();
            // Every text in fontList takes the slider's size of 31.
            Assert.All(Get<List<TMPro.TextMeshProUGUI>>(fonts, "fontList"), _text => Assert.Equal(31f, _text.fontSize));
            Assert.Empty(Engine.LoggedErrors);
            // Resetting progress asks the engine to quit, and the saved prefs file no longer
            // contains the common player data key.
            debug.OnResetProgress();
            Assert.True(Engine.QuitRequested);
            Assert.DoesNotContain(PlayerDataModel.COMMON_KEY, File.ReadAllText(Path.Combine(Engine.DataFolder, "playerprefs.json")));
        }

        /// <summary>
        /// The host's start opens the editors' scene. The redactors read and write the project's
        /// own actors file under Application.dataPath (here the build output), put back after, and
        /// list the atlases of its art folder; the level editor shows the saved change on Load.
        /// </summary>
        private static void RedactorsSave()
        {
            // The actors file is read first, so the finally block can write it back whatever
            // happens in between.
            string file = Application.dataPath + "/Resources/Settings/Jsons/actors.json";
            string original = File.ReadAllText(file);
            try
            {
                // Host.Program.Main starts the ActorEditors scene for one frame. The redactors are
                // then found in the loaded scene.
                Host.Program.Main(new[] { "--scene", Host.Scenes.ActorEditors, "--frames", "1" });
                ActorSettingsRedactor redactor = UnityEngine.Object.FindObjectOfType<ActorSettingsRedactor>();
                SettingsRecordItem death = Row<SettingsRecordItem>(redactor, "DeathInSeconds");
                // The text is set in the row's input, and OnValueEdited commits it to the redactor
                // before the save.
                Get<TMPro.TMP_InputField>(death, "valueInput").text = "777";
                death.OnValueEdited();
                DropdownSettingsRecordItem body = Row<DropdownSettingsRecordItem>(redactor, "BodyAtlasId");
                UnityEngine.UI.Dropdown atlases = Get<UnityEngine.UI.Dropdown>(body, "dropdown");
                // body_9 is selected by its index among the dropdown's options, then committed the
                // same way.
                atlases.value = atlases.options.FindIndex(_option => _option.text == "body_9");
                body.OnValueEdited();
                redactor.OnButtonSave();
                // The edited values are expected on the level-0 record of that actor ID in the
                // saved ListOfActors.
                JToken saved = JObject.Parse(File.ReadAllText(file))["ListOfActors"].First(_actor => (string)_actor["ID"] == "AARAV_BARISTA" && (int)_actor["Level"] == 0);
                Assert.Equal((777, "body_9"), ((int)saved["DeathInSeconds"], (string)saved["BodyAtlasId"]));
                ActorLevelsSettingsRedactor levels = UnityEngine.Object.FindObjectOfType<ActorLevelsSettingsRedactor>();
                // Load in the level redactor reads the saved file again, and after one tick its
                // DeathInSeconds row shows 777.
                levels.OnButtonLoad();
                Engine.Tick();
                Assert.Equal("777", Get<TMPro.TMP_InputField>(Row<SettingsRecordItem>(levels, "DeathInSeconds"), "valueInput").text);
                Assert.Empty(Engine.LoggedErrors);
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        // ---- helpers ----

        private static PlayerDataModel Data
        {
            // Read from the PlayerData singleton on every access, never cached in a field.
            get { return Singleton<PlayerData>.Instance.DataModel; }
        }

        /// <summary>
        /// Marks the main and the side tutorials as done the way TutorialManager saves them, starts
        /// to the map and closes the esport introduction that a player with no name still gets.
        /// </summary>
        private static void StartPastTutorial()
        {
            World.StartPastTutorial();
            CloseTutorial();
        }

        private static void CloseTutorial()
        {
            // A start may or may not leave a tutorial panel open, so a missing one is skipped.
            TutorialPanel tutorial = ScreenController.Instance.GetExistPanel<TutorialPanel>();
            if (tutorial != null)
            {
                tutorial.Close();
            }
        }

        /// <summary>Opens the shop from the map.</summary>
        private static void OpenShop()
        {
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnShopButtonClicked();
        }

        /// <summary>
        /// Opens the esport panel from the map, enters a name when asked and shows the basic tab.
        /// </summary>
        private static ESportTabElement OpenEsports()
        {
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnESportButtonClicked();
            // The name popup is answered with a fixed name before the tab is read.
            EnterName("Rival One");
            // A tutorial panel may open once the name is set. It is closed so that the tab's
            // handlers are the ones in use.
            CloseTutorial();
            return ScreenController.Instance.GetExistPanel<ESportPanelNew>().SelectedESportTab;
        }

        private static void EnterName(string _name)
        {
            InputPopupPanel input = ScreenController.Instance.GetExistPanel<InputPopupPanel>();
            // The name goes into the popup's field and OK submits it. Three frames let the check
            // and any server update finish.
            Get<TMPro.TMP_InputField>(input, "inputFiled").text = _name;
            input.OnOk();
            Engine.RunFrames(3);
        }

        /// <summary>
        /// Fills the squad's four slots, a slot card tap and a pick in the character picker each,
        /// and starts the tournament.
        /// </summary>
        private static void StartTournament(ESportTabElement _tab)
        {
            for (int slot = 0; slot < 4; slot++)
            {
                World.PickSquadMember(_tab, slot);
            }
            _tab.OnStartESportBattleClick();
            // Two frames let the start take effect before the InProcess check.
            Engine.RunFrames(2);
            Assert.Equal(EsportState.InProcess, _tab.State);
        }

        /// <summary>
        /// The rows the board's list shows once the server has answered.
        /// </summary>
        private static List<LeaderboardItemModel> Rows(LeaderboardTabView _tab)
        {
            // Three frames let the board request be answered before the list's models are read.
            // Call this again after each tap to see the new rows.
            Engine.RunFrames(3);
            return Get<List<LeaderboardItemModel>>(Get<ScrollRectExtentionLeaderboardModel>(_tab, "scrollRectExtentionLeaderboardModel"), "models");
        }

        /// <summary>
        /// The first row of a redactor that edits _field.
        /// </summary>
        private static T Row<T>(Component _tool, string _field) where T : Component
        {
            // First throws if no row carries that field name label.
            return _tool.GetComponentsInChildren<T>().First(_row => Get<TMPro.TextMeshProUGUI>(_row, "fieldNameText").text == _field);
        }

        private static void ClaimReward()
        {
            ESportRewardPanel reward = ScreenController.Instance.GetExistPanel<ESportRewardPanel>();
            reward.OnCollectButton();
            // Unity's equality makes a destroyed object compare equal to null, so the wait ends
            // once the reward panel is destroyed.
            Assert.True(Engine.RunUntil(() => reward == null, 600));
        }

        /// <summary>
        /// Runs frames while the wall clock (the one tournaments use) moves on, until _done or
        /// _seconds have passed.
        /// </summary>
        private static bool RunWhileTimePasses(Func<bool> _done, double _seconds)
        {
            // Sleeps 20 ms between ticks so that real time moves on. The final _done() reports
            // success even when it came true on the last pass.
            DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
            while (!_done() && DateTime.UtcNow < end)
            {
                Engine.Tick();
                System.Threading.Thread.Sleep(20);
            }
            return _done();
        }

        private static ShopItemCard Card(string _id)
        {
            // Inactive cards are searched too, and cards without a model are skipped. Single
            // throws unless exactly one card has the ID.
            return ScreenController.Instance.GetExistPanel<ShopPanel>().GetComponentsInChildren<ShopItemCard>(true)
                .Single(_card => _card.GetModel != null && _card.GetModel.ID == _id);
        }

        private static string Description(BasePanel _popup)
        {
            // Works for any panel that has a descriptionField text, including ConfirmPopupPanel
            // and the top panel.
            return Get<TMPro.TextMeshProUGUI>(_popup, "descriptionField").text;
        }

        /// <summary>
        /// The custom events the server stand-in holds for the player.
        /// </summary>
        private static List<JToken> ServerEvents(string _name)
        {
            // The file is read again on each call, so every event saved since the previous read is
            // seen.
            return ServerPlayer()["Events"].Where(_event => (string)_event["Name"] == _name).ToList();
        }

        /// <summary>
        /// The player's record as the server stand-in saved it.
        /// </summary>
        private static JToken ServerPlayer()
        {
            // The player's record is keyed by AccountManager.PlayFabId under Players in
            // playfab.json.
            return JObject.Parse(File.ReadAllText(Path.Combine(Engine.DataFolder, "playfab.json")))["Players"][AccountManager.PlayFabId];
        }
    }
}
