using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs a static test body in a fresh copy of the game, the stand-ins and the host (their own
    /// statics), as a new start of the program would, over a data folder that later starts may share.
    /// </summary>
    public static class World
    {
        private static readonly string[] Isolated = { "Game", "Stubs", "Host", "Game.Tests" };

        public static string NewDataFolder()
        {
            return Directory.CreateTempSubdirectory("game-test-").FullName;
        }

        public static void Run(Action _body, string _dataFolder = null, bool _offline = false)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _dataFolder ?? NewDataFolder());
            Environment.SetEnvironmentVariable("PLAYFAB_OFFLINE", _offline ? "1" : null);
            Context context = new Context();
            try
            {
                Assembly tests = context.LoadFromAssemblyPath(typeof(World).Assembly.Location);
                tests.GetType(_body.Method.DeclaringType.FullName)
                    .GetMethod(_body.Method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        /// <summary>
        /// Inside a world: registers the host's scenes, loads the boot scene and runs frames until
        /// the map is open.
        /// </summary>
        public static void StartToMap()
        {
            Host.Scenes.Register();
            SceneManager.LoadScene(Host.Scenes.Boot);
            Assert.True(Engine.RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.HasPanel<CityMapPanel>(), 600));
            Engine.RunFrames(5);
        }

        /// <summary>
        /// Inside a world: marks the main tutorial done as TutorialManager saves it (and the side
        /// tutorials, unless asked not to) and starts to the map.
        /// </summary>
        public static void StartPastTutorial(bool _sideTutorialsToo = true)
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            foreach (string key in _sideTutorialsToo ? new[] { "@@tutorialXp", "@@tutorialJobs", "@@tutorialStore", "@@tutorialStep2" } : new string[0])
            {
                PlayerPrefs.SetInt(key, 1);
            }
            StartToMap();
        }

        /// <summary>
        /// Inside a world: taps slot _slot's card of a squad screen (SelectSquadPanel or
        /// ESportTabElement), then fighter _id (else the first one offered) in the picker, which closes.
        /// </summary>
        public static void PickSquadMember(Component _squad, int _slot, string _id = null)
        {
            Host.Scenes.Get<SelectCharacterCardItem[]>(_squad, "selectCharacterCardItem")[_slot].OnClickSlotButton();
            ScreenController.Instance.GetExistPanel<ActorSelectPanel>().GetComponentsInChildren<SelectCharacterCardItem>(true)
                .First(c => c.GetModel != null && (_id == null || c.GetModel.characterModel.ID == _id)).OnSelectCardClick();
            Assert.False(ScreenController.Instance.HasPanel<ActorSelectPanel>());
        }

        /// <summary>Inside a world: a tap on the tab button that _owner's field _field holds.</summary>
        public static void TapTab(object _owner, string _field)
        {
            Host.Scenes.Get<UnityEngine.UI.Button>(Host.Scenes.Get<TabButton>(_owner, _field), "button").onClick.Invoke();
        }

        /// <summary>Runs a world with the device's time zone set to _zone.</summary>
        public static void RunInZone(string _zone, Action _body, string _dataFolder = null)
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", _zone);
            TimeZoneInfo.ClearCachedData();
            try
            {
                Run(_body, _dataFolder);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        private class Context : AssemblyLoadContext
        {
            public Context() : base(true)
            {
            }

            protected override Assembly Load(AssemblyName _name)
            {
                if (Array.IndexOf(Isolated, _name.Name) < 0)
                {
                    return null;
                }
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, _name.Name + ".dll"));
            }
        }
    }
}
