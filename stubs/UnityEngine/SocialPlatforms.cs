// Stand-in for Unity's engine (UnityEngine.Social, UnityEngine.SocialPlatforms). No social service is signed in: authentication
// fails, there are no achievements and progress reports fail.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        DateTime lastReportedDate { get; }
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
    }
}
