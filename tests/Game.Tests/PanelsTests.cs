using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Gameplay.PayToContinue;
using Scripts.UI.Panels.EsportReward;
using Scripts.UI.Panels.Jobs;
using Scripts.UI.Panels.LevelUp;
using Scripts.UI.Panels.PayToContinue;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PanelsTests
    {
        [Fact]
        public void Explore()
        {
            World.Run(ExploreBody);
        }

        private static void Try<T>(Action<T> _init) where T : BasePanel
        {
            int errors = Engine.LoggedErrors.Count;
            string result;
            try
            {
                T panel = ScreenController.Instance.Show<T>(false);
                _init?.Invoke(panel);
                Engine.RunFrames(3);
                result = ScreenController.Instance.GetTop() == panel ? "top" : "NOT TOP: " + ScreenController.Instance.GetTop();
                panel.Close();
                Engine.RunFrames(2);
            }
            catch (Exception e)
            {
                result = "THROWS " + e;
            }
            Console.WriteLine("PANEL " + typeof(T).Name + ": " + result);
            for (int i = errors; i < Engine.LoggedErrors.Count; i++)
            {
                Console.WriteLine("   ERR " + Engine.LoggedErrors[i]);
            }
        }

        private static void ExploreBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Console.WriteLine("START TOP " + ScreenController.Instance.GetTop());
            foreach (string e in Engine.LoggedErrors) Console.WriteLine("START ERR " + e);
            PlayerDataModel data = Singleton<PlayerData>.Instance.DataModel;
            CharacterModel hero = data.Characters.OpenCharacter("AARAV_BARISTA", false);
            LevelSetup level = MainController.Instance.LevelSetups[0];
            RectTransform rect = ScreenController.Instance.GetComponent<RectTransform>();
            Try<SettingsMenuPanel>(null);
            Try<ConfirmPopupPanel>(_p => _p.Init("t", "d"));
            Try<InputPopupPanel>(_p => _p.Init("t", "d", "p", _s => { }, "ok"));
            Try<AppUpdatePopupPanel>(_p => _p.Init("t", "d", () => { }, "ok"));
            Try<ShopPanel>(_p => _p.Init(ShopTabEnum.ParcelTab));
            Try<SelectSquadBonusPanel>(_p => _p.Init(new List<SquadBonusMatchModel>(), _m => { }));
            Try<LeaderboardPanel>(_p => _p.Init(LeaderboardTabEnum.ESport_1));
            Try<ESportPanelNew>(_p => _p.Init(false));
            Try<IntroductionPanel>(null);
            Try<HelpPanel>(null);
            Try<ActorDublicatePanel>(_p => _p.Init(hero, 1));
            Try<ParcelOpenPanel>(_p => _p.Init(new ParcelModel { ContainerName = "CONTAINER_1" }, null, null));
            Try<JobsPanel>(null);
            Try<LevelUpPanel>(_p => _p.Initialize(2));
            Try<ESportRewardPanel>(_p => _p.Init(new ESportTournamentResult { ScorePointsDelta = new List<int> { 1, 1, 1, 1, 1 }, TournamentId = "T", Rewards = new List<DropTableModel>() }, 10));
            Try<PayToContinuePanel>(_p => _p.Setup(new PayToContinueManager(), new EndGameModel { Parcels = new List<ParcelModel>(), ColectedLootInfo = new ColectedLootInfo(), DeadCharacters = new List<string>(), UsedCharacters = new List<string>() }, () => { }, () => { }));
            Try<InventoryPanel>(null);
            Try<DebugPanel>(null);
            Try<RSSPanel>(_p => _p.Init());
            Try<UpgradeActorPopup>(_p => _p.Init(() => { }, hero));
            Try<AccountPanel>(null);
            Try<SelectDeathTicketPanel>(_p => _p.Init(hero, rect, _v => { }));
            Try<FontTestPanel>(null);
            Try<EndGameplayPanel>(_p => _p.Initialize(new EndGameModel { EndGameState = EndGameState.Lose, Parcels = new List<ParcelModel>(), ColectedLootInfo = new ColectedLootInfo(), DeadCharacters = new List<string>(), UsedCharacters = new List<string>() }, new LevelRollModel(0, 0, 0), () => { }));
            Try<ActorSelectPanel>(_p => _p.InitSelector(_m => { }, data.Characters.Characters, new List<CharacterModel>()));
            Try<RollPanel>(_p => _p.Init(level));
            Try<TutorialPanel>(_p => _p.Init("text", () => { }));
            Try<CharacterInventoryPanel>(_p => _p.Init());
            Try<CharacterDetailInfoPanel>(_p => _p.Init(hero));
            Try<BattlePanel>(null);
            Try<PausePanel>(null);
            Try<SelectSquadPanel>(_p => _p.Init(level, new LevelRollModel(0, 0, 0)));
            Try<SelectCharacterPanel>(_p => _p.Init(hero, rect, _m => { }, _m => { }, _m => { }, (_m, _v) => { }));
            Try<DailyRewardPanel>(null);
        }
    }
}
