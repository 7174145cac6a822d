using System;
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
            PlayerPrefs.SetInt("@@tutorial", 2);
            World.StartToMap();
            string last = null;
            for (int i = 0; i < 6000; i++)
            {
                Engine.Tick();
                BasePanel top = ScreenController.Instance.GetTop();
                string now = (TutorialManager.Step == null ? "-" : TutorialManager.Step.GetType().Name) + " top=" + (top == null ? "-" : top.GetType().Name)
                    + " idx=" + PlayerPrefs.GetInt("@@tutorial", 0);
                if (now != last)
                {
                    Console.WriteLine(i + ": " + now);
                    last = now;
                }
                if (top is TutorialPanel panel && Visible(panel, "continueButton", "pointer"))
                {
                    panel.OnTutorialButtonClick();
                }
            }
            Console.WriteLine(string.Join("\n", Engine.LoggedErrors));
        }

        private static bool Visible(TutorialPanel _panel, params string[] _names)
        {
            foreach (string name in _names)
            {
                Transform child = _panel.transform.Find(name);
                if (child != null && child.gameObject.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
