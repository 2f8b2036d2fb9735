/*
 * Main menu view that opens the match menu and reads leaderboards through Unity's Social API into
 * small rank-window caches. RefreshMenu builds four ILeaderboard entries on the same best-score
 * board: global and friends-only, each in a small and a large cache size. Each Get...ScoreCache
 * call goes through GetSocialCustomScoreCache, which allows one request at a time via a shared
 * flag and stores the caller's callbacks. It then lets _GetSocialScoreCache pick the rank window,
 * load it, refill the cache and report success or an error code. _GetScore uses this path to log
 * the user's window, retrying until a request is accepted.
 */
using System;
using System.Collections.Generic;
using BrataDor.Utils;
using ProjectBrataDor.Utils;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine;
using SolvaVo.AssetsManager;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using SolvaVo.FreeBlades;
namespace SolvaVo
{
    namespace FreeBlades
    {
        public class MainMenu : StandardMenuView
        {
            /// <summary>
            /// Refreshing rebuilds all four leaderboards and replaces their caches, discarding any
            /// cached windows; it must run before any score request, since the arrays start empty.
            /// </summary>
            public override void RefreshMenu()
            {
                InitSocialLeaderboards();
            }

            void OnDisable()
            {
            }

            public void PlayMatch()
            {
                // The match menu prefab is loaded asynchronously, and the transition runs from the
                // callback once the prefab is available.
                MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MatchMenuAsset, delegate (GameObject _menuPrefab)
                {
                    MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab);
                });
              
             
            }

            public void PlayLevel()
            {
            }

            public void Test()
            {
                _GetScore();
            }

            /// <summary>
            /// The retry is scheduled 0.1 s later through MonoBehaviour.Invoke by method name, so
            /// it depends on the name _GetScore staying as it is.
            /// </summary>
            private void _StartGetScore()
            {
                Invoke("_GetScore", 0.1f);
            }

            private void _StopGetScore()
            {
                CancelInvoke("_GetScore");
            }

            /// <summary>
            /// Requests the user-centred window from the global board, or from the friends board
            /// when Global is false; results only reach GenerateMenu, which logs them.
            /// </summary>
            private void _GetScore()
            {
                bool connection = false;
                if (Global)
                {
                    if (GetSocialGlobalScoreCache(SocialScoreCacheGetType.USER_SCORE, delegate (SocialScoreCache _socialGlobalScoreCache) {
                        EventMassPackCorridorGetSocialGlobalScoreCacheSuccess(_socialGlobalScoreCache);
                    }, delegate (int _errorCode) {
                        EventMassPackCorridorGetSocialGlobalScoreCacheError(_errorCode);
                    }) == true)
                    {
                        connection = true;
                    }
                }
                else if (GetSocialFriendsScoreCache(SocialScoreCacheGetType.USER_SCORE, delegate (SocialScoreCache _socialGlobalScoreCache)
                    {
                        EventMassPackCorridorGetSocialGlobalScoreCacheSuccess(_socialGlobalScoreCache);
                    }
                    , delegate (int _errorCode)
                    {
                        EventMassPackCorridorGetSocialGlobalScoreCacheError(_errorCode);
                    }) == true)
                {
                    connection = true;
                }

                // A false return means another request is still in flight, so the call is retried.
                // A request that is accepted but fails later does not trigger a retry.
                if(connection == false)
                {
                    _StartGetScore();
                }
            }

            private void EventMassPackCorridorGetSocialGlobalScoreCacheSuccess(SocialScoreCache _socialGlobalScoreCache)
            {
                GenerateMenu(_socialGlobalScoreCache);
            }

            private void EventMassPackCorridorGetSocialGlobalScoreCacheError(int _errorCode)
            {
                if (_errorCode != ERROR_CODE_SOCIAL_SCORE_NOT_LOGGED_IN && _errorCode != ERROR_CODE_SOCIAL_SCORE_AGE_RESTRICTION)
                {
                }
            }

            /// <summary>
            /// Writes one log entry listing position, user id and score for each cached entry; a
            /// null cache logs nothing.
            /// </summary>
            private void GenerateMenu(SocialScoreCache _scoreListCache)
            {
                if (_scoreListCache == null)
                {
                    return;
                }

                string s = "GenerateMenu " + _scoreListCache.score_.Count;
                for (int i = 0; i < _scoreListCache.score_.Count; i++)
                {
                    s += "\nposition: " + _scoreListCache.GetPosition(i);
                    s += "\nname: " + _scoreListCache.GetName(i);
                    s += "\nscore: " + _scoreListCache.GetScore(i);
                }
                DeveloperLog.Log(s, DeveloperLog.LogType.COMMON);
            }

