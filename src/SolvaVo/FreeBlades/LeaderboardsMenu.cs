/*
 * Shows the leaderboard panel for one story level and one difficulty, with a global or friends
 * filter. OnEnable picks a level from the story buttons, and every navigation handler re-enters
 * Generate, which destroys old rows, sets the labels and starts a fetch. The fetch is a small
 * state machine kept in the static ScoreState. Best asks for the top 15 entries; if the local
 * player ranks below 12th, Mine then asks for 5 entries around them, and GenerateCachedList builds
 * the rows. A cache request that returns false is retried through Update after a short delay, and
 * while NoLeaderboards is active every handler does nothing.
 */
using System.Collections.Generic;
using BrataDor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using BrataDor;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Story leaderboards
    /// </summary>
    public class LeaderboardsMenu : MonoBehaviour
    {
        public TMP_Text Title;
        public TextMeshProWithOutline Subtitle;
        public TMP_Text errorText;
        public GameObject AnyValue;
        public TMP_Text[] BestPlayer;
        public GameObject Prefab;
        public Transform Pivot;
        public Transform Space;
        public GameObject Loading;
        public LeaderboardsField Best;
        public GameObject NoLeaderboards;

        enum ScoreStates
        {
            Best,
            Mine,
            Done,
        }

        /// <summary>
        /// Rows spawned for the current board; Clean destroys them before each rebuild. The list is
        /// created on the first Clean, so Clean must run before InstantiateScore adds to it.
        /// </summary>
        private List<GameObject> Generated;
        public ButtonsGroup DifficultyLevels;

        /// <summary>
        /// Number of entries requested for the top board. It is also the row count shown when the
        /// player ranks 12th or better.
        /// </summary>
        public const int LEADERBOARD_CACHE_SIZE_MAX_BEST = 15;
        /// <summary>
        /// Number of entries requested around the local player's own rank when they fall outside
        /// the top 12.
        /// </summary>
        public const int LEADERBOARD_CACHE_SIZE_MAX_MINE = 5;

        private string LevelKey;
        private int LevelId = 0;
        private bool Friends = false;
        private int DisplayDifficulty = 0;

        public TextMeshProUGUI FilterText;
        /// <summary>
        /// Static, so every instance shares one fetch stage. _RefreshScore reads it to cancel a
        /// fetch that is still running.
        /// </summary>
        static ScoreStates ScoreState = ScoreStates.Done;
        /// <summary>
        /// Seconds left before TryGetScore is retried; Update only counts it down while it is
        /// positive.
        /// </summary>
        float _refreshScore;
        string GetLevelKey()
        {
            // LevelId indexes the story buttons, and that button's MapLevel supplies the key used
            // to look up level config.
            return MatchMenu.Instance.StoryButtons.Buttons[LevelId].GetComponent<MapLevel>().LevelKey;
        }

        bool NoScoresAvaiable()
        {
            // Doubles as the "no level available" flag: OnEnable turns NoLeaderboards on only when
            // no story level can be found.
            return NoLeaderboards.activeSelf;
        }
            
        public void OnEnable()
        {
            // A LevelId of 0 is treated as no level chosen, so the search moves forward from 0 for
            // the first available level.
            LevelId = MatchMenu.Instance.StoryButtons.CurrentId;
            if (LevelId == 0)
            {
                LevelId = MatchMenu.Instance.StoryButtons.GetNextAvailable(LevelId, false);
                // Still empty
                if (LevelId == 0)
                {
                    // No level exists, so the panel shows only the empty notice, and every other
                    // handler then bails out through NoScoresAvaiable.
                    NoLeaderboards.SetActive(true);
                    MassUtils.SetActive(errorText.transform.parent.gameObject, false);
                    DifficultyLevels.gameObject.SetActive(false);
                    AnyValue.SetActive(false);
                    Space.gameObject.SetActive(false);
                    Loading.gameObject.SetActive(false);
                    return;
                }
            }

            // Must be cleared before Generate, otherwise NoScoresAvaiable would stop Generate from
            // running.
            NoLeaderboards.SetActive(false);

            // Starts on the player's current story difficulty, and the button group is synced so
            // the arrows move from that selection.
            DisplayDifficulty = StoryData.GetStoryLevelDiffculty();
            DifficultyLevels.SetSelection(DisplayDifficulty);

            Generate(GetLevelKey());
        }

        void OnDisable()
        {
            // Destroys spawned rows when the panel closes, so reopening it never shows stale
            // entries.
            Clean();
        }

        void Clean()
        {
            if (Generated == null)
            {
                // First call only creates the list; there is nothing yet to destroy.
                Generated = new List<GameObject>();
            }
            else
            {
                for (int i = 0; i < Generated.Count; i++)
                {
                    Destroy(Generated[i]);
                }
                Generated.Clear();
            }

            // Resets the panel to a blank state: error, rows, separator and loading indicator are
            // hidden, while the difficulty selector stays visible.
            MassUtils.SetActive(errorText.transform.parent.gameObject, false);
            DifficultyLevels.gameObject.SetActive(true);
            AnyValue.SetActive(false);
            Space.gameObject.SetActive(false);
            Loading.gameObject.SetActive(false);

            for (int i = 0; i < BestPlayer.Length; i++)
            {
                BestPlayer[i].text = "";
            }
        }

        public void Generate(string LevelKey)
        {
            if (NoScoresAvaiable())
            {
                return;
            }

            Clean();

            // Stored so the filter and difficulty handlers can rebuild the same level without
            // looking it up again.
            this.LevelKey = LevelKey;

            // Generate filter text
            int PackId = MassText.GetPackId("MENU");
            if (Friends == true)
            {
                FilterText.text = MassText.Text(PackId, MassText.GetTextId(PackId, "LEADERBOARDS_FRIENDS"));
            }
            else
            {
                FilterText.text = MassText.Text(PackId, MassText.GetTextId(PackId, "LEADERBOARDS_GLOBAL"));
            }

            StoryModeConfig.StoryLevelConfig sLevelConfig = GameConfigManager.GetStoryLevelConfig(LevelKey);
            // A level with no config, or with scoring disabled, stops here after Clean, leaving a
            // blank panel with no fetch started.
            if(sLevelConfig == null)
            {
                return;
            }

            Subtitle.SetText(sLevelConfig.mapName);

            if (sLevelConfig.levelScoreboardConfig.disableScore == true)
            {
                return;
            }

            _RefreshScore();
        }

        public void SwitchFilter()
        {
            if (NoScoresAvaiable())
            {
                return;
            }

            MenuSounds.PlaySound("ButtonClick");
            // Toggles between the friends and global scopes; Generate then rewrites the filter
            // label and fetches again.
            Friends = !Friends;
            Generate(LevelKey);
        }

        public void MoveLeft()
        {
            if (NoScoresAvaiable())
            {
                return;
            }

            // Moves the selection only if the button group allows it, so a failed move avoids a
            // needless refetch.
            if (DifficultyLevels.MovePrevious())
            {
                DisplayDifficulty = DifficultyLevels.CurrentId;

                Generate(LevelKey);
            }
        }

        public void MoveRight()
        {
            if (NoScoresAvaiable())
            {
                return;
            }

            if (DifficultyLevels.MoveNext())
            {
                DisplayDifficulty = DifficultyLevels.CurrentId;

                Generate(LevelKey);
            }
        }

        public bool SwitchPrevious()
        {
            if (NoScoresAvaiable())
            {
                return false;
            }

            // A previous level is accepted only if it differs from the current one and is above 0,
            // so the switch never lands on the "no level" id.
            int NextLevel = MatchMenu.Instance.StoryButtons.GetPreviousAvailable(LevelId, false);
            if (NextLevel != LevelId && NextLevel > 0)
            {
                LevelId = NextLevel;
                OnLevelChanged();
                return true;
            }
            return false;
        }

        public bool SwitchNext()
        {
            if (NoScoresAvaiable())
            {
                return false;
            }

            // Unlike SwitchPrevious, any id that differs from the current one is accepted here.
            int NextLevel = MatchMenu.Instance.StoryButtons.GetNextAvailable(LevelId, false);
            if (NextLevel != LevelId)
            {
                LevelId = NextLevel;
                OnLevelChanged();
                return true;
            }
            return false;
        }

        public void OnLevelChanged()
        {
            if (NoScoresAvaiable())
            {
                return;
            }

            Generate(GetLevelKey());
        }

        public void OnDifficultyChanged(int id)
        {
            if (NoScoresAvaiable())
            {
                return;
            }

            // Selecting the difficulty already shown is ignored, which avoids a duplicate rebuild
            // and fetch.
            if(DisplayDifficulty == id)
            {
                return;
            }

            DisplayDifficulty = id;
            DifficultyLevels.SetSelection(DisplayDifficulty);
            Generate(LevelKey);
        }

        public bool InputHacks()
        {
            return false;
        }

        void Update()
        {
            // A pending retry fires once, on the frame the timer drops below zero. Unscaled time
            // keeps it running even when the game's time scale is 0.
            if (_refreshScore > 0)
            {
                _refreshScore -= Time.unscaledDeltaTime;
                if (_refreshScore < 0)
                {
                    TryGetScore();
                }
            }
        }

        void _StartGetScore()
        {
            // Schedules a retry about 0.1 seconds later, for example roughly six frames at 60 fps.
            _refreshScore = 0.1f;
        }

        void _StopGetScore()
        {
        }

        void _RefreshScore()
        {
            // A fetch from an earlier level, difficulty or filter is still in progress, so its
            // cache request is cancelled before the new one starts.
            if (ScoreState != ScoreStates.Done)
            {
                SocialScoreManager.CancelSocialScoreCache();
            }

            StoryModeConfig.StoryLevelConfig _sLevelConfig = GameConfigManager.GetStoryLevelConfig(LevelKey);
            if (_sLevelConfig != null)
            {
                // Resolves the board for the current level config and difficulty. The id is static
                // and is shared by both the Best and Mine requests.
                leaderboardId = StoryData.GetStoryLeaderboardId(_sLevelConfig, DisplayDifficulty);
                ScoreState = ScoreStates.Best;
                TryGetScore();
            }
        }

        void TryGetScore()
        {
            // Dispatches on the current stage, so a timer retry repeats whichever request last
            // failed to start.
            switch (ScoreState)
            {
                case ScoreStates.Best:
                    TryGetScoreBest();
                    break;

                case ScoreStates.Mine:
                    TryGetScoreMine();
                    break;
                default:
                    TryGetScoreClear();
                    break;
            }
        }


        void TryGetScoreBest()
        {
            // The loading indicator stays on until a success or error callback hides it.
            Loading.SetActive(true);

            // Update.
            bool hasNewData = false;

            // Init cache data.
            activeLeaderboardCacheId_Top = SocialScoreManager.InitLeaderboard(leaderboardId,
                Friends ? UserScope.FriendsOnly : UserScope.Global, LEADERBOARD_CACHE_SIZE_MAX_BEST);

            // Get custom cache and register callbacks.
            if (SocialScoreManager.GetSocialCustomScoreCache(activeLeaderboardCacheId_Top, SocialScoreManager.SocialScoreCacheGetType.FIRST_SCORE,
                    EventGetSocialGlobalScoreCacheSuccessBest, EventGetSocialGlobalScoreCacheError))
            {
                hasNewData = true;
            }

            // Refresh UI.
            if (!hasNewData)
            {
                // No request was registered, so the same Best request is tried again on a timer.
                _StartGetScore();
            }
        }

        void TryGetScoreMine()
        {
            // Requests the five-entry board in the same scope as the top list, fetched as the
            // user's own score position.
            Loading.SetActive(true);

            // Update.
            bool hasNewData = false;

            // Init cache data.
            activeLeaderboardCacheId_Mine = SocialScoreManager.InitLeaderboard(leaderboardId,
                Friends ? UserScope.FriendsOnly : UserScope.Global, LEADERBOARD_CACHE_SIZE_MAX_MINE);

            // Get custom cache and register callbacks.
            if (SocialScoreManager.GetSocialCustomScoreCache(activeLeaderboardCacheId_Mine, SocialScoreManager.SocialScoreCacheGetType.USER_SCORE,
                    EventGetSocialGlobalScoreCacheSuccessMine, EventGetSocialGlobalScoreCacheError))
            {
                hasNewData = true;
            }

            // Refresh UI.
            if (!hasNewData)
            {
                // Retries Mine, since ScoreState is still Mine when the timer fires.
                _StartGetScore();
            }
        }

        void TryGetScoreClear()
        {

        }



        void EventGetSocialGlobalScoreCacheSuccessBest(string _boardId, SocialScoreManager.SocialScoreCache _socialGlobalScoreCache)
        {
            Loading.SetActive(false);
            _socialGlobalScoreCache_Top = _socialGlobalScoreCache;

            // A rank of 12 or better, including 0 or less, means the top list already covers the
            // player, so no second request is made. Otherwise the state moves to Mine and the
            // user-centred board is fetched.
            if (_socialGlobalScoreCache_Top.localUserRank_ <= 12)
            {
                GenerateCachedList();
            }
            else
            {
                ScoreState = ScoreStates.Mine;
                TryGetScore();
            }
        }

        void EventGetSocialGlobalScoreCacheSuccessMine(string _boardId, SocialScoreManager.SocialScoreCache _socialGlobalScoreCache)
        {
            Loading.SetActive(false);
            _socialGlobalScoreCache_Mine = _socialGlobalScoreCache;

            // Show leaderboard.
            ScoreState = ScoreStates.Done;
            GenerateCachedList();
        }

        void GenerateCachedList()
        {
            DifficultyLevels.gameObject.SetActive(true);

            // Rows whose rank equals this value are flagged in InstantiateScore.
            PlayerRank = _socialGlobalScoreCache_Top.localUserRank_;
            int PlayerSpot = 10;
            int PlayerCache = 5;

            // Rank 12 or better: all 15 top entries are shown and none from Mine. For rank 20: 10
            // top rows, the separator (since 20 > 13), then 5 rows from Mine. For rank 13 the
            // separator is hidden, because row 10 is followed directly by the Mine rows.
            if (PlayerRank <= 12)
            {
                PlayerSpot = LEADERBOARD_CACHE_SIZE_MAX_BEST;
                PlayerCache = 0;
                Space.gameObject.SetActive(false);
            }
            else
            {
                Space.gameObject.SetActive(PlayerRank > 13);
            }

            // Sibling order restarts at the top of Pivot for each rebuild; InstantiateScore and
            // the separator both advance it in sequence.
            SiblingsId = 0;

            for (int i = 0; i < PlayerSpot; i++)
            {
                InstantiateScore(_socialGlobalScoreCache_Top.GetName(i), _socialGlobalScoreCache_Top.GetPosition(i), _socialGlobalScoreCache_Top.GetScore(i));
            }

            // Places the separator between the last top row and the first Mine row.
            if (Space.gameObject.activeSelf)
            {
                Space.SetSiblingIndex(SiblingsId);
                SiblingsId++;
            }

            for (int i = 0; i < PlayerCache; i++)
            {
                InstantiateScore(_socialGlobalScoreCache_Mine.GetName(i), _socialGlobalScoreCache_Mine.GetPosition(i), _socialGlobalScoreCache_Mine.GetScore(i));
            }
        }

        /// <summary>
        /// Static counter for the next sibling index under Pivot. InstantiateScore passes its
        /// incremented value to the row.
        /// </summary>
        static int SiblingsId = 0;
        void InstantiateScore(string _userName, int _userRank, long _userScore)
        {
            // Cache slots with no name create no row and do not advance the sibling index.
            if (string.IsNullOrEmpty(_userName) == true)
            {
                return;
            }

            GameObject newScore = Instantiate(Prefab, Pivot);
            newScore.transform.SetSiblingIndex(SiblingsId);
            SiblingsId++;

            newScore.SetActive(true);
            Generated.Add(newScore);

            LeaderboardsField current = newScore.GetComponent<LeaderboardsField>();
            
            // Marks that at least one entry exists so the results area is shown.
            AnyValue.SetActive(true);

            // The rank-1 name fills every best-player label, with underscores turned into line
            // breaks.
            if (_userRank == 1)
            {
                string BestPlayerName = _userName.Replace("_", "\n");
                for (int i = 0; i < BestPlayer.Length; i++)
                {
                    BestPlayer[i].text = BestPlayerName;
                }
            }

            // Set the value to the new space
            current.Set(_userRank, _userRank, _userName, (int)_userScore, _userRank == PlayerRank, SiblingsId);
        }

        void EventGetSocialGlobalScoreCacheSuccess(string _boardId, SocialScoreManager.SocialScoreCache _socialGlobalScoreCache)
        {
            // Filter leaderboard cache ids.
            if (string.CompareOrdinal(activeLeaderboardCacheId_Top, _boardId) != 0)
            {
                return;
            }

            // Get leaderboard index from filtered leaderboard cache id.
            StoryModeConfig.StoryLevelConfig _sLevelConfig = GameConfigManager.GetStoryLevelConfig(GetLevelKey());
            if (_sLevelConfig == null)
            {
                return;
            }

            for (int i_ = 0; i_ < LEADERBOARD_CACHE_SIZE_MAX_BEST; ++i_)
            {
                string _userName = _socialGlobalScoreCache.GetName(i_);
                if (string.IsNullOrEmpty(_userName))
                {
                    continue;
                }
                int _userRank = _socialGlobalScoreCache.GetPosition(i_);
                long _userScore = _socialGlobalScoreCache.GetScore(i_);

                LeaderboardsField current = null;

                GameObject newScore = Instantiate(Prefab, Pivot);
                newScore.transform.SetSiblingIndex(_userRank + 1);

                newScore.SetActive(true);
                Generated.Add(newScore);

                current = newScore.GetComponent<LeaderboardsField>();

                AnyValue.SetActive(true);

                if (_userRank == 1)
                {
                    string BestPlayerName = _userName.Replace("_", "\n");
                    for (int i = 0; i < BestPlayer.Length; i++)
                    {
                        BestPlayer[i].text = BestPlayerName;
                    }
                }

                // Set the value to the new space
                current.Set(_userRank, _userRank, _userName, (int)_userScore, false, 0);
            }
        }

        void EventGetSocialGlobalScoreCacheError(string _boardId, int _errorCode)
        {
    		// Loading is hidden and the state reset before the id check, so any failing request
    		// ends the fetch.
    		Loading.SetActive(false);
            ScoreState = ScoreStates.Done;

            // Filter leaderboard cache ids.
            if (string.CompareOrdinal(activeLeaderboardCacheId_Top, _boardId) != 0)
            {
                return;
            }

            // Only failures on the current top board show the error panel. Each handled code picks
            // its own localized message, and any other code gets the default message.
            MassUtils.SetActive(errorText.transform.parent.gameObject, true);

            AnyValue.SetActive(true);
            switch (_errorCode)
            {
                case -1000: errorText.text = MassTextCache.SocialPlatformText(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_SOCIAL_PLATFORM_ERROR_NOT_LOGGED_IN)); break;
                case 2000: errorText.text = MassTextCache.SocialPlatformText(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SOCIAL_PLATFORM_ERROR_NO_CONNECTION)); break;
                case 4000: errorText.text = MassTextCache.SocialPlatformText(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_SOCIAL_PLATFORM_ERROR_AGE_RESTRICTION)); break;
                case 5000: errorText.text = MassTextCache.SocialPlatformText(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_LEADERBOARD_EMPTY)); break;
                default: errorText.text = MassTextCache.SocialPlatformText(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_SOCIAL_PLATFORM_ERROR_DEFAULT)); break;
            }
        }

        /// <summary>
        /// Static, so it is shared across instances and reused by both request stages until
        /// _RefreshScore resolves a new one.
        /// </summary>
        static string leaderboardId;
        /// <summary>
        /// Cache id returned by InitLeaderboard for the top request; the error handler compares
        /// callback ids against it.
        /// </summary>
        string activeLeaderboardCacheId_Top;
        string activeLeaderboardCacheId_Mine;
        SocialScoreManager.SocialScoreCache _socialGlobalScoreCache_Top;
        SocialScoreManager.SocialScoreCache _socialGlobalScoreCache_Mine;
        /// <summary>
        /// Local player's rank from the top cache, compared with each row's rank so the matching
        /// row is flagged.
        /// </summary>
        int PlayerRank = 0;
    }
}
