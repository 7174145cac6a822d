// Stand-in for the Google Play Games plugin for Unity (pre-v11 API), GooglePlayGames(.BasicApi): it activates but no sign-in is rebuilt, so the player is never authenticated, has no server auth code and no achievements UI opens.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        /// <summary>The requested scopes only matter to a real sign-in, which the stand-in does not have.</summary>
        public class Builder
        {
            public Builder RequestEmail()
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void SignOut()
        {
        }

        /// <summary>Null, as the plugin answers when no one is signed in.</summary>
        public string GetServerAuthCode()
        {
            return null;
        }

        public void ShowAchievementsUI()
        {
            if (DebugLogEnabled)
            {
                UnityEngine.Debug.Log("ShowAchievementsUI can only be called after authentication.");
            }
        }
    }
}
