/*
 * Opens each panel over the map through ScreenController and checks that it reaches the top, shows
 * its texts, closes and logs nothing. Open records each panel that passes, and EveryPanel compares
 * that record against every concrete BasePanel subclass found by reflection. StackRules checks
 * that a unique popup is reused, how panels below are hidden or kept shown, and the order of close
 * actions. InputClose checks which popups Escape closes. Each case starts from StartOnTheMap
 * inside World.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scripts.Core.Types;
using Scripts.Gameplay.PayToContinue;
using Scripts.UI.Panels.EsportReward;
using Scripts.UI.Panels.Jobs;
using Scripts.UI.Panels.LevelUp;
using Scripts.UI.Panels.PayToContinue;
using UnityEngine;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
    /// <summary>
    /// Every panel opened on the map as the game opens it, and the screen stack's rules that the
    /// jobs rest on.
    /// </summary>
    public class PanelsTests
    {
        [Fact]
        public void EveryPanelOpensOnTopShowsItsDataAndCloses()
        {
            World.Run(EveryPanel);
        }

        [Fact]
        public void AUniquePopupOpensOnceOverTheTopAndClosingRunsTheCloseActions()
        {
            World.Run(StackRules);
        }

        [Fact]
        public void EscapeClosesTheTopPanelUnlessItBlocksInputClose()
        {
            World.Run(InputClose);
        }

        private static void EveryPanel()
        {
            StartOnTheMap();
            // A player with a name, whom the esport panel does not send to its introduction.
            Singleton<PlayerData>.Instance.AccountManager.DisplayName = "Player";
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            CharacterModel hero = data.Characters.OpenCharacter("AARAV_BARISTA", false);
            CharacterModel dead = data.Characters.OpenCharacter("RYAN_MIDDLEAGED", false);
            // The dead fighter is needed by SelectDeathTicketPanel further down.
            dead.DieInBattle();
            string name = hero.SettingsActorModel.GetName();
            LevelSetup level = MainController.Instance.LevelSetups[0];
            RectTransform rect = ScreenController.Instance.GetExistPanel<CityMapPanel>().JobsRect;
            EndGameModel lost = new EndGameModel { Parcels = new List<ParcelModel>(), ColectedLootInfo = new ColectedLootInfo(), UsedCharacters = new List<string>(), DeadCharacters = new List<string>() };
            ESportTournamentResult tournament = new ESportTournamentResult { TournamentId = "ESport_1" };
            // Five score deltas and five coin rewards give the reward panel data to show, and its
            // "+1" text comes from these deltas.
            for (int i = 0; i < 5; i++)
            {
                tournament.ScorePointsDelta.Add(1);
                tournament.Rewards.Add(new DropTableModel { Chance = 1f, Type = "Coins", Value = "82" });
            }
            List<Type> opened = new List<Type>();
            // Each Open adds its type only after all its checks pass, so the final comparison
            // counts only panels that worked.
            Open<SettingsMenuPanel>(opened, null);
            Open<ConfirmPopupPanel>(opened, _p => _p.Init("Title", "Text", () => { }, "Ok", () => { }, "Cancel"), "Title", "Text", "Cancel");
            Open<InputPopupPanel>(opened, _p => _p.Init("Name", "Enter", "Player", _s => { }, "Ok"), "Name", "Enter");
            Open<AppUpdatePopupPanel>(opened, _p => _p.Init("Update", "New", () => { }, "Go"), "Update");
            Open<ShopPanel>(opened, _p => _p.Init(ShopTabEnum.ParcelTab));
            Open<SelectSquadBonusPanel>(opened, _p => _p.Init(Singleton<SettingsProvider>.Instance.SquadsBonus.FindAllCompatibleBonusForSquad(new List<CharacterModel> { hero }), _m => { }));
            Open<LeaderboardPanel>(opened, _p => _p.Init(LeaderboardTabEnum.ESport_1));
            Open<ESportPanelNew>(opened, _p => _p.Init(false));
            Open<HelpPanel>(opened, null);
            Open<ActorDublicatePanel>(opened, _p => _p.Init(hero, 1), name, "+1");
            Open<ParcelOpenPanel>(opened, _p => _p.Init(new ParcelModel { ContainerName = "CONTAINER_1" }, null, null));
            Open<JobsPanel>(opened, null);
            Open<LevelUpPanel>(opened, _p => _p.Initialize(2));
            Open<ESportRewardPanel>(opened, _p => _p.Init(tournament, 10), "+1");
            Open<PayToContinuePanel>(opened, _p => _p.Setup(new PayToContinueManager("Low Income", "Easy"), lost, () => { }, () => { }));
            Open<InventoryPanel>(opened, InventoryTabs);
            Open<DebugPanel>(opened, null);
            Open<FontTestPanel>(opened, null);
            Open<RSSPanel>(opened, _p => _p.Init());
            Open<UpgradeActorPopup>(opened, _p => _p.Init(() => { }, hero));
            Open<AccountPanel>(opened, null);
            Open<SelectDeathTicketPanel>(opened, _p => _p.Init(dead, rect, _video => { }));
            Open<ActorSelectPanel>(opened, _p => _p.InitSelector(_m => { }, data.Characters.Characters, new List<CharacterModel>()));
            Open<RollPanel>(opened, _p => _p.Init(level));
            Open<SelectSquadPanel>(opened, _p => _p.Init(level, new LevelRollModel(0, 0, 0)));
            Open<TutorialPanel>(opened, _p => _p.Init("Tap here", () => { }), "Tap here");
            Open<CharacterInventoryPanel>(opened, _p => _p.Init());
            Open<CharacterDetailInfoPanel>(opened, _p => _p.Init(hero), name);
            Open<SelectCharacterPanel>(opened, _p => _p.Init(hero, rect, _m => { }, _m => { }, _m => { }, (_m, _video) => { }));
            Open<DailyRewardPanel>(opened, null, "Day 1");
            Open<PausePanel>(opened, null);
            Open<IntroductionPanel>(opened, null);
            // The battle's own panel: shown on the map as the squad screen does; it closes in the battle.
            Assert.Same(ScreenController.Instance.Show<BattlePanel>(), ScreenController.Instance.GetTop());
            // BattlePanel is added by hand because it is not opened through Open.
            opened.Add(typeof(BattlePanel));
            Engine.Tick();
            Assert.Empty(Engine.LoggedErrors);
            // Every panel but the map and the loader (both open at start) and the end screen (the battle's GameManager fills it).
            Type[] all = typeof(BasePanel).Assembly.GetTypes().Where(_t => _t.IsSubclassOf(typeof(BasePanel)) && !_t.IsAbstract).ToArray();
            // The types not opened, sorted by name, must be exactly these three. A new panel class
            // without an Open call above makes this fail.
            Assert.Equal(new[] { typeof(CityMapPanel), typeof(EndGameplayPanel), typeof(LoaderPanel) }, all.Except(opened).OrderBy(_t => _t.Name));
        }

        private static void StackRules()
        {
            StartOnTheMap();
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.OnShopButtonClicked();
            ShopPanel shop = ScreenController.Instance.GetExistPanel<ShopPanel>();
            // The map is hidden under the shop but kept: the same instance is still found.
            Assert.False(map.IsShown);
            Assert.Same(map, ScreenController.Instance.GetExistPanel<CityMapPanel>());
            ConfirmPopupPanel popup = ScreenController.Instance.Show<ConfirmPopupPanel>(true).Init("First", "One");
            // A second request returns the same popup and replaces its texts with "Second" and
            // "Two".
            Assert.Same(popup, MainController.ShowConfirmPopup("Second", "Two"));
            Assert.True(Shows(popup, "Second", "Two"));
            Assert.Same(popup, ScreenController.Instance.GetTop());
            // Unlike the map under the shop, the shop stays shown under a popup.
            Assert.True(shop.IsShown);
            popup.Close();
            Assert.Null(ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>());
            Assert.Same(shop, ScreenController.Instance.GetTop());

            List<string> closed = new List<string>();
            // Close actions run in the order they were added.
            shop.AddCloseActions(() => closed.Add("first"));
            shop.AddCloseActions(() =>
            {
                // By the time the actions run, the shop is already removed from the stack. The
                // popup opened here then lands over the map.
                closed.Add(ScreenController.Instance.GetExistPanel<ShopPanel>() == null ? "gone" : "still open");
                MainController.ShowConfirmPopup("After", "Shop");
            });
            shop.Close();
            // The second Close runs no actions again: closed holds just the two entries.
            shop.Close();
            Assert.Equal(new[] { "first", "gone" }, closed);
            Assert.True(map.IsShown);
            Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop());
            Engine.RunFrames(2);
            // Unity's == reports a destroyed object as null, so this confirms the shop was
            // destroyed, not just hidden.
            Assert.True(shop == null);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void InputClose()
        {
            StartOnTheMap();
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            AppUpdatePopupPanel update = MainController.ShowAppUpdatePopup();
            // Shown without arguments, the update popup carries these default texts.
            Assert.True(Shows(update, "New version", "A new version is out. Please update to keep playing."));
            ConfirmPopupPanel popup = MainController.ShowConfirmPopup("Title", "Text");
            // A popup with no callbacks closes on Escape, and the update popup below becomes the
            // top.
            Escape();
            Assert.True(popup == null);
            Assert.Same(update, ScreenController.Instance.GetTop());
            // The update popup blocks Escape and stays on top.
            Escape();
            Assert.Same(update, ScreenController.Instance.GetTop());
            update.Close();
            ConfirmPopupPanel choice = MainController.ShowConfirmPopup("Title", "Text", () => { }, "Ok", () => { }, "Cancel");
            // A popup with Ok and Cancel callbacks also ignores Escape.
            Escape();
            Assert.Same(choice, ScreenController.Instance.GetTop());
            Assert.True(map.IsShown);
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>
        /// A profile past the main and side tutorials, on the map with what the start opened over it
        /// (the daily reward, or the esport introduction that a player with no name gets) closed.
        /// </summary>
        private static void StartOnTheMap()
        {
            World.StartPastTutorial();
            // CloseAll leaves the map, and the tick lets the closes finish before the top is
            // checked.
            ScreenController.Instance.CloseAll();
            Engine.Tick();
            Assert.IsType<CityMapPanel>(ScreenController.Instance.GetTop());
        }

        /// <summary>
        /// Shows T as its callers do, runs two frames, checks it is the top panel showing _texts,
        /// closes it (some close after an animation) and checks nothing was logged.
        /// </summary>
        private static void Open<T>(List<Type> _opened, Action<T> _init, params string[] _texts) where T : BasePanel
        {
            T panel = ScreenController.Instance.Show<T>();
            // _init may be null for panels that need no data.
            _init?.Invoke(panel);
            // The introduction's first frame plays its video and loads the Main scene again.
            Engine.RunFrames(typeof(T) == typeof(IntroductionPanel) ? 0 : 2);
            Assert.Same(panel, ScreenController.Instance.GetTop());
            Assert.True(Shows(panel, _texts), typeof(T).Name + " shows " + string.Join(", ", _texts));
            panel.Close();
            // Unity's == with null becomes true once the panel is destroyed. The 300 limit allows
            // for close animations.
            Assert.True(Engine.RunUntil(() => panel == null, 300), typeof(T).Name + " closes");
            Assert.True(Engine.LoggedErrors.Count == 0, typeof(T).Name + ": " + string.Join("; ", Engine.LoggedErrors));
            // The type is recorded last, so a failed check leaves it out of the comparison.
            _opened.Add(typeof(T));
        }

        /// <summary>The inventory opens on its characters; each tab button's tap shows its tab.</summary>
        private static void InventoryTabs(InventoryPanel _panel)
        {
            // The panel opens on the characters tab, listing one element per character in the
            // profile.
            InventoryCharactersTab characters = Assert.IsType<InventoryCharactersTab>(Get<BaseTabPanel>(_panel, "currentTab"));
            Assert.Equal(Singleton<PlayerData>.Instance.DataModel.Characters.Characters.Count,
                Get<ScrollRectExtentionInventoryCharacterModel>(characters, "inventoryCharacterModelScroll").UIElementList.Count);
            // The last pair taps the characters tab again, so the panel ends on the tab it opened
            // on.
            foreach ((string button, string tab) in new[] { ("itemsTabButton", "itemsTab"), ("chestTabButton", "chestsTab"), ("charactersTabButton", "charactersTab") })
            {
                World.TapTab(_panel, button);
                BaseTabPanel shown = Get<BaseTabPanel>(_panel, tab);
                Assert.Same(shown, Get<BaseTabPanel>(_panel, "currentTab"));
                Assert.True(Get<GameObject>(shown, "rootGameObject").activeSelf);
            }
        }

        private static bool Shows(BasePanel _panel, params string[] _texts)
        {
            // The true argument includes inactive children, so texts on hidden objects count too.
            List<string> shown = _panel.GetComponentsInChildren<TMPro.TMP_Text>(true).Select(_text => _text.text).ToList();
            // With no texts, All returns true, so panels called without texts pass this check.
            return _texts.All(shown.Contains);
        }

        private static void Escape()
        {
            // The key is held for one tick and released for the next, so a later Escape is a fresh
            // press.
            Input.SetKey(KeyCode.Escape, true);
            Engine.Tick();
            Input.SetKey(KeyCode.Escape, false);
            Engine.Tick();
        }

    }
}