            /// <summary>
            /// All four entries use the same leaderboard id and all-time scope. They differ only in
            /// user scope and in how many ranks their cache asks for, 5 or 15.
            /// </summary>
            private void InitSocialLeaderboards()
            {
                currentLeaderboard_[GLOBAL_LEADERBOARD_ID] = Social.CreateLeaderboard();
                currentLeaderboard_[GLOBAL_LEADERBOARD_ID].userScope = UserScope.Global;
                currentLeaderboard_[GLOBAL_LEADERBOARD_ID].timeScope = TimeScope.AllTime;
                currentLeaderboard_[GLOBAL_LEADERBOARD_ID].id = MassPack.GetGameCenterLeaderdoardId(LEADERBOARD_BEST_SCORE);
                socialScoreCache_[GLOBAL_LEADERBOARD_ID] = new SocialScoreCache(SOCIAL_GLOBAL_SCORE_CACHE_MAX_SIZE);

                currentLeaderboard_[GLOBAL_LEADERBOARD_BIG_ID] = Social.CreateLeaderboard();
                currentLeaderboard_[GLOBAL_LEADERBOARD_BIG_ID].userScope = UserScope.Global;
                currentLeaderboard_[GLOBAL_LEADERBOARD_BIG_ID].timeScope = TimeScope.AllTime;
                currentLeaderboard_[GLOBAL_LEADERBOARD_BIG_ID].id = MassPack.GetGameCenterLeaderdoardId(LEADERBOARD_BEST_SCORE);
                socialScoreCache_[GLOBAL_LEADERBOARD_BIG_ID] = new SocialScoreCache(SOCIAL_GLOBAL_BIG_SCORE_CACHE_MAX_SIZE);

                currentLeaderboard_[FRIENDS_LEADERBOARD_ID] = Social.CreateLeaderboard();
                currentLeaderboard_[FRIENDS_LEADERBOARD_ID].userScope = UserScope.FriendsOnly;
                currentLeaderboard_[FRIENDS_LEADERBOARD_ID].timeScope = TimeScope.AllTime;
                currentLeaderboard_[FRIENDS_LEADERBOARD_ID].id = MassPack.GetGameCenterLeaderdoardId(LEADERBOARD_BEST_SCORE);
                socialScoreCache_[FRIENDS_LEADERBOARD_ID] = new SocialScoreCache(SOCIAL_FRIENDS_SCORE_CACHE_MAX_SIZE);

                currentLeaderboard_[FRIENDS_LEADERBOARD_BIG_ID] = Social.CreateLeaderboard();
                currentLeaderboard_[FRIENDS_LEADERBOARD_BIG_ID].userScope = UserScope.FriendsOnly;
                currentLeaderboard_[FRIENDS_LEADERBOARD_BIG_ID].timeScope = TimeScope.AllTime;
                currentLeaderboard_[FRIENDS_LEADERBOARD_BIG_ID].id = MassPack.GetGameCenterLeaderdoardId(LEADERBOARD_BEST_SCORE);
                socialScoreCache_[FRIENDS_LEADERBOARD_BIG_ID] = new SocialScoreCache(SOCIAL_FRIENDS_BIG_SCORE_CACHE_MAX_SIZE);
            }

            /// <summary>
            /// Holds the success callback of the request in flight; each new request overwrites it.
            /// </summary>
            private event Action<SocialScoreCache> eventsMassPackCorridorGetSocialScoreCacheSuccess_; 

            /// <summary>
            /// Both handlers clear the in-flight flag before calling back, so a callback may start
            /// the next request directly.
            /// </summary>
            private void EventMassPackCorridorGetSocialScoreCacheSuccess(SocialScoreCache _socialScoreCache)
            {
                isGetSocialScoreCacheConnection_ = false;
                if (eventsMassPackCorridorGetSocialScoreCacheSuccess_ != null)
                {
                    eventsMassPackCorridorGetSocialScoreCacheSuccess_.Invoke(_socialScoreCache);
                }
            }

            

            private event Action<int> eventsMassPackCorridorGetSocialScoreCacheError_;

