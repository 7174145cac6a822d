using System;
using System.Linq;
using Scripts.Core.Types;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class MapTests
    {
        [Fact]
        public void Explore()
        {
            World.Run(ExploreBody);
        }

        private static void ExploreBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(120);
            Console.WriteLine("TOP: " + ScreenController.Instance.GetTop() + " step " + TutorialManager.Step + " logged " + AccountManager.UserLogedIn);
            foreach (var e in Engine.LoggedErrors) Console.WriteLine("ERR: " + e);
            var d = Singleton<PlayerData>.Instance.DataModel;
            Console.WriteLine($"coins {d.Cash.Coins} gems {d.Cash.Gems} parcels {d.Parcels.Count} level {d.PlayerDataModelCommon.PlayerExperience.Level}");
        }
    }
}
