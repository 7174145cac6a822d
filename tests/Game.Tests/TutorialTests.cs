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
                else if (top is ActorDublicatePanel dublicates)
                {
                    dublicates.OnCloseClick();
                }
            }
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
            World.StartToMap();
            var data = Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel;
            Console.WriteLine("top " + ScreenController.Instance.GetTop() + " step " + TutorialManager.Step + " chars " + data.Characters.Characters.Count
               + " basic4 " + data.Characters.Has4BasicCharacters() + " alive4 " + data.Characters.Has4NonDEadCharacter() + " coins " + data.Cash.Coins
               + " level " + data.PlayerDataModelCommon.PlayerExperience.Level + " jobsdone " + data.Jobs.HasCompletedJobs() + " name " + Scripts.Core.Types.Singleton<PlayerData>.Instance.AccountManager.DisplayName
               + " esport " + Scripts.Services.LevelRestrictions.BaseRestriction.PassRestriction(Scripts.Services.LevelRestrictions.RestrictionType.Location, Scripts.Services.LevelRestrictions.BuildingID.Esport));
            foreach (var c in data.Characters.Characters) Console.WriteLine(" char " + c.ID + " " + c.SettingsActorModel.Rarity + " dead " + c.IsDead());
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
