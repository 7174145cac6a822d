using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. Registers the scenes, loads the boot scene and runs
    /// frames, printing each scene and top panel as they change.
    /// Usage: dotnet run --project host [-- --frames N] [--scene NAME] (default 1800 frames, 30 s of
    /// game time, from the boot scene; --scene ActorEditors opens the actor editors instead).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] _args)
        {
            int frames = int.Parse(Option(_args, "--frames") ?? "1800");
            Scenes.Register();
            SceneManager.LoadScene(Option(_args, "--scene") ?? Scenes.Boot);
            string lastScene = null;
            string lastPanel = null;
            bool mapShown = false;
            for (int frame = 0; frame < frames && !Engine.QuitRequested; frame++)
            {
                Engine.Tick();
                string scene = SceneManager.GetActiveScene().name;
                BasePanel top = ScreenController.Instance != null ? ScreenController.Instance.GetTop() : null;
                string panel = top != null ? top.GetType().Name : "-";
                if (scene != lastScene || panel != lastPanel)
                {
                    Console.WriteLine("frame {0}: scene {1}, top panel {2}", frame, scene, panel);
                    lastScene = scene;
                    lastPanel = panel;
                }
                if (!mapShown && top != null && ScreenController.Instance.HasPanel<CityMapPanel>())
                {
                    mapShown = true;
                    Console.WriteLine("frame {0}: the map (CityMapPanel) is open", frame);
                }
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>The value after _name on the command line, else null.</summary>
        private static string Option(string[] _args, string _name)
        {
            int index = Array.IndexOf(_args, _name);
            return index >= 0 && index + 1 < _args.Length ? _args[index + 1] : null;
        }
    }
}
