/*
 * Each test runs the game from its boot scene through World.Run and checks start-up: the map with
 * the tutorial on top, server time, the jobs service and the saved profile.
 * SecondStartLoadsTheSameProfile runs FirstStart twice over one folder and compares the access
 * tokens saved in token.txt.
 */
using System.IO;
using System.Reflection;
using Scripts.Core.Types;
using Scripts.Services.Jobs;
using Scripts.Services.ServerTime;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start-up jobs, from the host's boot scene.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartReachesTheMapWithANewProfileTheTutorialAndTheJobsBoard()
        {
            World.Run(FirstStart);
        }

        [Fact]
        public void SecondStartLoadsTheSameProfile()
        {
            string folder = World.NewDataFolder();
            World.Run(FirstStart, folder);
            string token = File.ReadAllText(Path.Combine(folder, "token.txt"));
            // Deleting the file makes the second run write its own token, so the comparison shows
            // both starts used one profile.
            File.Delete(Path.Combine(folder, "token.txt"));
            World.Run(FirstStart, folder);
            Assert.Equal(token, File.ReadAllText(Path.Combine(folder, "token.txt")));
        }

        [Fact]
        public void StartWhileTheServerRefusesTakesTheOfflinePathToTheMap()
        {
            World.Run(OfflineStart, null, true);
        }

        private static void FirstStart()
        {
            World.StartToMap();
            Assert.IsType<TutorialPanel>(ScreenController.Instance.GetTop());
            Assert.True(Engine.RunUntil(() => SingletonMonoBehaviour<ServerTimeService>.Instance.IsInitialized, 300));
            // The jobs service's readiness is a private field, read by reflection.
            Assert.True((bool)typeof(JobsService).GetField("isInitialized", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton<JobsService>.Instance));
            Assert.True(PlayerPrefs.HasKey("##COMMON"));
            string token = Path.Combine(Engine.DataFolder, "token.txt");
            if (!File.Exists(token))
            {
                File.WriteAllText(token, Singleton<PlayerData>.Instance.DataModel.AccessToken);
            }
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void OfflineStart()
        {
            World.StartToMap();
            Assert.False(PlayFab.PlayFabClientAPI.IsClientLoggedIn());
            // The offline run must log the failed login and still reach the map with an access
            // token.
            Assert.Contains("login failed", Engine.LoggedErrors);
            Assert.NotNull(Singleton<PlayerData>.Instance.DataModel.AccessToken);
        }
    }
}
