/*
 * Plays scenes of the game from the city map and checks what each tap leaves behind. Each fact
 * hands one private scenario to World.Run; every scenario starts with ToMap, calls the same
 * handlers that the prefabs' buttons call, moves time on with Engine.Tick, RunFrames or the
 * bounded RunUntil waits, then checks the player model, the screen stack, PlayerPrefs and the
 * server's saved JSON. The helpers at the end read that JSON back through Server, Events,
 * ServerData and ServerCharacters. Most scenarios finish by asserting that Engine.LoggedErrors is
 * empty, so any error logged along the way fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Scripts.Core.Types;
using Scripts.UI.Components;
using Scripts.UI.Panels.Jobs;
using Scripts.UI.Panels.LevelUp;
using Scripts.UI.Rewards;
using Scripts.UI.Rewards.Fly;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
    /// <summary>
    /// The jobs reached from the city map, through the handlers that their prefabs' buttons call,
    /// for a player past the main tutorial.
    /// </summary>
    public class MapTests
    {
        [Fact]
        public void MapButtonsAndTheWalletBarOpenTheirScreens()
        {
            World.Run(MapButtons);
        }

        [Fact]
        public void SettingsKeepSoundAndMusicAndOpenTheLinksAndHelp()
        {
            World.Run(SettingsMenu);
        }

        [Fact]
        public void CharactersAreBrowsedUpgradedSoldAndRevived()
        {
            World.Run(Characters);
        }

        [Fact]
        public void ParcelsOpenOneAfterAnotherWithTheirDuplicatesShown()
        {
            World.Run(Parcels);
        }

        [Fact]
        public void RollAndSquadWithItsBonusLeadToTheBattleLoad()
        {
            World.Run(RollAndSquad);
        }

        [Fact]
        public void StartsRollDifferently()
        {
            // Collects the roll strings from five separate runs; the set keeps only distinct ones.
            HashSet<object> rolls = new HashSet<object>();
            for (int i = 0; i < 5; i++)
            {
                // RollOnce cannot return a value through World.Run, so it leaves its roll in the
                // app domain's data store under "roll", which the next line reads back.
                World.Run(RollOnce);
                rolls.Add(AppContext.GetData("roll"));
            }
            // Passes as soon as two of the five runs differ. Five identical rolls fail, so a roll
            // fixed by a seed that never changes between runs is caught.
            Assert.True(rolls.Count > 1);
        }

        [Fact]
        public void DailyRewardIsClaimedOncePerServerDay()
        {
            World.Run(DailyRewards);
        }

        [Fact]
        public void XpFromARewardRaisesTheLevelOpensLevelUpAndUnlocksBuildings()
        {
            World.Run(XpAndLevelUp);
        }

        private static void MapButtons()
        {
            // The player's wallet starts at 100 coins and 10 gems, which the later scenarios count
            // from.
            CityMapPanel map = ToMap();
            // The wallet bar: the tutorial's parcel, 3 tickets, 100 coins and 10 gems.
            List<SubInventoryElementView> wallet = Get<List<SubInventoryElementView>>(map.subInventoryPanel, "uiElementList");
            // Only the first four wallet cells are compared, in order: parcels, tickets, coins,
            // gems.
            Assert.Equal(new[] { "1", "3", "100", "10" }, wallet.Take(4).Select(_cell => Get<TextMeshProUGUI>(_cell, "countText").text));
            // Every level in LevelNames has to open the roll screen; the loop stops at the first
            // one that does not.
            foreach (string level in Host.Scenes.LevelNames)
            {
                Opens<RollPanel>(() => map.OnSelectSquadButtonClicked(level));
            }
            Opens<SettingsMenuPanel>(map.OnSettingsButtonClicked);
            Opens<ESportPanelNew>(map.OnESportButtonClicked);
            Opens<ShopPanel>(map.OnShopButtonClicked);
            Opens<JobsPanel>(map.OnJobsButtonClicked);
            Opens<CharacterInventoryPanel>(map.OnInventoryButtonClicked);
            Opens<RSSPanel>(map.OnRSSTheatreButtonClicked);
            // Tapping the parcel cell with one parcel held opens the opening screen; Parcels
            // checks the case with none held.
            Opens<ParcelOpenPanel>(() => map.subInventoryPanel.parcelsModelView.OnElementClick(true));
            // The third cell, the coins, opens the shop.
            Opens<ShopPanel>(() => Get<List<SubInventoryElementView>>(map.subInventoryPanel, "uiElementList")[2].OnElementClick(false));

            // A level that the map's setups do not hold opens nothing but a popup.
            Opens<ConfirmPopupPanel>(() => map.OnSelectSquadButtonClicked("Moon"));
            // The unknown level must not have left a roll screen behind the popup.
            Assert.False(ScreenController.Instance.HasPanel<RollPanel>());

            Assert.Empty(Engine.LoggedErrors);
            // With only the map open, Escape asks the application to quit; one Tick lets the key
            // press be handled.
            Input.SetKey(KeyCode.Escape, true);
            Engine.Tick();
            Assert.True(Engine.QuitRequested);
        }

        private static void SettingsMenu()
        {
            CityMapPanel map = ToMap();
            map.OnSettingsButtonClicked();
            SettingsMenuPanel settings = ScreenController.Instance.GetExistPanel<SettingsMenuPanel>();
            Slider sound = Get<Slider>(settings, "soundSlider");
            // 0.4 becomes the saved volume through OnSoundValueChange; the toggles that follow
            // must not overwrite it.
            sound.value = 0.4f;
            settings.OnSoundValueChange();
            // Sound and music are both switched off; switching sound off moves the slider to 0,
            // checked next.
            settings.OnSoundToggleClick();
            settings.OnMusicToggleClick();
            Assert.Equal(0f, sound.value);
            settings.Close();
            // The values are only read after Close, so they must be in PlayerPrefs by then. Each
            // default is the opposite of the expected value, so a missing key also fails.
            Assert.Equal(0, PlayerPrefs.GetInt("SettingsSoundEnabledVolume", 1));
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("SettingsSoundVolume", 1f));
            Assert.Equal(0, PlayerPrefs.GetInt("SettingsMusicEnabledVolume", 1));

            // Sound on again comes back at the volume it had.
            map.OnSettingsButtonClicked();
            settings = ScreenController.Instance.GetExistPanel<SettingsMenuPanel>();
            // Switching sound back on must restore the 0.4 kept in PlayerPrefs rather than leave
            // the slider at 0.
            settings.OnSoundToggleClick();
            Assert.Equal(0.4f, Get<Slider>(settings, "soundSlider").value);
            // Each link button is fired through its Button's onClick, as a real tap would be, and
            // the opened address is compared.
            Get<LocalizedButton>(settings, "termsOfServiceButton").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("https://www.publisher.example/terms-of-service", Application.LastOpenedUrl);
            Get<LocalizedButton>(settings, "privacyPolicyButton").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("https://www.publisher.example/privacy-policy", Application.LastOpenedUrl);
            settings.OnClickHowToPlay();
            // How to play opens the help screen over the settings; it is closed before the
            // settings themselves.
            Assert.IsType<HelpPanel>(ScreenController.Instance.GetTop());
            ScreenController.Instance.GetTop().Close();
            settings.Close();
            // After the second Close, sound is saved as on again while music stays off from the
            // first visit.
            Assert.Equal(1, PlayerPrefs.GetInt("SettingsSoundEnabledVolume", 0));
            Assert.Equal(0, PlayerPrefs.GetInt("SettingsMusicEnabledVolume", 1));
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void Characters()
        {
            CityMapPanel map = ToMap();
            // The model is read straight from the PlayerData singleton, so the assertions below
            // see the same objects the panels change.
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            CharacterModel barista = data.Characters.GetCharacterById("AARAV_BARISTA");
            // A second card of the barista, and the last character of the second collection, as parcels grant them.
            data.Characters.OpenCharacter(barista.ID, false);
            data.Characters.OpenCharacter("ACTOR_16", false);
            map.OnInventoryButtonClicked();
            // The first page, the YouTubers' collection, opens its channel from the profile.
            Get<YoutuberProfileSubPanel>(ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>(), "youtuberProfileSubPanel").OnProfileClick();
            // Opening the profile of the first collection must open the channel address set for
            // it.
            Assert.Equal("https://www.youtube.com/@example", Application.LastOpenedUrl);

            // SelectInInventory returns the card of the tapped character; the same card is reused
            // for the upgrade and sale steps below.
            SelectCharacterPanel card = SelectInInventory(barista.ID);
            card.OnGetInfoClicked();
            // Assert.Same checks that the info screen holds this very model object, not an equal
            // copy.
            Assert.Same(barista, Get<CharacterModel>(ScreenController.Instance.GetExistPanel<CharacterDetailInfoPanel>(), "characterModel"));
            ScreenController.Instance.GetTop().Close();
            SelectInInventory("ACTOR_16").OnGetInfoClicked();
            Assert.Equal("ACTOR_16", Get<CharacterModel>(ScreenController.Instance.GetExistPanel<CharacterDetailInfoPanel>(), "characterModel").ID);
            ScreenController.Instance.GetTop().Close();

            // Level 0 to 1 takes one duplicate and 50 coins.
            card = SelectInInventory(barista.ID);
            // Cost worked through: coins 100 - 50 = 50; the count goes 2 - 1 = 1 as the duplicate
            // is spent, and the level becomes 1.
            card.OnUpgadeButtonClick();
            ScreenController.Instance.GetExistPanel<UpgradeActorPopup>().OnOk();
            Assert.Equal((1, 1, 50), (barista.Level, barista.Count, data.Cash.Coins));

            // Level 1 to 2 takes two duplicates and 100 coins: the player has 50.
            data.Characters.OpenCharacter(barista.ID, false);
            data.Characters.OpenCharacter(barista.ID, false);
            // With a count of 3 (two duplicates) but only 50 of the 100 coins, the upgrade shows a
            // popup and not the upgrade dialog.
            card.OnUpgadeButtonClick();
            Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop());
            Assert.False(ScreenController.Instance.HasPanel<UpgradeActorPopup>());
            ScreenController.Instance.GetTop().Close();
            // Nothing is spent on the refused upgrade: level 1, count 3, 50 coins.
            Assert.Equal((1, 3, 50), (barista.Level, barista.Count, data.Cash.Coins));

            // The two duplicates sell for 10 coins each.
            card.OnSellDublicatesButtonClick();
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            // Two duplicates at 10 coins: 50 + 20 = 70, and the count drops to the single card the
            // player keeps.
            Assert.Equal((1, 70), (barista.Count, data.Cash.Coins));

            // Two more sell at the same price.
            data.Characters.OpenCharacter(barista.ID, false);
            data.Characters.OpenCharacter(barista.ID, false);
            card.OnSellDublicatesButtonClick();
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            // 70 + 20 = 90, count again 1; the server is later checked for two sales of 20 coins
            // each.
            Assert.Equal((1, 90), (barista.Count, data.Cash.Coins));

            // Dead for an hour: reviving for cash costs gems by the time left.
            barista.DieInBattle();
            // One Tick after the death lets the card show the dead state before the death ticket
            // is used.
            Engine.Tick();
            card.OnUseDeathTicketButtonClick();
            SelectDeathTicketPanel tickets = ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>();
            Cash price = barista.DeathTimerRestorePrice;
            Assert.True(price.Gems > 0);
            // The cash button pays price.Gems out of the 10 gems the player starts with, as the
            // next assertions check.
            tickets.TicketButton.OnTicketButtonClick();
            Assert.False(barista.IsDead());
            Assert.Equal(10 - price.Gems, data.Cash.Gems);

            // A video takes three minutes (a basic character's) off the death time.
            CharacterModel guard = data.Characters.GetCharacterById("SECURITYGUARD");
            guard.DieInBattle();
            int before = guard.SecondsToResurect();
            SelectInInventory(guard.ID).OnUseDeathTicketButtonClick();
            tickets = ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>();
            Get<VideoDeathTicketButton>(tickets, "videoTicketButton").OnTicketButtonClick();
            // The video finishes on the frame after Play, so the reduction flag is awaited rather
            // than read at once.
            Assert.True(Engine.RunUntil(() => guard.VideoReductionUsed, 60));
            // 180 s off the timer, with two seconds of slack for the time that passes while
            // waiting; the guard must still be dead afterwards.
            Assert.InRange(before - guard.SecondsToResurect(), 3 * 60, 3 * 60 + 2);
            Assert.True(guard.IsDead());

            // Two more frames before reading the saved server state; every later server check is
            // made after a few frames have run as well.
            Engine.RunFrames(2);
            JObject server = Server();
            string[] spent = { "character_upgraded", "duplicates_sold", "duplicates_sold", "death_timer_reduced", "death_timer_reduced" };
            // Only the spending events are kept, in order: one upgrade, two sales and two
            // death-timer reductions (cash and video).
            Assert.Equal(spent, Events(server).Where(spent.Contains).ToArray());
            // Each sale reports 2 × 10 coins.
            Assert.Equal(new[] { 20, 20 }, server["Events"].Where(e => (string)e["Name"] == "duplicates_sold").Select(e => (int)e["Body"]["CoinsEarned"]));
            Assert.Equal(1, (int)ServerCharacters(server)["AARAV_BARISTA"]["l"]);
            // The server's coins match the local 90, so the last sale was saved.
            Assert.Equal(90, (int)ServerData(server, "##COMMON")["Cash"]["coins"]);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void Parcels()
        {
            CityMapPanel map = ToMap();
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            // The profile holds the tutorial's parcel; the mayor's gift is one more.
            data.Parcels.Add("CONTAINER_TUTORIAL_MAYORGIFT1", AddRewardReason.Tutorial, 1, false);
            // OnElementClick(true) on the parcel cell opens the parcel screen with both parcels
            // queued.
            map.subInventoryPanel.parcelsModelView.OnElementClick(true);
            ParcelOpenPanel panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
            GameObject next = Get<GameObject>(panel, "nextParcelGameobj");

            // The tutorial parcel: the barista again, a new scientist and 1-4 gems.
            OpenAndSeeDuplicate(panel, "AARAV_BARISTA");
            // One parcel is used up; the next-parcel button stays shown because the mayor's gift
            // remains.
            Assert.Equal(1, data.Parcels.Count);
            Assert.Equal(2, data.Characters.GetCharacterById("AARAV_BARISTA").Count);
            Assert.Equal(1, data.Characters.GetCharacterById("SCIENTIST").Count);
            // 10 starting gems plus the parcel's 1 to 4.
            Assert.InRange(data.Cash.Gems, 11, 14);
            Assert.True(next.activeSelf);

            // The mayor's gift: a second ACTOR_5, 10-49 coins and an e-sport ticket.
            panel.OnNextPurcelClick();
            OpenAndSeeDuplicate(panel, "ACTOR_5");
            Assert.Equal(0, data.Parcels.Count);
            Assert.Equal(2, data.Characters.GetCharacterById("ACTOR_5").Count);
            // 100 starting coins plus 10 to 49 from the gift.
            Assert.InRange(data.Cash.Coins, 110, 149);
            // The wallet's 3 tickets plus the gift's one e-sport ticket.
            Assert.Equal(4, data.Tickets.GetTicketsCount(TicketType.ESport_1));
            Assert.False(next.activeSelf);

            JObject server = Server();
            // Both parcels are gone from the server's inventory and from its ##PARCELS data, and
            // two opening events are logged in opening order.
            Assert.Empty(server["Inventory"]);
            Assert.Equal(new[] { "CONTAINER_TUTORIAL", "CONTAINER_TUTORIAL_MAYORGIFT1" },
                server["Events"].Where(e => (string)e["Name"] == "parcel_opened").Select(e => (string)e["Body"]["ParcelType"]));
            Assert.Empty((JArray)ServerData(server, "##PARCELS")["Parcels"]);

            // No parcel left: the wallet offers the shop.
            panel.Close();
            // With no parcel left, the same tap opens a popup instead of the opening screen; its
            // OK leads to the shop.
            map.subInventoryPanel.parcelsModelView.OnElementClick(true);
            Assert.False(ScreenController.Instance.HasPanel<ParcelOpenPanel>());
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>().OnOk();
            Assert.True(ScreenController.Instance.HasPanel<ShopPanel>());
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>A new player's first roll on the Office level, handed out of the world.</summary>
        private static void RollOnce()
        {
            // The Tick lets the roll screen open before its button is tapped.
            ToMap().OnSelectSquadButtonClicked("Office");
            Engine.Tick();
            ScreenController.Instance.GetExistPanel<RollPanel>().OnRollButtonClick();
            PlayerDataRollLevelModel saved = InventoryManager.GetCurrentRollDataForLevel("Office");
            // The difficulty, objective and loot form one string, so any change in one of them
            // makes two runs differ.
            AppDomain.CurrentDomain.SetData("roll", saved.Difficulty + "/" + saved.GameObjective + "/" + saved.Loot);
        }

        private static void RollAndSquad()
        {
            CityMapPanel map = ToMap();
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            map.OnSelectSquadButtonClicked("Office");
            Engine.Tick();
            RollPanel roll = ScreenController.Instance.GetExistPanel<RollPanel>();
            PlayerDataRollLevelModel saved = InventoryManager.GetCurrentRollDataForLevel("Office");

            // The first roll is free, the re-roll costs 10 coins; at level 1 neither rolls past
            // Normal nor the boss.
            foreach (int coins in new[] { 100, 90 })
            {
                // Each pass is one roll; the first loop value is 100 coins (free roll), the second
                // 90 (100 - 10 for the re-roll).
                roll.OnRollButtonClick();
                // 150 frames run before the coins and the saved roll are read.
                Engine.RunFrames(150);
                Assert.Equal(coins, data.Cash.Coins);
                Assert.InRange(saved.Difficulty, (int)GameDifficulty.Easy, (int)GameDifficulty.Normal);
                Assert.NotEqual((int)GameObjective.Boss, saved.GameObjective);
            }
            // Two rolls are recorded for the level: the free one and the paid re-roll.
            Assert.Equal(2, saved.Count);

            roll.OnSelectSquadButtonClick();
            SelectSquadPanel squad = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();
            string[] fighters = { "AARAV_BARISTA", "RYAN_MIDDLEAGED", "SECURITYGUARD", "ACTOR_5" };
            string loaded = null;
            // Records the name of the next active scene; it stays null while no scene loads.
            SceneManager.activeSceneChanged += (_previous, _next) => loaded = _next.name;

            // Two fighters are too few for a battle.
            World.PickSquadMember(squad, 0, fighters[0]);
            World.PickSquadMember(squad, 1, fighters[1]);
            // Going to battle with only slots 0 and 1 filled shows a popup; two frames later no
            // scene has loaded.
            squad.OnGoToBattle();
            Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop());
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(2);
            Assert.Null(loaded);

            World.PickSquadMember(squad, 2, fighters[2]);
            World.PickSquadMember(squad, 3, fighters[3]);
            // The saved selection keeps the slot order, with empty slots left out.
            Assert.Equal(fighters, InventoryManager.GetLastSelectedCharacters().Where(c => c != null).Select(c => c.ID).ToArray());
            // Two melee and two ranged fighters match both bonuses; the first is taken until the
            // player picks another.
            Assert.Equal("MELEE_SQUAD", InventoryManager.GetLastSelectedSquadBonusMatchId());
            squad.SelectSquadBonus.OnSelectNewSquadBonusClick();
            // Inactive elements are included, and those without a model are skipped, so only
            // offered bonuses are compared.
            SquadBonusMatcElement[] bonuses = ScreenController.Instance.GetExistPanel<SelectSquadBonusPanel>()
                .GetComponentsInChildren<SquadBonusMatcElement>(true).Where(b => b.GetModel != null).ToArray();
            Assert.Equal(new[] { "MELEE_SQUAD", "RANGED_SQUAD" }, bonuses.Select(b => b.GetModel.ID).ToArray());
            // Picking the second bonus closes the bonus screen and replaces the saved choice.
            bonuses[1].OnSquadBonusMatchClicked();
            Assert.False(ScreenController.Instance.HasPanel<SelectSquadBonusPanel>());
            Assert.Equal("RANGED_SQUAD", InventoryManager.GetLastSelectedSquadBonusMatchId());

            squad.OnGoToBattle();
            Assert.Empty(Engine.LoggedErrors);
            // The Game scene has to load within the wait; the squad saved in PlayerPrefs keeps the
            // slot order and a session-start event reaches the server.
            Assert.True(Engine.RunUntil(() => loaded != null, 10));
            Assert.Equal(Host.Scenes.Game, loaded);
            Assert.Equal(fighters, JsonUtility.FromJson<BattleActorsList>(PlayerPrefs.GetString("//selectedSqauddies")).ids.ToArray());
            Assert.Contains("game_session_start", Events(Server()));
        }

        private static void DailyRewards()
        {
            CityMapPanel map = ToMap();
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            // The last reward was taken yesterday by the server's clock.
            data.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-1);

            // Day 1: 50 coins.
            ClaimDailyReward(map);
            // Day 1 pays 50 coins: 100 + 50 = 150, and the claim is dated today.
            Assert.Equal((1, 150), (data.DailyRewardModel.RewardDayCounter, data.Cash.Coins));
            Assert.Equal(DateTime.UtcNow.Date, data.DailyRewardModel.LastRewardDate.Date);

            // The same day, the map offers nothing more.
            ComeBackToMap(map);
            // Ten frames give the map time to offer a reward, which must not appear on the same
            // day.
            Engine.RunFrames(10);
            Assert.False(ScreenController.Instance.HasPanel<DailyRewardPanel>());
            Assert.Equal(150, data.Cash.Coins);

            // A day later (the last claim moved back a day stands for both clocks moving on): day
            // 2, 2 gems, shown on its card.
            data.DailyRewardModel.LastRewardDate = data.DailyRewardModel.LastRewardDate.AddDays(-1);
            // The panel is left open so its cards can be read before the claim.
            ClaimDailyReward(map, false);
            // A gems card with a count of 2 must be among the shown rewards.
            Assert.Contains(ScreenController.Instance.GetExistPanel<DailyRewardPanel>().GetComponentsInChildren<FlyItemView>(), _item => (_item.ItemType, _item.MaxCount) == (RewardItemType.Gems, 2));
            ScreenController.Instance.GetExistPanel<DailyRewardPanel>().OnCollectRewardClicked();
            Assert.True(Engine.RunUntil(() => !ScreenController.Instance.HasPanel<DailyRewardPanel>(), 600));
            // The counter reaches 2, and 10 + 2 = 12 gems.
            Assert.Equal((2, 12), (data.DailyRewardModel.RewardDayCounter, data.Cash.Gems));
            Engine.RunFrames(2);
            Assert.Equal(2, (int)ServerData(Server(), "##COMMON")["DailyRewardModel"]["RewardDayCounter"]);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void XpAndLevelUp()
        {
            CityMapPanel map = ToMap();
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            // Settings of a title whose first daily reward gives 120 XP (level 2, which opens the
            // jobs building, starts at 100 XP).
            Singleton<SettingsProvider>.Instance.DailyRewardCollection.RewardsList[0].Award.xp = 120;
            data.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-1);

            LockBuilding[] locks = map.GetComponentsInChildren<LockBuilding>(true);
            // A building counts as locked while its lock object is active; First throws if no lock
            // has the given id.
            Func<BuildingID, bool> locked = _id => locks.First(l => Get<BuildingID>(l, "buildingID") == _id).gameObject.activeSelf;
            Assert.True(locked(BuildingID.Jobs));
            // The e-sport building is open at level 1 and the jobs building is not, so the claim
            // below can unlock it.
            Assert.False(locked(BuildingID.Esport));
            // Tapping the locked building floats the level it opens at.
            LockBuilding jobsLock = locks.First(l => Get<BuildingID>(l, "buildingID") == BuildingID.Jobs);
            // The Tick lets the tapped lock show its text; Single requires exactly one floating
            // text.
            jobsLock.OnClick();
            Engine.Tick();
            MovableText text = Get<MovableManager>(jobsLock, "movableManager").GetComponentsInChildren<MovableText>().Single();
            Assert.Equal("Opens at level 2", Get<TextMeshProUGUI>(text, "label").text);

            // Only the reward panel is opened here, then collected on the next line without
            // waiting for it to close.
            ClaimDailyReward(map, false);
            ScreenController.Instance.GetExistPanel<DailyRewardPanel>().OnCollectRewardClicked();

            // Level 2 at once, with its reward of 100 coins next to the day's 50.
            Assert.Equal((2, 120, 250), (data.PlayerDataModelCommon.PlayerExperience.Level, data.PlayerDataModelCommon.PlayerExperience.Experience, data.Cash.Coins));
            // 120 XP passes the 100 needed for level 2, so the jobs lock is already hidden.
            Assert.False(locked(BuildingID.Jobs));
            // The level-up screen appears later than the level itself; the map's level text reads
            // 2 by then.
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.HasPanel<LevelUpPanel>(), 600));
            Assert.Equal("2", Get<TextMeshProUGUI>(PlayerRewardsPanel.PlayerExperience, "levelText").text);
            LevelUpPanel levelUp = ScreenController.Instance.GetExistPanel<LevelUpPanel>();
            FlyItemView[] rewards = levelUp.GetComponentsInChildren<LevelUpRewardItem>().Select(r => r.FlyItem).ToArray();
            // The level-up screen shows exactly one reward: 100 coins.
            Assert.Equal((RewardItemType.Coins, 100), (rewards.Single().ItemType, rewards.Single().MaxCount));
            Button close = Get<LocalizedButton>(levelUp, "closeButton").GetComponent<Button>();
            // The close button is only tapped once it can be pressed; closing must not pay the 100
            // coins a second time, so coins stay 250.
            Assert.True(Engine.RunUntil(() => close.interactable, 60));
            close.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !ScreenController.Instance.HasPanel<LevelUpPanel>(), 600));
            Assert.Equal(250, data.Cash.Coins);
            Assert.Empty(Engine.LoggedErrors);
        }

        // ---- helpers ----

        /// <summary>
        /// A player past the main tutorial (its last step saved in "@@tutorial") on the map, the
        /// e-sport intro closed that opens over it for a player without a display name.
        /// </summary>
        private static CityMapPanel ToMap()
        {
            // Waits for the tutorial screen that opens over the map, closes it, and one Tick later
            // the map must be on top.
            World.StartPastTutorial(false);
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.GetTop() is TutorialPanel, 300));
            ScreenController.Instance.GetTop().Close();
            Engine.Tick();
            Assert.IsType<CityMapPanel>(ScreenController.Instance.GetTop());
            return ScreenController.Instance.GetExistPanel<CityMapPanel>();
        }

        /// <summary>Taps a map button, checks the screen it opens and goes back to the map.</summary>
        private static void Opens<T>(Action _tap) where T : BasePanel
        {
            _tap();
            Engine.RunFrames(2);
            // The panel's type name is the failure message, telling which tap failed.
            Assert.True(ScreenController.Instance.HasPanel<T>(), typeof(T).Name);
            // CloseAll clears whatever the tap opened, popups included, so each check starts again
            // from the map.
            ScreenController.Instance.CloseAll();
            Engine.RunFrames(2);
            // The map must be on top and shown again, not merely left on the stack.
            Assert.True(ScreenController.Instance.GetTop() is CityMapPanel && ScreenController.Instance.GetTop().IsShown);
        }

        /// <summary>The player opens a building and comes back: the map shows again and checks the daily reward.</summary>
        private static void ComeBackToMap(CityMapPanel _map)
        {
            // The roll screen of the first level is opened and closed at once, which brings the
            // map back.
            _map.OnSelectSquadButtonClicked(Host.Scenes.LevelNames[0]);
            ScreenController.Instance.GetExistPanel<RollPanel>().OnCloseButton();
        }

        private static void ClaimDailyReward(CityMapPanel _map, bool _claim = true)
        {
            ComeBackToMap(_map);
            // The reward panel must open within 30 of the waits; when _claim is false it is left
            // open for the caller.
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.HasPanel<DailyRewardPanel>(), 30));
            if (_claim)
            {
                ScreenController.Instance.GetExistPanel<DailyRewardPanel>().OnCollectRewardClicked();
                // Waits for the panel to close before returning, so the reward has been paid by
                // then.
                Assert.True(Engine.RunUntil(() => !ScreenController.Instance.HasPanel<DailyRewardPanel>(), 600));
            }
        }

        /// <summary>Taps a character in the inventory's collections, which opens its card.</summary>
        private static SelectCharacterPanel SelectInInventory(string _id)
        {
            // Tapping the background first; the character view is searched among inactive objects
            // too, so characters on pages not shown are found.
            ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>().OnBackgroundClicked();
            // First throws if no view holds the character, which fails the test.
            ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>().GetComponentsInChildren<ArenaCharacterView>(true)
                .First(v => v.CurrentCharacterModel != null && v.CurrentCharacterModel.ID == _id).OnCharacterClick();
            return ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
        }

        /// <summary>Taps the parcel until it opens, then waits for the duplicate it shows and closes that.</summary>
        private static void OpenAndSeeDuplicate(ParcelOpenPanel _panel, string _duplicate)
        {
            // Six taps to open the parcel; the duplicate screen is then awaited.
            for (int i = 0; i < 6; i++)
            {
                _panel.OnParcelClick();
            }
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.HasPanel<ActorDublicatePanel>(), 600));
            ActorDublicatePanel shown = ScreenController.Instance.GetExistPanel<ActorDublicatePanel>();
            // The duplicate screen must name the expected character and show +1.
            Assert.Equal(_duplicate, Get<CharacterModel>(shown, "characterModel").ID);
            Assert.Equal("+1", Get<TextMeshProUGUI>(shown, "characterDublicatesText").text);
            shown.OnCloseClick();
        }

        // What the server stand-in saved for the player.

        private static JObject Server()
        {
            // The saved file is read from disk each call, so it shows only what has been written
            // so far.
            JObject state = JObject.Parse(File.ReadAllText(Path.Combine(Engine.DataFolder, "playfab.json")));
            // Only the first player in the file is read; each scenario plays a single player.
            return (JObject)((JProperty)state["Players"].First).Value;
        }

        private static string[] Events(JObject _player)
        {
            return _player["Events"].Select(e => (string)e["Name"]).ToArray();
        }

        private static JObject ServerData(JObject _player, string _key)
        {
            // Each data entry holds its JSON as a string in Value, so it is parsed a second time.
            return JObject.Parse((string)_player["Data"][_key]["Value"]);
        }

        private static Dictionary<string, JToken> ServerCharacters(JObject _player)
        {
            // The characters are keyed by their id; ToDictionary throws if an id appears twice.
            return ServerData(_player, "##CHARACTERS_0")["CharactersPart"].ToDictionary(c => (string)c["id"]);
        }
    }
}