            private void EventMassPackCorridorGetSocialScoreCacheError(int _errorCode)
            {
                isGetSocialScoreCacheConnection_ = false;
                if (eventsMassPackCorridorGetSocialScoreCacheError_ != null)
                {
                    eventsMassPackCorridorGetSocialScoreCacheError_.Invoke(_errorCode);
                }
            }

            

            /// <summary>
            /// Dropping the callbacks does not clear the in-flight flag. The flag is still cleared
            /// when the pending load reports, and until then new requests are refused.
            /// </summary>
            public void CancelSocialScoreCache()
            {
                eventsMassPackCorridorGetSocialScoreCacheSuccess_ = null;
                eventsMassPackCorridorGetSocialScoreCacheError_ = null;
            }

            public bool GetSocialGlobalScoreCache(SocialScoreCacheGetType _scoreType, Action<SocialScoreCache> _successAction = null, Action<int> _errorAction = null)
            {
                return GetSocialCustomScoreCache(GLOBAL_LEADERBOARD_ID, _scoreType, _successAction, _errorAction);
            }

            public bool GetSocialGlobalBigScoreCache(SocialScoreCacheGetType _scoreType, Action<SocialScoreCache> _successAction = null, Action<int> _errorAction = null)
            {
                return GetSocialCustomScoreCache(GLOBAL_LEADERBOARD_BIG_ID, _scoreType, _successAction, _errorAction);
            }

            public bool GetSocialFriendsScoreCache(SocialScoreCacheGetType _scoreType, Action<SocialScoreCache> _successAction = null, Action<int> _errorAction = null)
            {
                return GetSocialCustomScoreCache(FRIENDS_LEADERBOARD_ID, _scoreType, _successAction, _errorAction);
            }
            public bool GetSocialFriendsBigScoreCache(SocialScoreCacheGetType _scoreType, Action<SocialScoreCache> _successAction = null, Action<int> _errorAction = null)
            {
                return GetSocialCustomScoreCache(FRIENDS_LEADERBOARD_BIG_ID, _scoreType, _successAction, _errorAction);
            }

            /// <summary>
            /// Returns false without side effects when a request is already running. Otherwise it
            /// returns true even when the result is an immediate not-logged-in error, which reaches
            /// the error callback before this returns.
            /// </summary>
            private bool GetSocialCustomScoreCache(int _boardId, SocialScoreCacheGetType _scoreType, Action<SocialScoreCache> _successAction = null, Action<int> _errorAction = null)
            {
                if (isGetSocialScoreCacheConnection_)
                {
                    return false;
                }
                isGetSocialScoreCacheConnection_ = true;

                this.eventsMassPackCorridorGetSocialScoreCacheSuccess_ = _successAction;
                this.eventsMassPackCorridorGetSocialScoreCacheError_ = _errorAction;

                // Authentication is checked after the callbacks are stored, so the not-logged-in
                // error reaches the caller's handler.
                if (Social.localUser.authenticated == false)
                {
                    EventMassPackCorridorGetSocialScoreCacheError(ERROR_CODE_SOCIAL_SCORE_NOT_LOGGED_IN);
                    return true;
                }
                _GetSocialScoreCache(_boardId, _scoreType);
                return true;
            }

