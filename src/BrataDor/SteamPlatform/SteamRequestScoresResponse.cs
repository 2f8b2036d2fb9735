using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Steamworks;

namespace BrataDor.SteamPlatform
{
    /// <summary>
    /// The outcome of SteamManager.RequestScores. error is null on success; maxRange is the last
    /// rank the board has past this page, as SteamManager worked it out.
    /// </summary>
    public class SteamRequestScoresResponse
    {
        public string leaderboardId;
        public string error;
        public IScore[] scores = new IScore[0];
        public uint maxRange;

        public static SteamRequestScoresResponse GetBlankResponseWithError(string _error, string _leaderboardId)
        {
            SteamRequestScoresResponse response = new SteamRequestScoresResponse();
            response.error = _error;
            response.leaderboardId = _leaderboardId;
            return response;
        }

        /// <summary>
        /// Reads the first _entryCount downloaded entries, in rank order.
        /// </summary>
        public static SteamRequestScoresResponse GetResponseFromSteam(SteamSocialLeaderboard _leaderboard, SteamLeaderboard_t _steamLeaderboard, ELeaderboardDataRequest _leaderboardDataRequest, SteamLeaderboardEntries_t _steamLeaderboardEntries, int _entryCount, uint _entryCountMax, int _rankStart, int _rankCount)
        {
            List<IScore> scores = new List<IScore>();
            for (int i = 0; i < _entryCount; i++)
            {
                LeaderboardEntry_t entry;
                if (SteamUserStats.GetDownloadedLeaderboardEntry(_steamLeaderboardEntries, i, out entry, null, 0))
                {
                    scores.Add(new SteamSocialLeaderboard.Score(SteamFriends.GetFriendPersonaName(entry.m_steamIDUser), entry.m_nGlobalRank, entry.m_nScore));
                }
            }

            SteamRequestScoresResponse response = new SteamRequestScoresResponse();
            response.leaderboardId = _leaderboard.id;
            response.scores = scores.ToArray();
            response.maxRange = _entryCountMax;
            return response;
        }
    }
}
