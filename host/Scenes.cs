using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// What each scene holds, in place of Unity's scene files: the root objects and the values that
    /// only the scene sets. The engine stand-in fills every other serialized reference of a new
    /// root with a blank placeholder before Awake.
    /// </summary>
    public static class Scenes
    {
        public const string Boot = "Loader";
        public const string Main = "Main";
        public const string Game = "GameScene";
        public const string TutorialGame = "TutorialGameScene";

        public static readonly string[] LevelNames = { "Office", "Mall", "MusicFestival" };

        public static void Register()
        {
            SceneManager.RegisterScene(Boot, BuildBoot);
            SceneManager.RegisterScene(Main, BuildMain);
            SceneManager.RegisterScene(Game, BuildGame);
            SceneManager.RegisterScene(TutorialGame, BuildGame);
        }

        private static void BuildBoot()
        {
            GameObject root = BuildScreenRoot();
            Root<LoaderPanel>("LoaderPanel").transform.SetParent(root.transform, false);
        }

        private static void BuildMain()
        {
            BuildScreenRoot();
            Root<StoreManager>("StoreManager");
            Root<LocalPushNotificationsManager>("LocalPushNotificationsManager");
            MainController controller = Root<MainController>("MainController");
            controller.LevelSetups = new List<LevelSetup>();
            foreach (string name in LevelNames)
            {
                controller.LevelSetups.Add(Level(name));
            }
            controller.TutorialLevelSetup = Level(LevelNames[0]);
        }

        private static void BuildGame()
        {
            Root<GameManager>("GameManager");
        }

        private static GameObject BuildScreenRoot()
        {
            GameObject root = new GameObject("Canvas");
            root.AddComponent<RectTransform>();
            root.AddComponent<UIRoot>();
            root.AddComponent<ScreenController>();
            root.AddComponent<SoundsPlayer>();
            root.AddComponent<EventSystem>();
            return root;
        }

        private static T Root<T>(string _name) where T : Component
        {
            return new GameObject(_name).AddComponent<T>();
        }

        private static LevelSetup Level(string _name)
        {
            LevelSetup level = ScriptableObject.CreateInstance<LevelSetup>();
            level.Name = _name;
            level.MapSetupsCount = 1;
            return level;
        }
    }
}
