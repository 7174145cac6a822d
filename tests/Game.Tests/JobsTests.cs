using System;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Services.Jobs;
using Scripts.Services.ServerTime;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class JobsTests
    {
        [Fact]
        public void Probe()
        {
            World.Run(ProbeBody);
        }

        private static void ProbeBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Assert.True(Engine.RunUntil(() => SingletonMonoBehaviour<ServerTimeService>.Instance.IsInitialized, 300));
            JobsKeeperModel keeper = Singleton<PlayerData>.Instance.DataModel.Jobs;
            Console.WriteLine("top " + ScreenController.Instance.GetTop());
            foreach (var s in keeper.AvailableJobSlots) Console.WriteLine("slot " + s.Index + " " + s.EndCoolDownTime);
            foreach (var j in keeper.ActiveJobs) Console.WriteLine("job " + j + " start " + j.StartTime + " now " + SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
            Console.WriteLine("cash " + Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.Cash);
            foreach (var e in Engine.LoggedErrors) Console.WriteLine("ERR " + e);
            ScreenController.Instance.CloseAll();
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnJobsButtonClicked();
            Engine.RunFrames(5);
            Console.WriteLine("top " + ScreenController.Instance.GetTop());
            foreach (var v in ScreenController.Instance.GetTop().GetComponentsInChildren<Scripts.UI.Panels.Jobs.JobItemView>(true)) Console.WriteLine("item " + v.ActiveJob + " slot " + v.JobSlot?.Index);
            foreach (var e in Engine.LoggedErrors) Console.WriteLine("ERR " + e);
        }
    }
}
