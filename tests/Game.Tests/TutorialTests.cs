using System;
using Scripts.Core.Types;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main tutorial and the side tutorials, driven by the player's taps on the tutorial overlay.
    /// </summary>
    public class TutorialTests
    {
        [Fact]
        public void Explore()
        {
            World.Run(ExploreBody);
        }

        private static void ExploreBody()
        {
            World.StartToMap();
            BuildPrefabs();
            Console.WriteLine(string.Join("\n", Engine.LoggedErrors)); Console.WriteLine("XPVIEW " + (Scripts.UI.Rewards.PlayerRewardsPanel.PlayerExperience == null) + " " + UnityEngine.Object.FindObjectOfType<Scripts.UI.Rewards.PlayerRewardsPanel>());
            Play(() => false, 3000);
            Console.WriteLine(string.Join("\n", Engine.LoggedErrors));
        }

        [Fact]
        public void ExploreSide()
        {
            World.Run(ExploreSideBody);
        }

        private static void ExploreSideBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            Host.Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.Scenes.Boot);
            for (int f = 0; f < 400; f++)
            {
                Engine.Tick();
                if (ScreenController.Instance == null) continue;
                string now = string.Join(",", System.Linq.Enumerable.Select(ScreenController.Instance.GetComponentsInChildren<BasePanel>(true), _p => _p.GetType().Name)) + " step " + TutorialManager.Step;
                if (now != last) { Console.WriteLine("BOOT " + f + " " + now); last = now; }
            }
            BuildPrefabs();
            Play(() => !string.IsNullOrEmpty(Singleton<PlayerData>.Instance.AccountManager.DisplayName), 600);
            Engine.RunFrames(5);
            ESportTabElement tab = ScreenController.Instance.GetExistPanel<ESportPanelNew>().SelectedESportTab;
            var data = Singleton<PlayerData>.Instance.DataModel;
            Console.WriteLine("tickets " + data.Tickets.GetTicketsCount(TicketType.ESport_1) + " state " + tab.State + " coins " + data.Cash.Coins + " gems " + data.Cash.Gems);
            for (int slot = 0; slot < 4; slot++)
            {
                tab.OnChangeSquadMember(slot);
                ScrollRectExtentionActorModel cards = Get<ScrollRectExtentionActorModel>(ScreenController.Instance.GetExistPanel<ActorSelectPanel>(), "scrollRectExtentionActorModel");
                System.Linq.Enumerable.First(cards.UIElementList, _card => Get<CharacterCardItemModel>(_card, "characterCardItemModel") != null).OnSelectCardClick();
            }
            Play(() => false, 5000);
            Console.WriteLine("name " + Singleton<PlayerData>.Instance.AccountManager.DisplayName + " coins " + data.Cash.Coins + " gems " + data.Cash.Gems + " step2 " + PlayerPrefs.GetInt("@@tutorialStep2", 0)
                + " tickets " + data.Tickets.GetTicketsCount(TicketType.ESport_1) + " parcels " + string.Join(",", System.Linq.Enumerable.Select(data.Parcels.Parcels, _p => _p.ContainerName + _p.count)));
            Console.WriteLine(string.Join("\n", Engine.LoggedErrors));
        }

        private static string last;

        /// <summary>
        /// Runs frames as a player would, tapping what the tutorial points at, until _done or _maxFrames.
        /// </summary>
        private static bool Play(Func<bool> _done, int _maxFrames)
        {
            for (int i = 0; i < _maxFrames && !_done(); i++)
            {
                Engine.Tick();
                BasePanel top = ScreenController.Instance.GetTop();
                string now = (TutorialManager.Step == null ? "-" : TutorialManager.Step.GetType().Name) + " top=" + (top == null ? "-" : top.GetType().Name)
                    + " idx=" + PlayerPrefs.GetInt("@@tutorial", 0) + " panels=" + ScreenController.Instance.transform.childCount;
                if (now != last)
                {
                    Console.WriteLine(i + ": " + now);
                    last = now;
                }
                Tap(top);
            }
            return _done();
        }

        private static void Tap(BasePanel _top)
        {
            InputPopupPanel input = ScreenController.Instance.GetExistPanel<InputPopupPanel>();
            if (_top is TutorialPanel panel && (Shown(panel, "continueButton") || Shown(panel, "pointer")))
            {
                panel.OnTutorialButtonClick();
            }
            else if (_top is ActorDublicatePanel dublicates)
            {
                dublicates.OnCloseClick();
            }
            else if (input != null)
            {
                input.transform.Find("inputFiled").GetComponent<TMP_InputField>().text = "Tester";
                input.OnOk();
            }
        }

        /// <summary>
        /// What the panel prefabs hold beyond blank references: the inventory arena's spawn points
        /// carry their platform.
        /// </summary>
        private static void BuildPrefabs()
        {
            InventoryArenaView arena = Get<InventoryArenaView>(Get<ScrollRectExtentionArenaModel>(Prefab<CharacterInventoryPanel>(), "scrollRectExtentionArenaModel"), "elementPrefab");
            foreach (RectTransform point in Get<System.Collections.Generic.List<RectTransform>>(arena, "spawnPointsList"))
            {
                point.gameObject.AddComponent<ArenaSelectedPlatform>();
                Engine.FillPlaceholders(point.gameObject);
            }
            ESportPanelNew esports = Prefab<ESportPanelNew>();
            for (int i = 0; i < 4; i++)
            {
                Set(Get<ESportTabElement>(esports, "eSportTab_" + i), "tournamentID", "ESport_" + (i + 1));
                Get<GameObject>(Get<TabButton>(esports, (i == 0 ? "e" : "E") + "SportTabButton_" + i), "lockImage").SetActive(false);
            }
            Scripts.UI.Panels.EsportReward.ESportRewardPanel reward = Prefab<Scripts.UI.Panels.EsportReward.ESportRewardPanel>();
            foreach (string rounds in new[] { "horizontalEsportItems", "verticalEsportItems" })
            {
                var items = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(Get<Scripts.UI.Panels.EsportReward.EsportRewardItem[]>(reward, rounds), 5));
                Set(reward, rounds, items);
                foreach (var item in items)
                {
                    GameObject box = Get<GameObject>(Get<Scripts.UI.Panels.EsportReward.EsportRewardBox>(item, "rewardBox"), "prefab");
                    box.AddComponent<Scripts.UI.Panels.EsportReward.EsportRewardBoxItem>();
                    Engine.FillPlaceholders(box);
                }
            }
        }

        private static T Prefab<T>() where T : BasePanel
        {
            return Resources.Load<T>("Panels/" + typeof(T).Name);
        }

        private static T Get<T>(object _target, string _field)
        {
            for (Type type = _target.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.FieldInfo field = type.GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (field != null)
                {
                    return (T)field.GetValue(_target);
                }
            }
            throw new MissingFieldException(_field);
        }

        private static void Set(object _target, string _field, object _value)
        {
            for (Type type = _target.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.FieldInfo field = type.GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(_target, _value);
                    return;
                }
            }
            throw new MissingFieldException(_field);
        }

        private static bool Shown(BasePanel _panel, string _child)
        {
            Transform child = _panel.transform.Find(_child);
            return child != null && child.gameObject.activeInHierarchy;
        }
    }
}
