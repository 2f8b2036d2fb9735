// Stand-in for Steamworks.NET's SteamUserStats (not the platform service): stats, achievements and ranked leaderboards of the local user, kept in SteamStore.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly List<string> boardNames = new List<string>();
        static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();

        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool StoreStats()
        {
            SteamStore.Current.Save();
            SteamAPI.Post(new UserStatsStored_t());
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            // Gives true and 0 for a stat never set, unlike Steam, which gives false for a name
            // the app does not define; the float stats and achievements below do the same.
            SteamStore.Current.intStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool GetStat(string pchName, out float pData)
        {
            SteamStore.Current.floatStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamStore.Current.intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            SteamStore.Current.floatStats[pchName] = fData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamStore.Current.achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamStore.Current.achievements[pchName] = true;
            return true;
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            // Any non-empty name counts as found, and its board is made on first use, unlike
            // Steam's FindLeaderboard, which fails for a board the app has not created.
            if (!string.IsNullOrEmpty(pchLeaderboardName))
            {
                if (!boardNames.Contains(pchLeaderboardName))
                {
                    boardNames.Add(pchLeaderboardName);
                }
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)(boardNames.IndexOf(pchLeaderboardName) + 1));
                result.m_bLeaderboardFound = 1;
            }
            return SteamAPI.Call(result);
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            Dictionary<ulong, int> board = Board(hSteamLeaderboard);
            ulong user = SteamUser.GetSteamID().m_SteamID;
            int best;
            if (board != null && (eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest || !board.TryGetValue(user, out best) || nScore > best))
            {
                board[user] = nScore;
                SteamStore.Current.Save();
            }
            return SteamAPI.Call(new LeaderboardScoreUploaded_t { m_bSuccess = (byte)(board != null ? 1 : 0) });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            ulong user = SteamUser.GetSteamID().m_SteamID;
            // Friends gives only the local user's entry here, and GlobalAroundUser is read as
            // absolute ranks, unlike Steam, which reads that range as offsets from the user's own
            // rank.
            return Download(hSteamLeaderboard, Ranked(hSteamLeaderboard).Where(entry => eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends
                ? entry.m_steamIDUser.m_SteamID == user
                : entry.m_nGlobalRank >= nRangeStart && entry.m_nGlobalRank <= nRangeEnd));
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            HashSet<ulong> users = new HashSet<ulong>(prgUsers.Take(cUsers).Select(id => id.m_SteamID));
            return Download(hSteamLeaderboard, Ranked(hSteamLeaderboard).Where(entry => users.Contains(entry.m_steamIDUser.m_SteamID)));
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries;
            if (downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) && index >= 0 && index < entries.Length)
            {
                pLeaderboardEntry = entries[index];
                return true;
            }
            pLeaderboardEntry = new LeaderboardEntry_t();
            return false;
        }

        static Dictionary<ulong, int> Board(SteamLeaderboard_t handle)
        {
            int index = (int)handle.m_SteamLeaderboard - 1;
            if (index < 0 || index >= boardNames.Count)
            {
                return null;
            }
            Dictionary<string, Dictionary<ulong, int>> boards = SteamStore.Current.leaderboards;
            if (!boards.ContainsKey(boardNames[index]))
            {
                boards[boardNames[index]] = new Dictionary<ulong, int>();
            }
            return boards[boardNames[index]];
        }

        // Highest score first; rank 1 is the top.
        static IEnumerable<LeaderboardEntry_t> Ranked(SteamLeaderboard_t handle)
        {
            // Ranks the highest score first whatever the board's sort method, unlike Steam, where
            // a board may rank the lowest score first; the KeepBest check above likewise keeps
            // only the higher score.
            Dictionary<ulong, int> board = Board(handle) ?? new Dictionary<ulong, int>();
            return board.OrderByDescending(pair => pair.Value).ThenBy(pair => pair.Key)
                .Select((pair, i) => new LeaderboardEntry_t { m_steamIDUser = new CSteamID(pair.Key), m_nGlobalRank = i + 1, m_nScore = pair.Value });
        }

        static SteamAPICall_t Download(SteamLeaderboard_t handle, IEnumerable<LeaderboardEntry_t> entries)
        {
            ulong id = (ulong)downloads.Count + 1;
            downloads[id] = entries.ToArray();
            return SteamAPI.Call(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboard = handle, m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(id), m_cEntryCount = downloads[id].Length });
        }
    }
}
