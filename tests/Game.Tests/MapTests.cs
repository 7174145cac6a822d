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