            private void _GetSocialScoreCache(int _boardId, SocialScoreCacheGetType _scoreType)
            {
                // Window moves and cached reads need an existing cache; with an empty cache they
                // become a user-centred load.
                if (_scoreType == SocialScoreCacheGetType.CACHED_SCORE || _scoreType == SocialScoreCacheGetType.PREVIOUS_SCORE || _scoreType == SocialScoreCacheGetType.NEXT_SCORE)
                {
                    if (socialScoreCache_[_boardId].IsCached() == false)
                    {
                        _scoreType = SocialScoreCacheGetType.USER_SCORE;
                    }
                    else
                    {
                        // Rank 1 is the top, so there is nothing before it and the current cache
                        // is returned as it is.
                        if (_scoreType == SocialScoreCacheGetType.PREVIOUS_SCORE && socialScoreCache_[_boardId].startRank_ == 1)
                        {
                            EventMassPackCorridorGetSocialScoreCacheSuccess(socialScoreCache_[_boardId]);
                            return;
                        }
                        // Likewise, when the cache already reaches the board's maxRange, paging
                        // forward returns the current cache without loading.
                        if (_scoreType == SocialScoreCacheGetType.NEXT_SCORE && socialScoreCache_[_boardId].endRank_ >= currentLeaderboard_[_boardId].maxRange)
                        {
                            EventMassPackCorridorGetSocialScoreCacheSuccess(socialScoreCache_[_boardId]);
                            return;
                        }
                    }
                }
                switch (_scoreType)
                {
                    case SocialScoreCacheGetType.FIRST_SCORE:
                        {
                            // Range takes a start and a count: FIRST_SCORE starts at 0 and
                            // USER_SCORE at -1, each asking for cacheMaxSize entries.
                            currentLeaderboard_[_boardId].range = new Range(0, socialScoreCache_[_boardId].cacheMaxSize);
                        }
                        break;
                    case SocialScoreCacheGetType.USER_SCORE:
                        {
                            currentLeaderboard_[_boardId].range = new Range(-1, socialScoreCache_[_boardId].cacheMaxSize);
                        }
                        break;
                    case SocialScoreCacheGetType.PREVIOUS_SCORE:
                        {
                            // Steps back one window size, not below 0. Example: startRank_ 11 with
                            // size 5 gives Range(6, 5).
                            currentLeaderboard_[_boardId].range = new Range(Math.Max(0, socialScoreCache_[_boardId].startRank_ - socialScoreCache_[_boardId].cacheMaxSize), socialScoreCache_[_boardId].cacheMaxSize);
                        }
                        break;
                    case SocialScoreCacheGetType.NEXT_SCORE:
                        {
                            // Steps forward from the current start by one window size, capped at
                            // maxRange. Example: startRank_ 6, size 5 and maxRange 100 give
                            // Range(11, 5).
                            currentLeaderboard_[_boardId].range = new Range(Math.Min((int)currentLeaderboard_[_boardId].maxRange, socialScoreCache_[_boardId].startRank_ + socialScoreCache_[_boardId].cacheMaxSize), socialScoreCache_[_boardId].cacheMaxSize);
                        }
                        break;
                    case SocialScoreCacheGetType.CACHED_SCORE:
                        {
                            EventMassPackCorridorGetSocialScoreCacheSuccess(socialScoreCache_[_boardId]);
                            return;
                        }
                }

                // The callback reports true on success, and the cache is then rebuilt from
                // scratch, so entries from an old window never mix with the new one.
                currentLeaderboard_[_boardId].LoadScores((result) =>
                {
                    if (result)
                    {
                        socialScoreCache_[_boardId].score_.Clear();
                        socialScoreCache_[_boardId].profile_.Clear();
                        
                        socialScoreCache_[_boardId].startRank_ = 0;
                        socialScoreCache_[_boardId].endRank_ = 0;
                        socialScoreCache_[_boardId].maxRank_ = currentLeaderboard_[_boardId].maxRange;
                        


                        // The first returned score sets startRank_ and every score overwrites
                        // endRank_, so endRank_ ends as the rank of the last returned score; an
                        // empty result leaves both at 0.
                        int i = 0;
                        foreach (var score in currentLeaderboard_[_boardId].scores)
                        {
                            if (i == 0)
                            {
                                socialScoreCache_[_boardId].startRank_ = score.rank;
                            }
                            socialScoreCache_[_boardId].endRank_ = score.rank;
                            socialScoreCache_[_boardId].score_.Add(score);
                            i++;
                        }
                        
                        socialScoreCache_[_boardId].localUserRank_ = currentLeaderboard_[_boardId].localUserScore.rank;

                        // A successful load with no entries is reported as an error with
                        // ERROR_CODE_SOCIAL_SCORE_EMPTY_BOARD, not as success.
                        if (socialScoreCache_[_boardId].score_.Count == 0)
                        {
                            EventMassPackCorridorGetSocialScoreCacheError(ERROR_CODE_SOCIAL_SCORE_EMPTY_BOARD);
                            return;
                        }
                        EventMassPackCorridorGetSocialScoreCacheSuccess(socialScoreCache_[_boardId]);
                        return;
                    }
                    else
                    {
                        EventMassPackCorridorGetSocialScoreCacheError(ERROR_CODE_SOCIAL_SCORE_DEFAULT);
                        return;
                    }
                });
            }

            /// <summary>
            /// Holds one loaded window of a leaderboard: the scores in returned order, the first
            /// and last ranks, the board's maxRange and the local user's rank, with a window size
            /// fixed at construction.
            /// </summary>
            public class SocialScoreCache
            {
                public int startRank_;
                public int endRank_;
                public int localUserRank_;
                public uint maxRank_;
                private int cacheMaxSize_;
                public int cacheMaxSize { get { return cacheMaxSize_; } }
                public List<IScore> score_ = new List<IScore>();
                public List<IUserProfile> profile_ = new List<IUserProfile>();

