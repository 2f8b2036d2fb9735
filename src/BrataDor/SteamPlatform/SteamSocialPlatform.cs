/*
 * Adapts Unity's Social API to SteamManager calls through one shared instance. Every score,
 * achievement and stat report stores its callback under a fresh id and passes that id to
 * SteamManager. ReportCompleted, hooked to all three completion events when the instance is
 * created, looks the id up, removes it and calls the callback with the result. Leaderboards and
 * the local user read SteamManager directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Steamworks;

namespace BrataDor.SteamPlatform
{
    /// <summary>
    /// Unity's Social API on top of SteamManager, set as Social.Active once Steam is initialized.
    /// Each report gets its own userData id, so its callback runs once, with its own result.
    /// </summary>
    public class SteamSocialPlatform : ISocialPlatform
    {
        /// <summary>
        /// The signed-in Steam user. Signing in succeeds exactly when SteamManager is initialized.
        /// </summary>
        public class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return SteamManager.IsAuthenticated(); }
            }

            public string id
            {
                get { return SteamManager.GetLocalUserSteamId().ToString(); }
            }

            public string userName
            {
                // Empty while not authenticated; otherwise the persona name Steam gives for the
                // current user's id.
                get { return authenticated ? SteamFriends.GetFriendPersonaName(SteamUser.GetSteamID()) : ""; }
            }

            public Texture2D image
            {
                get { return null; }
            }

            /// <summary>
            /// Answers at once, inside this call, with the current authenticated state; no sign-in
            /// is started.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(authenticated);
                }
            }
        }

        /// <summary>
        /// The private constructor keeps this the only instance, so the three event handlers are
        /// added once.
        /// </summary>
        public static readonly SteamSocialPlatform Instance = new SteamSocialPlatform();

        readonly LocalUser localUser_ = new LocalUser();
        readonly Dictionary<int, Action<bool>> pendingReports_ = new Dictionary<int, Action<bool>>();
        int lastReportId_;

        SteamSocialPlatform()
        {
            SteamManager.eventsSubmitScoreCompleted_ += ReportCompleted;
            SteamManager.eventsUpdateAchievementCompleted_ += ReportCompleted;
            SteamManager.eventsUpdateStatCompleted_ += ReportCompleted;
        }

        public ILocalUser localUser
        {
            get { return localUser_; }
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new SteamSocialLeaderboard();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            SteamManager.SubmitScore(board, score, AddReport(callback));
        }

        /// <summary>
        /// progress is a percentage, as in Unity's Social API.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Example: progress 50 is sent as 50 out of a maximum of 100.
            ReportProgress(achievementID, progress, 100.0, callback);
        }

        public void ReportProgress(string achievementID, double progress, double progressMax, Action<bool> callback)
        {
            // Values go to Steam as float, so doubles beyond float precision are rounded.
            SteamManager.UpdateAchievementProgress(achievementID, (float)progress, (float)progressMax, AddReport(callback));
        }

        public void ReportStatProgress(string statID, double progress, MassPackConfig.StatFormat format, Action<bool> callback)
        {
            SteamManager.UpdateStatProgress(statID, (float)progress, format, AddReport(callback));
        }

        public void ShowAchievementsUI()
        {
            SteamManager.ShowAchievementsUI();
        }

        public void ShowLeaderboardUI()
        {
            SteamManager.ShowLeaderboardUI();
        }

        int AddReport(Action<bool> callback)
        {
            // Ids count up from 1 across all three report kinds, so one dictionary serves every
            // completion event; a null callback is still stored so its entry is removed on
            // completion.
            pendingReports_[++lastReportId_] = callback;
            return lastReportId_;
        }

        void ReportCompleted(int reportId, bool success)
        {
            Action<bool> callback;
            if (pendingReports_.TryGetValue(reportId, out callback))
            {
                // The entry is removed before the callback runs, so a repeated completion for the
                // same id, or one for an id never issued, is ignored.
                pendingReports_.Remove(reportId);
                if (callback != null)
                {
                    callback(success);
                }
            }
        }
    }
}
