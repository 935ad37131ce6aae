// Stand-in for sign-in and tracking SDKs (UnityEngine.Social, UnityEngine.SocialPlatforms, GooglePlayGames, GoogleAnalyticsV4): sign-in refuses, reports fail, analytics print.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public string userName { get { return string.Empty; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Unlike Unity, which asks the active social platform to sign in, this stub never tries
        /// and always calls back with false, so the user stays signed out.
        /// </summary>
        public void Authenticate(Action<bool> callback) { Debug.Log("Social: sign-in refused"); callback?.Invoke(false); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static SocialPlatforms.ILocalUser user = new SocialPlatforms.LocalUser();
        public static SocialPlatforms.ILocalUser localUser { get { return user; } }
        /// <summary>
        /// Every score report fails here with false, whereas Unity hands the score to the active
        /// platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("Social: report " + score + " to " + board + " failed (not signed in)"); callback?.Invoke(false); }
        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI (not signed in)"); }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) { UnityEngine.Debug.Log("PlayGames: initialize"); }
        public static PlayGamesPlatform Activate() { UnityEngine.Debug.Log("PlayGames: activate"); return Instance; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();
    public int sampleFrequency = 100;
    public void LogScreen(string title) { UnityEngine.Debug.Log("GoogleAnalytics: screen " + title); }
}