                public SocialScoreCache(int _cacheMaxSize)
                {
                    this.cacheMaxSize_ = _cacheMaxSize;
                }

                
                public bool IsCached()
                {
                    return score_.Count > 0;
                }

                
                /// <summary>
                /// The index accessors return 0 or null for an index outside score_ instead of
                /// throwing.
                /// </summary>
                public int GetPosition(int id)
                {
                    if (id < 0 || id >= score_.Count)
                    {
                        return 0;
                    }
                    return score_[id].rank;
                }
                
                public string GetName(int id)
                {
                    if (id < 0 || id >= score_.Count)
                    {
                        return null;
                    }
                    return score_[id].userID;
                }
                
                public long GetScore(int id)
                {
                    if (id < 0 || id >= score_.Count)
                    {
                        return 0;
                    }
                    return score_[id].value;
                }

                

                /// <summary>
                /// profile_ is a separate list from score_, so an image is returned only where both
                /// lists reach the index.
                /// </summary>
                public Texture2D GetProfileImage(int id)
                {
                    if (id < 0 || id >= score_.Count)
                    {
                        return null;
                    }

                    if (id >= profile_.Count)
                    {
                        return null;
                    }
                    return profile_[id].image;
                }

                

                /// <summary>
                /// True when the window is non-empty and does not start at rank 1, matching the
                /// check that stops PREVIOUS_SCORE paging.
                /// </summary>
                public bool ArePreviousScores()
                {
                    return startRank_ != 1 && score_.Count != 0;
                }

                /// <summary>
                /// True when the window is non-empty and ends before the board's maxRange; the int
                /// endRank_ and the uint maxRank_ are both promoted to long for the comparison.
                /// </summary>
                public bool AreNextScores()
                {
                    return endRank_ < maxRank_ && score_.Count != 0;
                }
            }

            public enum SocialScoreCacheGetType
            {
                FIRST_SCORE,
                USER_SCORE,
                PREVIOUS_SCORE,
                NEXT_SCORE,
                CACHED_SCORE
            }

            /// <summary>
            /// Shared by all four boards, so only one leaderboard request can be pending at a time.
            /// </summary>
            private bool isGetSocialScoreCacheConnection_;

            /// <summary>
            /// Selects which board _GetScore reads: the global one when true, the friends one when
            /// false.
            /// </summary>
            private bool Global = true;

            public const string LEADERBOARD_BEST_SCORE = "Best Score";

            private const int SOCIAL_GLOBAL_SCORE_CACHE_MAX_SIZE = 5;
            private const int SOCIAL_GLOBAL_BIG_SCORE_CACHE_MAX_SIZE = 15;
            private const int SOCIAL_FRIENDS_SCORE_CACHE_MAX_SIZE = 5;
            private const int SOCIAL_FRIENDS_BIG_SCORE_CACHE_MAX_SIZE = 15;

            public const int LEADERBOARDS_NUMBER_MAX = 4;
            public const int GLOBAL_LEADERBOARD_ID = 0;
            public const int GLOBAL_LEADERBOARD_BIG_ID = 1;
            public const int FRIENDS_LEADERBOARD_ID = 2;
            public const int FRIENDS_LEADERBOARD_BIG_ID = 3;

            /// <summary>
            /// Codes passed to error callbacks; NOT_LOGGED_IN, DEFAULT and EMPTY_BOARD are raised
            /// in this class.
            /// </summary>
            public const int ERROR_CODE_SOCIAL_SCORE_NOT_LOGGED_IN = -1000;
            public const int ERROR_CODE_SOCIAL_SCORE_DEFAULT = 3000;
            public const int ERROR_CODE_SOCIAL_SCORE_AGE_RESTRICTION = 4000;
            public const int ERROR_CODE_SOCIAL_SCORE_EMPTY_BOARD = 5000;

            /// <summary>
            /// Indexed by the *_ID constants above; both arrays hold nulls until
            /// InitSocialLeaderboards fills them.
            /// </summary>
            ILeaderboard[] currentLeaderboard_ = new ILeaderboard[LEADERBOARDS_NUMBER_MAX];
            SocialScoreCache[] socialScoreCache_ = new SocialScoreCache[LEADERBOARDS_NUMBER_MAX];
        }
    }
}
