using Scripts.Core.Types;
using Scripts.Services.Jobs;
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
        public void FirstStartReachesTheMapWithANewProfileAndTheTutorial()
        {
            World.Run(FirstStart);
        }

        private static void FirstStart()
        {
            World.StartToMap();
            Assert.NotNull(PlayerData.Instance.DataModel);
            Assert.IsType<TutorialPanel>(ScreenController.Instance.GetTop());
            Assert.True(PlayerPrefs.HasKey("##COMMON"));
        }
    }
}
