// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Game Center / Play Games): a local user who is signed in; score and achievement reports succeed and are recorded.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState
    {
        Online,
        OnlineAndAway,
        OnlineAndBusy,
        Offline,
        Playing
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    internal sealed class LocalUser : ILocalUser
    {
        public string userName { get { return "Local Player"; } }
        public string id { get { return "local-player"; } }
        public UserState state { get { return UserState.Online; } }
        public Texture2D image { get { return null; } }
        public bool authenticated { get { return true; } }

        public void Authenticate(Action<bool> callback)
        {
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new LocalUser();

        // Stand-in-only: what was reported, as "leaderboardId=score" and "achievementId=progress".
        public static readonly List<string> Reports = new List<string>();

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Reports.Add(board + "=" + score);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reports.Add(achievementID + "=" + progress);
            callback(true);
        }

        // There is no platform UI to open.
        public static void ShowAchievementsUI()
        {
        }

        public static void ShowLeaderboardUI()
        {
        }
    }
}
