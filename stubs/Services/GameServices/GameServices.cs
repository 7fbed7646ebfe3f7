// Stand-in for Google Play Games and UnityEngine.Social: signed in locally, without any account; achievement reports and the list are recorded.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) { }
        /// <summary>
        /// Empty, where Play Games makes itself Social.Active, so Social calls here never reach
        /// Google Play.
        /// </summary>
        public static void Activate() { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; Stubs.ServiceHost.Record("game services signed in locally"); callback?.Invoke(true); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
        /// <summary>
        /// The callback gets true whatever the ID.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Stubs.ServiceHost.Record("achievement " + achievementID + " " + progress); callback?.Invoke(true); }
        public static void ShowAchievementsUI() { Stubs.ServiceHost.Record("achievements list shown"); }
    }
}
