/*
 * Holds one leaderboard page for Unity's Social API and loads it through SteamManager. LoadScores
 * takes a new request id, hooks a handler onto SteamManager's shared completion event and asks for
 * the scores. The handler ignores responses for other ids, unhooks itself and, on success, copies
 * the scores and maxRange. The local player's score is rebuilt from the localPlayer fields after
 * every matching response.
 */
using System;
using UnityEngine.SocialPlatforms;
using Steamworks;

namespace BrataDor.SteamPlatform
{
    /// <summary>
    /// A leaderboard page loaded through SteamManager. The localPlayer fields are written by
    /// SteamManager while a global request finds the player's own entry.
    /// </summary>
    public class SteamSocialLeaderboard : ILeaderboard
    {
        /// <summary>
        /// userID holds the player's display name, which the leaderboard menus show.
        /// </summary>
        public class Score : IScore
        {
            public string userID { get; private set; }
            public int rank { get; private set; }
            public long value { get; set; }

            public Score(string _userID, int _rank, long _value)
            {
                userID = _userID;
                rank = _rank;
                value = _value;
            }
        }

        /// <summary>
        /// Static, so request ids stay unique across every leaderboard listening on the one shared
        /// completion event.
        /// </summary>
        static int lastRequestId_;

        public string id { get; set; }
        public UserScope userScope { get; set; }
        public TimeScope timeScope { get; set; }
        public UnityEngine.SocialPlatforms.Range range { get; set; }
        public uint maxRange { get; private set; }
        public IScore[] scores { get; private set; }
        public IScore localUserScore { get; private set; }

        public CSteamID localPlayerUserId = CSteamID.Nil;
        public string localPlayerUserName = "";
        public int localPlayerRank = -1;
        public int localPlayerSerialRank = -1;
        public long localPlayerScore;

        public SteamSocialLeaderboard()
        {
            // The default page starts at rank 1 and holds 10 entries until a caller sets range.
            range = new UnityEngine.SocialPlatforms.Range(1, 10);
            scores = new IScore[0];
            // Before any load the local score is a placeholder with an empty name, rank -1 and
            // score 0.
            localUserScore = new Score(localPlayerUserName, localPlayerRank, localPlayerScore);
        }

        /// <summary>
        /// A failed or canceled request keeps the scores of the last good load.
        /// </summary>
        public void LoadScores(Action<bool> callback)
        {
            int requestId = ++lastRequestId_;
            Action<int, SteamRequestScoresResponse, bool> completed = null;
            completed = (int responseId, SteamRequestScoresResponse response, bool canceled) =>
            {
                // Every pending leaderboard's handler sees every response, so each one acts only
                // on its own request id.
                if (responseId != requestId)
                {
                    return;
                }
                SteamManager.eventsRequestScoresCompleted_ -= completed;

                // False when the request was canceled or the response carries a non-empty error;
                // the old scores and maxRange then stay.
                bool success = !canceled && string.IsNullOrEmpty(response.error);
                if (success)
                {
                    scores = response.scores;
                    maxRange = response.maxRange;
                }
                // Rebuilt even after a failure or cancel, from whatever SteamManager has written
                // into the localPlayer fields.
                localUserScore = new Score(localPlayerUserName, localPlayerRank, localPlayerScore);

                if (callback != null)
                {
                    callback(success);
                }
            };

            SteamManager.eventsRequestScoresCompleted_ += completed;
            SteamManager.RequestScores(this, requestId);
        }
    }
}
