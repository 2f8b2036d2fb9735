// Stand-in for Unity's SocialPlatforms (not the engine): the interfaces a platform implements and Social forwarding to Social.Active; the default platform has no service, so sign-in and reports fail.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; set; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        ILeaderboard CreateLeaderboard();
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    public struct Range
    {
        public int from;
        public int count;
        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }

    public enum UserScope { Global = 0, FriendsOnly = 1 }
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }

    // The platform in use until a game sets Social.Active: no service is reachable.
    internal sealed class NoPlatform : ISocialPlatform, ILocalUser
    {
        sealed class Board : ILeaderboard
        {
            public string id { get; set; }
            public UserScope userScope { get; set; }
            public Range range { get; set; }
            public TimeScope timeScope { get; set; }
            public IScore localUserScore { get { return null; } }
            public uint maxRange { get { return 0; } }
            public IScore[] scores { get { return new IScore[0]; } }
            public void LoadScores(Action<bool> callback) { if (callback != null) callback(false); }
        }

        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public Texture2D image { get { return null; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }

        public ILocalUser localUser { get { return this; } }
        public ILeaderboard CreateLeaderboard() { return new Board(); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowLeaderboardUI() { }
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;

        /// <summary>
        /// The first read of Active installs a platform whose sign-in, score reports, progress
        /// reports and leaderboard loads all call back false, and whose UI calls do nothing. This
        /// differs from Unity, whose default platform in the editor is a local one that signs in
        /// with true and keeps scores in memory.
        /// </summary>
        public static ISocialPlatform Active { get { return active ?? (active = new NoPlatform()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
