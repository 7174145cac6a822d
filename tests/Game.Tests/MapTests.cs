using System;
using System.Linq;
using System.Reflection;
using Scripts.Core.Types;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        [Fact]
        public void Explore()
        {
            World.Run(ExploreBody);
        }

        private static void Dump(string tag)
        {
            Console.WriteLine("== " + tag + " TOP: " + ScreenController.Instance.GetTop());
            foreach (var pn in ScreenController.Instance.GetComponentsInChildren<BasePanel>(true)) Console.WriteLine("  PANEL " + pn + " shown " + pn.IsShown);
            foreach (var e in Engine.LoggedErrors) Console.WriteLine("  ERR: " + e);
            Engine.LoggedErrors.Clear();
        }

        [Fact]
        public void ExploreParcel()
        {
            World.Run(ParcelBody);
        }

        private static void ParcelBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(60);
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            var d = Singleton<PlayerData>.Instance.DataModel;
            d.Parcels.Add("CONTAINER_TUTORIAL_MAYORGIFT1", AddRewardReason.Tutorial, 1, false);
            Console.WriteLine($"parcels {d.Parcels.Count} coins {d.Cash.Coins} gems {d.Cash.Gems} chars {string.Join(",", d.Characters.Characters.Select(c => c.ID + ":" + c.Count))}");
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.subInventoryPanel.OnParcelElementClick();
            Engine.RunFrames(5);
            Dump("parcel");
            var p = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
            for (int i = 0; i < 6; i++) p.OnParcelClick();
            Engine.RunFrames(30);
            Dump("opened");
            Console.WriteLine($"parcels {d.Parcels.Count} coins {d.Cash.Coins} gems {d.Cash.Gems} chars {string.Join(",", d.Characters.Characters.Select(c => c.ID + ":" + c.Count))}");
            Engine.RunFrames(600);
            Dump("after 10s");
            var nextGo = (GameObject)typeof(ParcelOpenPanel).GetField("nextParcelGameobj", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(p);
            Console.WriteLine("next active " + nextGo.activeSelf);
            var dup = ScreenController.Instance.GetExistPanel<ActorDublicatePanel>();
            if (dup != null) dup.OnCloseClick();
            Engine.RunFrames(5);
            p.OnNextPurcelClick();
            for (int i = 0; i < 6; i++) p.OnParcelClick();
            Engine.RunFrames(600);
            Dump("second");
            Console.WriteLine($"parcels {d.Parcels.Count} coins {d.Cash.Coins} gems {d.Cash.Gems} tickets {d.Tickets.GetTicketsCount(TicketType.ESport_1)} chars {string.Join(",", d.Characters.Characters.Select(c => c.ID + ":" + c.Count))}");
            Console.WriteLine("next active " + nextGo.activeSelf);
        }

        [Fact]
        public void ExploreChars()
        {
            World.Run(CharsBody);
        }

        private static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

        private static void PatchArena()
        {
            var prefab = Resources.Load<CharacterInventoryPanel>("Panels/CharacterInventoryPanel");
            var scroll = F<ScrollRectExtentionArenaModel>(prefab, "scrollRectExtentionArenaModel");
            var elem = (InventoryArenaView)typeof(ScrollRectExtention<CharacterCollectionModel, InventoryArenaView>).GetField("elementPrefab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scroll);
            foreach (RectTransform point in F<System.Collections.Generic.List<RectTransform>>(elem, "spawnPointsList"))
            {
                if (point.GetComponent<ArenaSelectedPlatform>() == null) { point.gameObject.AddComponent<ArenaSelectedPlatform>(); Engine.FillPlaceholders(point.gameObject); }
            }
        }

        private static void CharsBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(60);
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            var d = Singleton<PlayerData>.Instance.DataModel;
            d.Characters.OpenCharacter("AARAV_BARISTA", false);
            d.Characters.OpenCharacter("AARAV_BARISTA", false);
            PatchArena();
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.OnInventoryButtonClicked();
            Engine.RunFrames(5);
            Dump("inv");
            var inv = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
            var views = inv.GetComponentsInChildren<ArenaCharacterView>(true);
            Console.WriteLine("views " + views.Length + " " + string.Join(",", views.Select(v => v.CurrentCharacterModel?.ID)));
            var aarav = views.First(v => v.CurrentCharacterModel != null && v.CurrentCharacterModel.ID == "AARAV_BARISTA");
            aarav.OnCharacterClick();
            Engine.RunFrames(5);
            Dump("select");
            var sel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
            sel.OnGetInfoClicked();
            Engine.RunFrames(5);
            Dump("info");
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            sel.OnUpgadeButtonClick();
            Engine.RunFrames(5);
            Dump("upgrade");
            ScreenController.Instance.GetExistPanel<UpgradeActorPopup>().OnOk();
            Engine.RunFrames(5);
            Dump("upgraded");
            var c = d.Characters.GetCharacterById("AARAV_BARISTA");
            Console.WriteLine($"lvl {c.Level} count {c.Count} coins {d.Cash.Coins}");
            sel.OnSellDublicatesButtonClick();
            Engine.RunFrames(5);
            Dump("sell");
            ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>()?.OnOk();
            Engine.RunFrames(5);
            Console.WriteLine($"lvl {c.Level} count {c.Count} coins {d.Cash.Coins}");
            c.DieInBattle();
            Engine.RunFrames(5);
            Dump("dead");
            Console.WriteLine("dead " + c.IsDead() + " price " + c.DeathTimerRestorePrice);
            sel.OnUseDeathTicketButtonClick();
            Engine.RunFrames(5);
            Dump("ticket");
            var tp = ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>();
            tp.TicketButton.OnTicketButtonClick();
            Engine.RunFrames(5);
            Dump("revived");
            Console.WriteLine("dead " + c.IsDead() + $" coins {d.Cash.Coins} gems {d.Cash.Gems}");
        }

        [Fact]
        public void ExploreRoll()
        {
            World.Run(RollBody);
        }

        private static void RollBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(60);
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            var d = Singleton<PlayerData>.Instance.DataModel;
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.OnSelectSquadButtonClicked("Office");
            Engine.RunFrames(2);
            var roll = ScreenController.Instance.GetExistPanel<RollPanel>();
            roll.OnRollButtonClick();
            Engine.RunFrames(200);
            Dump("rolled");
            var rd = InventoryManager.GetCurrentRollDataForLevel("Office");
            Console.WriteLine($"roll count {rd.Count} diff {rd.Difficulty} obj {rd.GameObjective} loot {rd.Loot} coins {d.Cash.Coins}");
            roll.OnRollButtonClick();
            Engine.RunFrames(200);
            Dump("rerolled");
            Console.WriteLine($"roll count {rd.Count} diff {rd.Difficulty} obj {rd.GameObjective} loot {rd.Loot} coins {d.Cash.Coins}");
            roll.OnSelectSquadButtonClick();
            Engine.RunFrames(5);
            Dump("squad");
            var squad = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();
            var cards = F<SelectCharacterCardItem[]>(squad, "selectCharacterCardItem");
            Console.WriteLine("cards " + cards.Length + " " + string.Join(",", cards.Select(c => c.GetModel?.characterModel?.ID)));
            Console.WriteLine("last selected " + string.Join(",", InventoryManager.GetLastSelectedCharacters().Select(c => c?.ID)));
            for (int k = 0; k < 3; k++)
            {
                cards[k].OnClickSlotButton();
                Engine.RunFrames(2);
                var asp = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();
                var items = asp.GetComponentsInChildren<SelectCharacterCardItem>(true).Where(c => c.GetModel != null).ToList();
                Console.WriteLine("offered " + string.Join(",", items.Select(c => c.GetModel.characterModel.ID)));
                items[0].OnSelectCardClick();
                Engine.RunFrames(2);
            }
            Dump("picked");
            Console.WriteLine("cards " + string.Join(",", cards.Select(c => c.GetModel?.characterModel?.ID)));
            Console.WriteLine("last selected " + string.Join(",", InventoryManager.GetLastSelectedCharacters().Select(c => c?.ID)) + " bonus " + InventoryManager.GetLastSelectedSquadBonusMatchId());
            squad.SelectSquadBonus.OnSelectNewSquadBonusClick();
            Engine.RunFrames(2);
            Dump("bonus");
            var bp = ScreenController.Instance.GetExistPanel<SelectSquadBonusPanel>();
            var bels = bp.GetComponentsInChildren<SquadBonusMatcElement>(true).Where(b => b.GetModel != null).ToList();
            Console.WriteLine("bonuses " + string.Join(",", bels.Select(b => b.GetModel.ID)));
            if (bels.Count > 0) bels[bels.Count - 1].OnSquadBonusMatchClicked();
            Engine.RunFrames(2);
            Console.WriteLine("bonus " + InventoryManager.GetLastSelectedSquadBonusMatchId());
            string scene = null;
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (a, b) => scene = b.name;
            squad.OnGoToBattle();
            Engine.RunFrames(5);
            Dump("battle");
            Console.WriteLine("scene " + scene + " " + PlayerPrefs.GetString("//selectedSqauddies"));
        }

        [Fact]
        public void ExploreDaily()
        {
            World.Run(DailyBody);
        }

        private static void DailyBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(60);
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            var d = Singleton<PlayerData>.Instance.DataModel;
            d.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-1);
            var dprefab = Resources.Load<DailyRewardPanel>("Panels/DailyRewardPanel");
            var clone = F<GameObject>(dprefab, "objectToClone");
            var dev = clone.AddComponent<DailyRewardElementView>(); Engine.FillPlaceholders(clone);
            var av = F<AwardView>(dev, "awardView"); var avc = F<GameObject>(av, "objectToClone"); avc.AddComponent<SubInventoryElementView>(); Engine.FillPlaceholders(avc);
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.OnSelectSquadButtonClicked("Office");
            Engine.RunFrames(2);
            ScreenController.Instance.GetExistPanel<RollPanel>().OnCloseButton();
            Engine.RunFrames(10);
            Dump("daily");
            Console.WriteLine($"day {d.DailyRewardModel.RewardDayCounter} last {d.DailyRewardModel.LastRewardDate} coins {d.Cash.Coins} gems {d.Cash.Gems} xp {d.PlayerDataModelCommon.PlayerExperience.Experience} lvl {d.PlayerDataModelCommon.PlayerExperience.Level}");
            var dp = ScreenController.Instance.GetExistPanel<DailyRewardPanel>();
            dp.OnCollectRewardClicked();
            Engine.RunFrames(600);
            Dump("claimed");
            Console.WriteLine($"day {d.DailyRewardModel.RewardDayCounter} last {d.DailyRewardModel.LastRewardDate} coins {d.Cash.Coins} gems {d.Cash.Gems} xp {d.PlayerDataModelCommon.PlayerExperience.Experience} lvl {d.PlayerDataModelCommon.PlayerExperience.Level}");
        }

        [Fact]
        public void ExploreXp()
        {
            World.Run(XpBody);
        }

        private class LevelUpClipEvent : StateMachineBehaviour
        {
            public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                animator.transform.parent.GetComponent<Scripts.UI.Rewards.PlayerExperienceView>().UpdateLevelUpText();
            }
        }

        private static void XpBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            Host.Scenes.Register();
            var buildMain = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Host.Scenes).GetMethod("BuildMain", BindingFlags.NonPublic | BindingFlags.Static));
            UnityEngine.SceneManagement.SceneManager.RegisterScene(Host.Scenes.Main, () => { buildMain(); new GameObject("PlayerRewardsPanel").AddComponent<Scripts.UI.Rewards.PlayerRewardsPanel>(); });
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.Scenes.Boot);
            Assert.True(Engine.RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.HasPanel<CityMapPanel>(), 600));
            Engine.RunFrames(60);
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            Dump("start");
            var hud = Scripts.UI.Rewards.PlayerRewardsPanel.PlayerExperience;
            Console.WriteLine("hud " + hud);
            var bar = F<Animator>(hud, "animator");
            bar.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle").AddState("LevelUp", 1f, ScriptableObject.CreateInstance<LevelUpClipEvent>())
                .AddTransition(null, "LevelUp", -1f, new AnimatorCondition("LevelUp", AnimatorConditionMode.If)).AddTransition("LevelUp", "Idle", 1f);
            var lup = Resources.Load<Scripts.UI.Panels.LevelUp.LevelUpPanel>("Panels/LevelUpPanel");
            var lanim = F<Animator>(F<Scripts.UI.Panels.LevelUp.LevelUpAnimator>(lup, "levelUpAnimator"), "animator");
            lanim.runtimeAnimatorController = new RuntimeAnimatorController().AddState("LU_idle_hide").AddState("LU_idle_show")
                .AddTransition("LU_idle_hide", "LU_idle_show", -1f, new AnimatorCondition("isShown", AnimatorConditionMode.If))
                .AddTransition("LU_idle_show", "LU_idle_hide", -1f, new AnimatorCondition("isShown", AnimatorConditionMode.IfNot));
            var d = Singleton<PlayerData>.Instance.DataModel;
            Singleton<SettingsProvider>.Instance.DailyRewardCollection.RewardsList[0].Award.xp = 120;
            d.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-1);
            var dprefab = Resources.Load<DailyRewardPanel>("Panels/DailyRewardPanel");
            var clone = F<GameObject>(dprefab, "objectToClone");
            var dev = clone.AddComponent<DailyRewardElementView>(); Engine.FillPlaceholders(clone);
            var av = F<AwardView>(dev, "awardView"); var avc = F<GameObject>(av, "objectToClone"); avc.AddComponent<SubInventoryElementView>(); Engine.FillPlaceholders(avc);
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            map.OnSelectSquadButtonClicked("Office");
            Engine.RunFrames(2);
            ScreenController.Instance.GetExistPanel<RollPanel>().OnCloseButton();
            Engine.RunFrames(10);
            Dump("daily");
            Console.WriteLine($"day {d.DailyRewardModel.RewardDayCounter} coins {d.Cash.Coins} gems {d.Cash.Gems} xp {d.PlayerDataModelCommon.PlayerExperience.Experience} lvl {d.PlayerDataModelCommon.PlayerExperience.Level}");
            ScreenController.Instance.GetExistPanel<DailyRewardPanel>().OnCollectRewardClicked();
            Console.WriteLine($"day {d.DailyRewardModel.RewardDayCounter} coins {d.Cash.Coins} gems {d.Cash.Gems} xp {d.PlayerDataModelCommon.PlayerExperience.Experience} lvl {d.PlayerDataModelCommon.PlayerExperience.Level}");
            Console.WriteLine("ran " + Engine.RunUntil(() => ScreenController.Instance.HasPanel<Scripts.UI.Panels.LevelUp.LevelUpPanel>(), 1200));
            Dump("levelup");
            Engine.RunFrames(60);
            var panel = ScreenController.Instance.GetExistPanel<Scripts.UI.Panels.LevelUp.LevelUpPanel>();
            panel?.Close();
            Console.WriteLine("closed " + Engine.RunUntil(() => !ScreenController.Instance.HasPanel<Scripts.UI.Panels.LevelUp.LevelUpPanel>(), 1200));
            Dump("end");
            Console.WriteLine($"day {d.DailyRewardModel.RewardDayCounter} coins {d.Cash.Coins} gems {d.Cash.Gems} xp {d.PlayerDataModelCommon.PlayerExperience.Experience} lvl {d.PlayerDataModelCommon.PlayerExperience.Level}");
        }

        private static void ExploreBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(60);
            ScreenController.Instance.GetTop().Close();
            Engine.RunFrames(5);
            Dump("start");
            CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
            foreach (var a in new Action[] { map.OnSettingsButtonClicked, () => map.OnSelectSquadButtonClicked("Office"), () => map.OnSelectSquadButtonClicked("Nope"), map.OnESportButtonClicked, map.OnShopButtonClicked, map.OnJobsButtonClicked, map.OnInventoryButtonClicked, map.OnRSSTheatreButtonClicked, map.OnPrisonClick, map.OnExpoClick })
            {
                try { a(); } catch (Exception e) { Console.WriteLine("THROW " + e); }
                Engine.RunFrames(30);
                Dump(a.Method.Name);
                var top = ScreenController.Instance.GetTop();
                if (!(top is CityMapPanel)) top.Close();
                Engine.RunFrames(5);
            }
        }
    }
}
