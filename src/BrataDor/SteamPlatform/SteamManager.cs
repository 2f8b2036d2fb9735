/*
 * Connects the game to Steam. Static entry points forward to one shared instance, which starts the
 * Steam API once and then serves authentication, achievements, stats, leaderboards, overlay state,
 * user lookup and UI language. Leaderboard work is asynchronous. Find, download and upload
 * requests wait in three FIFO queues, and Update advances at most one queue per frame. Each queue
 * keeps a single Steam call in flight; its CallResult handler dequeues the head, runs that
 * element's success or failure delegate and clears the queue's busy flag. Results reach callers
 * through static events carrying the caller's userData number, so subscribers must be attached
 * before the call. Steam callbacks are only dispatched inside SteamAPI.RunCallbacks, which Update
 * skips until _Init has succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using System.Text;
using Steamworks;
using SolvaVo.Collections;

namespace BrataDor.SteamPlatform
{
    /// <summary>
    /// Every static member here reaches per-instance state through
    /// Singleton&lt;SteamManager&gt;.Instance or InstanceOnDisable. Queues, busy flags, the
    /// leaderboard cache and the user-loading response therefore belong to whichever instance those
    /// return.
    /// </summary>
    public class SteamManager : Singleton<SteamManager>
    {
        /// <summary>
        /// Static, so it survives instance changes. Once any instance has started Steam, later
        /// _Init calls return at once and leave the new instance's m_bInitialized false.
        /// </summary>
        private static bool s_EverInialized;
        /// <summary>
        /// Set only by a successful SteamAPI.Init in _Init. Update, OnDestroy and every
        /// availability check read it, so while it is false no queue drains and no Steam call is
        /// made from this class.
        /// </summary>
        private bool m_bInitialized;
        private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

        /// <summary>
        /// The completion events are static. Subscribers outlive any one instance and must
        /// unsubscribe themselves; each private Event* helper skips the call when nobody is
        /// subscribed.
        /// </summary>
        public static event Action eventsAuthenticationSuccess_;
        private void EventAuthenticationSuccess()
        {
            if (eventsAuthenticationSuccess_ != null)
            {
                eventsAuthenticationSuccess_();
            }
        }

        public static event Action eventsAuthenticationFailure_;
        private void EventAuthenticationFailure()
        {
            if (eventsAuthenticationFailure_ != null)
            {
                eventsAuthenticationFailure_();
            }
        }

        /// <summary>
        /// The int is the userData the caller passed in, echoed back so a listener can match
        /// replies. The bool is true only when Steam accepted the change or the achievement was
        /// already unlocked.
        /// </summary>
        public static event Action<int, bool> eventsUpdateAchievementCompleted_;
        private void EventUpdateAchievementCompleted(int responseId, bool isSuccess)
        {
            if (eventsUpdateAchievementCompleted_ != null)
            {
                eventsUpdateAchievementCompleted_(responseId, isSuccess);
            }
        }

        /// <summary>
        /// Same contract as the achievement event: userData echoed back, and true only when the
        /// stat was raised and set.
        /// </summary>
        public static event Action<int, bool> eventsUpdateStatCompleted_;
        private void EventUpdateStatCompleted(int responseId, bool isSuccess)
        {
            if (eventsUpdateStatCompleted_ != null)
            {
                eventsUpdateStatCompleted_(responseId, isSuccess);
            }
        }

        /// <summary>
        /// Raised once per SubmitScore call, possibly in a later frame, after the leaderboard
        /// lookup and the upload have both gone through their queues.
        /// </summary>
        public static event Action<int, bool> eventsSubmitScoreCompleted_;
        private void EventSubmitScoreCompleted(int responseId, bool isSuccess)
        {
            if (eventsSubmitScoreCompleted_ != null)
            {
                eventsSubmitScoreCompleted_(responseId, isSuccess);
            }
        }

        /// <summary>
        /// The last flag is true only when the download was cancelled through
        /// CancelSteamDownloadScoreQueue. Failures that were not cancelled still produce a
        /// response, either built from an error tag or from the downloaded entries.
        /// </summary>
        public static event Action<int, SteamRequestScoresResponse, bool> eventsRequestScoresCompleted_;
        private void EventRequestScoresCompleted(int responseId, SteamRequestScoresResponse response, bool canceled)
        {
            if (eventsRequestScoresCompleted_ != null)
            {
                eventsRequestScoresCompleted_(responseId, response, canceled);
            }
        }

        public static event Action<int, SteamLoadUsersResponse> eventsLoadUsersCompleted_;
        private void EventLoadUsersCompleted(int responseId, SteamLoadUsersResponse response)
        {
            if (eventsLoadUsersCompleted_ != null)
            {
                eventsLoadUsersCompleted_(responseId, response);
            }
        }

        // Platforms agnostic callbacks

        public void AuthenticationSuccess(string empty)
        {
            // The string argument is ignored; the call just raises the static success event.
            EventAuthenticationSuccess();
        }

        public void AuthenticationFailure(string empty)
        {
            EventAuthenticationFailure();
        }

        /// <summary>
        /// Reads the flag through Singleton&lt;SteamManager&gt;.Instance rather than a static copy,
        /// so it reflects the instance that instance accessor returns.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                return Singleton<SteamManager>.Instance.m_bInitialized;
            }
        }

        /// <summary>
        /// Falls back to HardwareType.Steam when Steam is not initialized, since SteamUtils cannot
        /// be asked then. It returns SteamDeck only when the API is up and reports a Deck.
        /// </summary>
        public static HardwareType GetHardwareType()
        {
            if (SteamManager.Initialized)
            {
                if (SteamUtils.IsSteamRunningOnSteamDeck())
                {
                    return HardwareType.SteamDeck;
                }
            }

            return HardwareType.Steam;
        }

        [AOT.MonoPInvokeCallback(typeof(SteamAPIWarningMessageHook_t))]
        static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
        {
        }

        /// <summary>
        /// Must be called before anything else here does useful work. Until it succeeds, every
        /// query answers false, null or 0 and every request reports failure.
        /// </summary>
        public static void Init(int _SteamId)
        {
            Singleton<SteamManager>.Instance._Init(_SteamId);
        }

        /// Leaderboards
        // Global generic queue management function

        private void ContinueSteamQueue()
        {
        }

        //
        // Find
        // 

        class SteamFindLeaderboardQueueElement
        {
            /// <summary>
            /// One pending lookup: the leaderboard name plus the delegates to run when Steam
            /// returns a handle or reports it missing.
            /// </summary>
            public string leaderboardName;
            public Action<SteamLeaderboard_t> eventSuccess;
            public Action eventFailure;

            public SteamFindLeaderboardQueueElement(string _leaderboardName, Action<SteamLeaderboard_t> _eventSuccess, Action _eventFailure)
            {
                leaderboardName = _leaderboardName;
                eventSuccess = _eventSuccess;
                eventFailure = _eventFailure;
            }
        }

        /// <summary>
        /// Cache of leaderboard handles by name, filled only by successful lookups. Names that were
        /// not found are not stored, so a later request for them queries Steam again.
        /// </summary>
        Dictionary<string, SteamLeaderboard_t> m_SteamLeaderboard = new Dictionary<string, SteamLeaderboard_t>();
        /// <summary>
        /// Lookups waiting their turn. Only the head is ever sent to Steam, and the result handler
        /// assumes the reply belongs to that head.
        /// </summary>
        Queue<SteamFindLeaderboardQueueElement> SteamFindLeaderboardQueue = new Queue<SteamFindLeaderboardQueueElement>();

        private bool IsSteamLeaderboardFound(string _leaderboardName)
        {
            return m_SteamLeaderboard.ContainsKey(_leaderboardName);
        }

        /// <summary>
        /// Indexes the dictionary directly, so it throws KeyNotFoundException for an unknown name.
        /// Callers check IsSteamLeaderboardFound first.
        /// </summary>
        private SteamLeaderboard_t GetSteamLeaderboard(string _leaderboardName)
        {
            return m_SteamLeaderboard[_leaderboardName];
        }

        /// <summary>
        /// Returns true when it did work this frame (served a cached entry or sent a request),
        /// which makes UpdateSteamQueue stop there. It returns false when the queue is empty or a
        /// lookup is already awaiting Steam.
        /// </summary>
        private bool ContinueSteamFindLeaderboardQueue()
        {
            if (SteamFindLeaderboardQueue.Count == 0 || SteamFindLeaderboardQueueActive)
            {
                return false;
            }

            // Peek rather than Dequeue: the element must stay at the head until
            // OnLeaderboardFindResult removes it, because that handler pairs the reply with
            // whatever is at the head.
            SteamFindLeaderboardQueueElement element = SteamFindLeaderboardQueue.Peek();

            // Already Find
            if (IsSteamLeaderboardFound(element.leaderboardName))
            {
                // A duplicate request queued before the first lookup finished lands here. For
                // example, two requests for the same name both enqueue; the first fills the cache,
                // and the second is answered from it without a second Steam call.
                if (element.eventSuccess != null)
                {
                    element.eventSuccess(m_SteamLeaderboard[element.leaderboardName]);
                }

                SteamFindLeaderboardQueue.Dequeue();
                ContinueSteamQueue();

                return true;
            }

            // Raised before sending, so later frames do not send a second FindLeaderboard while
            // this one is outstanding. The single LeaderboardFindResult CallResult can track only
            // one handle at a time.
            SteamFindLeaderboardQueueActive = true;
            
            // Request to Find
            SteamAPICall_t handle = SteamUserStats.FindLeaderboard(element.leaderboardName);
            // Binds the shared CallResult to this call, so OnLeaderboardFindResult runs from
            // SteamAPI.RunCallbacks once Steam answers.
            LeaderboardFindResult.Set(handle);

            return true;
        }

        /// <summary>
        /// A cache hit invokes _eventSuccess synchronously, before this method returns. A miss
        /// defers it to a later frame, so callers must handle both timings.
        /// </summary>
        private void FindSteamLeaderboard(string _leaderboardName, Action<SteamLeaderboard_t> _eventSuccess, Action _eventFailure)
        {
            // Already Find
            if (IsSteamLeaderboardFound(_leaderboardName))
            {
                if (_eventSuccess != null)
                {
                    _eventSuccess(GetSteamLeaderboard(_leaderboardName));
                }

                return;
            }

            // Enqueue to Find
            SteamFindLeaderboardQueue.Enqueue(new SteamFindLeaderboardQueueElement(_leaderboardName, _eventSuccess, _eventFailure));
            ContinueSteamQueue();
        }

        // Find cb
        private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
        /// <summary>
        /// True from the moment a FindLeaderboard call is sent until its result handler runs; it
        /// blocks the next lookup from being sent.
        /// </summary>
        private bool SteamFindLeaderboardQueueActive;

        /// <summary>
        /// Only m_bLeaderboardFound decides between the success and failure paths; bIOFailure is
        /// not consulted here. Either way the head element is dequeued and the busy flag is
        /// cleared, so the next lookup can go out on a later Update.
        /// </summary>
        void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
        {
            if (pCallback.m_bLeaderboardFound != 0)
            {
                if (SteamFindLeaderboardQueue.Count > 0)
                {
                    SteamFindLeaderboardQueueElement element = SteamFindLeaderboardQueue.Dequeue();

                    // Stored before the success delegate runs, so a delegate that asks for the
                    // same leaderboard again gets a cache hit.
                    m_SteamLeaderboard[element.leaderboardName] = pCallback.m_hSteamLeaderboard;

                    if (element.eventSuccess != null)
                    {
                        element.eventSuccess(m_SteamLeaderboard[element.leaderboardName]);
                    }
                }
            }
            else
            {
                // A missing leaderboard runs the failure delegate and caches nothing.
                if (SteamFindLeaderboardQueue.Count > 0)
                {
                    SteamFindLeaderboardQueueElement element = SteamFindLeaderboardQueue.Dequeue();

                    if (element.eventFailure != null)
                    {
                        element.eventFailure();
                    }
                }
            }

            // Cleared after the delegates have run, so requests they enqueue are picked up by a
            // later Update rather than sent from inside this callback.
            SteamFindLeaderboardQueueActive = false;
            ContinueSteamQueue();
        }

        //
        // Download Score
        //

        class SteamDownloadScoreQueueElement
        {
            public SteamLeaderboard_t steamLeaderboard;
            public ELeaderboardDataRequest steamLeaderboardDataRequest;
            /// <summary>
            /// Inclusive rank bounds as the caller asked for them. Both equal to
            /// DOWNLOAD_USER_SCORE_RANGE means fetch only the local user's own entry.
            /// </summary>
            public int rangeStart;
            public int rangeEnd;
            public Action<SteamLeaderboardEntries_t, int, uint> eventSuccess;
            public Action<bool> eventFailure;
            /// <summary>
            /// Set by _CancelSteamDownloadScoreQueue. It is checked both before the request is sent
            /// and when its result arrives, and is passed to eventFailure so callers can tell
            /// cancellation from error.
            /// </summary>
            public bool canceled;

            public SteamDownloadScoreQueueElement(SteamLeaderboard_t _steamLeaderboard, ELeaderboardDataRequest _steamLeaderboardDataRequest, int _rangeStart, int _rangeEnd, Action<SteamLeaderboardEntries_t, int, uint> _eventSuccess, Action<bool> _eventFailure)
            {
                steamLeaderboard = _steamLeaderboard;
                steamLeaderboardDataRequest = _steamLeaderboardDataRequest;
                rangeStart = _rangeStart;
                rangeEnd = _rangeEnd;
                eventSuccess = _eventSuccess;
                eventFailure = _eventFailure;
                canceled = false;
            }
        }

        /// <summary>
        /// Sentinel, not a rank. When both range ends equal it, ContinueSteamDownloadScoreQueue
        /// asks Steam for the local user's entry instead of a rank window.
        /// </summary>
        public const int DOWNLOAD_USER_SCORE_RANGE = -100;

        Queue<SteamDownloadScoreQueueElement> SteamDownloadScoreQueue = new Queue<SteamDownloadScoreQueueElement>();

        /// <summary>
        /// Does nothing when InstanceOnDisable yields no object, so it can be called while the
        /// manager is being torn down.
        /// </summary>
        public static void CancelSteamDownloadScoreQueue()
        {
            if (Singleton<SteamManager>.InstanceOnDisable)
            {
                Singleton<SteamManager>.InstanceOnDisable._CancelSteamDownloadScoreQueue();
            }
        }

        /// <summary>
        /// Marks every element currently queued, including a head whose request is already in
        /// flight; that one is reported as cancelled when its result arrives. Elements enqueued
        /// afterwards are unaffected.
        /// </summary>
        private void _CancelSteamDownloadScoreQueue()
        {
            // Canceleamos todos los eventos
            foreach (var element in SteamDownloadScoreQueue)
            {
                element.canceled = true;
            }
        }

        /// <summary>
        /// Same true/false contract as the find queue: true means this frame's work is done. A
        /// cancelled head is failed with canceled = true and dequeued without contacting Steam.
        /// </summary>
        private bool ContinueSteamDownloadScoreQueue()
        {
            if (SteamDownloadScoreQueue.Count == 0 || SteamDownloadScoreQueueActive)
            {
                return false;
            }

            SteamDownloadScoreQueueElement element = SteamDownloadScoreQueue.Peek();

            // Cancelable element
            if (element.canceled)
            {
                // The busy flag is not set on this path, so on the next Update the following
                // element can be sent.
                if (element.eventFailure != null)
                {
                    element.eventFailure(element.canceled);
                }

                SteamDownloadScoreQueue.Dequeue();
                ContinueSteamQueue();

                return true;
            }

            SteamDownloadScoreQueueActive = true;


            // The user-only request downloads just the local SteamID's entry, whatever
            // ELeaderboardDataRequest was stored. The ranged request sends rangeEnd + 1 as the end
            // rank. For example, rangeStart 1 and rangeEnd 10 ask Steam for ranks 1 to 11;
            // OnLeaderboardScoresDownloaded then trims the extra entry.
            if (element.rangeStart == DOWNLOAD_USER_SCORE_RANGE && element.rangeEnd == DOWNLOAD_USER_SCORE_RANGE)
            {
                // Request to Download
                CSteamID[] steamUsers = new CSteamID[] { SteamUser.GetSteamID() };
                // The array length is passed explicitly because the Steam call takes a count
                // alongside the array; here it is always 1.
                SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntriesForUsers(element.steamLeaderboard, steamUsers, steamUsers.Length);
                LeaderboardScoresDownloaded.Set(handle);
            }
            else
            {
                // Request to Download
                SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(element.steamLeaderboard, element.steamLeaderboardDataRequest, element.rangeStart, element.rangeEnd + 1);
                LeaderboardScoresDownloaded.Set(handle);
            }

            return true;
        }

        /// <summary>
        /// Always queues, even for identical requests, because downloads are not cached. Results
        /// arrive on a later Update via OnLeaderboardScoresDownloaded.
        /// </summary>
        private void DownloadSteamLeaderboard(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd, Action<SteamLeaderboardEntries_t, int, uint> _eventSuccess, Action<bool> _eventFailure)
        {
            // Enqueue to Download
            SteamDownloadScoreQueue.Enqueue(new SteamDownloadScoreQueueElement(hSteamLeaderboard, eLeaderboardDataRequest, nRangeStart, nRangeEnd, _eventSuccess, _eventFailure));
            ContinueSteamQueue();
        }

        // Download cb
        private CallResult<LeaderboardScoresDownloaded_t> LeaderboardScoresDownloaded;
        /// <summary>
        /// Guards the single LeaderboardScoresDownloaded CallResult the same way the find flag
        /// guards lookups.
        /// </summary>
        private bool SteamDownloadScoreQueueActive;

        /// <summary>
        /// Pairs Steam's reply with the queue head, works out how many entries to pass on and an
        /// upper rank value, and calls eventSuccess with the entry handle, the count and that
        /// value. On IO failure, eventFailure gets the element's canceled flag instead.
        /// </summary>
        void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
        {
            if (!bIOFailure)
            {
                if (SteamDownloadScoreQueue.Count > 0)
                {
                    SteamDownloadScoreQueueElement element = SteamDownloadScoreQueue.Dequeue();

                    if (element.eventSuccess != null)
                    {
                        // A cancelled head whose request was already sent still consumes the
                        // reply, so the next queued download is not matched to this one's result.
                        if (element.canceled)
                        {
                            element.eventFailure(element.canceled);
                        }
                        else
                        {
                            uint steamLeaderboardEntryCountMax = 0;
                            // Friends downloads ignore the rank window: the entry count and the
                            // upper value are both just the number of friends returned.
                            if (element.steamLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
                            {
                                steamLeaderboardEntryCountMax = (uint)pCallback.m_cEntryCount;
                                element.eventSuccess(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount, steamLeaderboardEntryCountMax);
                            }
                            else
                            {
                                // Only ranged global requests have a positive rangeEnd. The
                                // user-only request (rangeEnd = -100) skips the trimming and
                                // reports 0 as the upper value.
                                if (element.rangeEnd > 0)
                                {
                                    // With rangeStart 1 and rangeEnd 10, the window holds 10
                                    // ranks. If Steam returns 7 entries, the upper value is 1 + 7
                                    // - 1 = 7. If it returns 11 (the extra rank asked for), only
                                    // 10 are reported and the upper value is 10 + 1 = 11.
                                    if (pCallback.m_cEntryCount <= (element.rangeEnd - element.rangeStart + 1))
                                    {
                                        steamLeaderboardEntryCountMax = (uint)(element.rangeStart + pCallback.m_cEntryCount - 1);
                                        element.eventSuccess(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount, steamLeaderboardEntryCountMax);
                                    }
                                    else
                                    {
                                        // Cut off the local player extra queried entry if any
                                        steamLeaderboardEntryCountMax = (uint)(element.rangeEnd + 1);
                                        element.eventSuccess(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount - 1, steamLeaderboardEntryCountMax);
                                    }
                                }
                                else
                                {
                                    // User-only reply: the count is passed through unchanged,
                                    // normally 0 or 1, with an upper value of 0.
                                    element.eventSuccess(pCallback.m_hSteamLeaderboardEntries, pCallback.m_cEntryCount, steamLeaderboardEntryCountMax);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // On IO failure, a head that was not cancelled reports canceled = false, which
                // _RequestScores treats as "no user entry, fall back to the plain range".
                if (SteamDownloadScoreQueue.Count > 0)
                {
                    SteamDownloadScoreQueueElement element = SteamDownloadScoreQueue.Dequeue();

                    if (element.eventFailure != null)
                    {
                        element.eventFailure(element.canceled);
                    }
                }
            }

            SteamDownloadScoreQueueActive = false;
            ContinueSteamQueue();
        }

        //
        // Upload Score
        //

        class SteamUploadScoreQueueElement
        {
            /// <summary>
            /// An upload carries the handle already resolved by the find queue, so it never waits
            /// on a name lookup.
            /// </summary>
            public SteamLeaderboard_t steamLeaderboard;
            public int score;
            public Action eventSuccess;
            public Action eventFailure;

            public SteamUploadScoreQueueElement(SteamLeaderboard_t _steamLeaderboard, int _score, Action _eventSuccess, Action _eventFailure)
            {
                steamLeaderboard = _steamLeaderboard;
                score = _score;
                eventSuccess = _eventSuccess;
                eventFailure = _eventFailure;
            }
        }


        Queue<SteamUploadScoreQueueElement> SteamUploadScoreQueue = new Queue<SteamUploadScoreQueueElement>();

        /// <summary>
        /// Unlike the other two queues, the busy flag is set before Peek, but the effect is the
        /// same: one upload in flight, with the head left in place until
        /// OnLeaderboardScoreUploaded.
        /// </summary>
        private bool ContinueSteamUploadScoreQueue()
        {
            if (SteamUploadScoreQueue.Count == 0 || SteamUploadScoreQueueActive)
            {
                return false;
            }

            SteamUploadScoreQueueActive = true;

            // Uploads use KeepBest, so Steam keeps the higher of the stored and new score. A lower
            // score still completes with m_bSuccess set, and the caller is told it succeeded.
            SteamUploadScoreQueueElement element = SteamUploadScoreQueue.Peek();

            // Request to Upload
            SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(element.steamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, element.score, null, 0);
            LeaderboardScoreUploaded.Set(handle);

            return true;
        }

        /// <summary>
        /// Always goes through the queue, so success or failure is reported on a later frame after
        /// the upload's CallResult fires.
        /// </summary>
        private void UploadLeaderboardScore(SteamLeaderboard_t _steamLeaderboard, int _score, Action _eventSuccess, Action _eventFailure)
        {
            // Enqueue to Upload
            SteamUploadScoreQueue.Enqueue(new SteamUploadScoreQueueElement(_steamLeaderboard, _score, _eventSuccess, _eventFailure));
            ContinueSteamQueue();
        }

        // Upload cb
        private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;
        private bool SteamUploadScoreQueueActive;

        /// <summary>
        /// Success needs both no IO failure and m_bSuccess set; anything else runs the head's
        /// failure delegate. The head is dequeued in both cases so the queue keeps moving.
        /// </summary>
        void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
        {
            if (!bIOFailure && pCallback.m_bSuccess != 0)
            {
                if (SteamUploadScoreQueue.Count > 0)
                {
                    SteamUploadScoreQueueElement element = SteamUploadScoreQueue.Dequeue();

                    if (element.eventSuccess != null)
                    {
                        element.eventSuccess();
                    }
                }
            }
            else
            {
                if (SteamUploadScoreQueue.Count > 0)
                {
                    SteamUploadScoreQueueElement element = SteamUploadScoreQueue.Dequeue();

                    if (element.eventFailure != null)
                    {
                        element.eventFailure();
                    }
                }
            }

            // Cleared last, as in the other handlers, so the next upload waits for the following
            // Update.
            SteamUploadScoreQueueActive = false;
            ContinueSteamQueue();
        }

        /// <summary>
        /// A Callback rather than a CallResult: OnUserStatsReceived fires for every
        /// UserStatsReceived_t that Steam delivers, not just the one requested here.
        /// </summary>
        protected Callback<UserStatsReceived_t> m_UserStatsReceived;
        /// <summary>
        /// Gate for every achievement and stat update. It becomes true after the first OK result
        /// and is never cleared afterwards.
        /// </summary>
        private bool userStatsReceived_;

        /// <summary>
        /// Prevents a second RequestCurrentStats while one is pending. It is cleared whatever the
        /// result, so a later update call can retry after a failure.
        /// </summary>
        private bool SteamReceiveUserStatsActive;

        /// <summary>
        /// Called once from _Init and again by achievement or stat updates that find the stats
        /// still missing. Concurrent calls collapse into one request.
        /// </summary>
        private void ReceiveUserStats()
        {
            if (SteamReceiveUserStatsActive)
            {
                return;
            }

            SteamReceiveUserStatsActive = true;
            // Request to receive user stats
            SteamUserStats.RequestCurrentStats();
        }

        /// <summary>
        /// Only k_EResultOK marks stats as received. Any other result leaves the gate closed but
        /// frees the request slot for a retry.
        /// </summary>
        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                userStatsReceived_ = true;
            }

            SteamReceiveUserStatsActive = false;
        }

        protected Callback<UserStatsStored_t> m_UserStatsStored;

        /// <summary>
        /// Called after a successful SetAchievement or SetStat to push the change to Steam.
        /// </summary>
        private void StoreUserStats()
        {
            // Caps pending stores at two behind the one in flight. For example, four quick calls
            // give one StoreStats now, two waiting, and the fourth dropped. The elements carry no
            // data, so dropping one loses no change, since the next StoreStats sends the current
            // values.
            if (SteamUserStatsStoredQueue.Count < 2)
            {
                SteamUserStatsStoredQueue.Enqueue(new SteamUserStatsStoredQueueElement());
            }

            ContinueSteamUserStatsStoredQueue();
        }

        private bool SteamStoreUserStatsActive;

        /// <summary>
        /// Sends one StoreStats at a time; each UserStatsStored_t result unlocks the next.
        /// </summary>
        private void ContinueSteamUserStatsStoredQueue()
        {
            if (SteamUserStatsStoredQueue.Count == 0 || SteamStoreUserStatsActive)
            {
                return;
            }

            SteamStoreUserStatsActive = true;
            // The element is removed when its store is sent, not when it completes, so
            // StoreUserStats' cap counts only stores still waiting.
            SteamUserStatsStoredQueue.Dequeue();
            SteamUserStats.StoreStats();
        }

        /// <summary>
        /// Carries no data; only the number of queued elements matters.
        /// </summary>
        class SteamUserStatsStoredQueueElement
        {
            public SteamUserStatsStoredQueueElement()
            {

            }
        }

        Queue<SteamUserStatsStoredQueueElement> SteamUserStatsStoredQueue = new Queue<SteamUserStatsStoredQueueElement>();

        /// <summary>
        /// Any stored notification, successful or not, frees the slot and sends the next pending
        /// store if there is one.
        /// </summary>
        private void OnUserStatsStored(UserStatsStored_t pCallback)
        {
            SteamStoreUserStatsActive = false;
            ContinueSteamUserStatsStoredQueue();
        }

        protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
        /// <summary>
        /// Mirrors the last overlay-activated notification; it starts false until Steam reports the
        /// overlay shown.
        /// </summary>
        private bool isOverlayShowing;
        /// <summary>
        /// Set at the start of _Init, before Steam starts, so GetSteamId returns the app id passed
        /// to Init even if Steam fails to start. A later Init after a successful one does not
        /// change it.
        /// </summary>
        int SteamId;

        /// <summary>
        /// Updates the cached state before notifying, so listeners calling IsOverlayShowing see the
        /// new value.
        /// </summary>
        private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
        {
            isOverlayShowing = pCallback.m_bActive != 0;

            // Eventos
            if (eventSteamOverlayChanged_ != null)
            {
                eventSteamOverlayChanged_(isOverlayShowing);
            }
        }

        /// <summary>
        /// Returns 0 when InstanceOnDisable yields null; otherwise the app id given to Init.
        /// </summary>
        public static int GetSteamId()
        {
            if(SteamManager.InstanceOnDisable != null)
            {
                return SteamManager.InstanceOnDisable.SteamId;
            }

            return 0;
        }

        /// <summary>
        /// Order matters. The static guard stops a second start. RestartAppIfNecessary may relaunch
        /// through Steam and quit this process. Only after SteamAPI.Init succeeds are callbacks
        /// registered, stats requested and relay networking started.
        /// </summary>
        private void _Init(int _SteamId)
        {
            if (s_EverInialized)
            {
                return;
            }

            // The int app id is cast to uint for AppId_t, so a negative value becomes a large
            // unsigned id.
            SteamId = _SteamId;

            Packsize.Test();
            DllCheck.Test();

            try
            {
                // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
                // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
                if (SteamAPI.RestartAppIfNecessary(new AppId_t((uint)_SteamId)))
                {
                    // Steam will relaunch the game itself, so this process quits instead of
                    // continuing uninitialized.
                    Application.Quit();
                    return;
                }
            }
            catch (System.DllNotFoundException)
            {
                // We catch this exception here, as it will be the first occurrence of it.
                Application.Quit();
                return;
            }

            try
            {
                // An exception from Init is treated like a false return. The manager then stays
                // uninitialized and every later query reports failure or defaults.
                m_bInitialized = SteamAPI.Init();
            }
            catch (System.Exception)
            {
                m_bInitialized = false;
            }

            // The CallResult fields stay null unless this branch runs; queue processing is only
            // reachable after it because Update and the request paths check initialization first.
            if (m_bInitialized)
            {
                s_EverInialized = true;

                // Callbacks
                m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
                m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

                // Leaderboards
                LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
                LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
                LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);

                // Starts the first stats request at once, so achievements and stats usually become
                // available a few frames after startup.
                ReceiveUserStats();

                // Overlay
                m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);

                // Multiplayer
                InitializeMultiplayer();
            }
        }

        /// <summary>
        /// Shuts Steam down only if this instance started it.
        /// </summary>
        private void OnDestroy()
        {
            if (!m_bInitialized)
            {
                return;
            }

            SteamAPI.Shutdown();
        }

        #region Multiplayer

        /// <summary>
        /// Starts preparing Steam's relay network access at startup so later networked sessions do
        /// not wait for it.
        /// </summary>
        private void InitializeMultiplayer()
        {
            // Relay Networking access
            SteamNetworkingUtils.InitRelayNetworkAccess();
        }

        #endregion

        #region Overlay

        /// <summary>
        /// Removing before adding keeps a delegate from being subscribed twice. Registering the
        /// same handler repeatedly leaves one subscription, and removing a delegate that is absent
        /// does nothing.
        /// </summary>
        public static void RegisterEventSteamOverlayChanged(Action<bool> _event)
        {
            // Eliminamos el evento por si existiera
            eventSteamOverlayChanged_ -= _event;

            // Añadimos el evento 
            eventSteamOverlayChanged_ += _event;
        }

        public static void UnregisterEventSteamOverlayChanged(Action<bool> _event)
        {
            // Eliminamos el evento
            eventSteamOverlayChanged_ -= _event;
        }

        /// <summary>
        /// A static delegate field rather than an event; subscribers go through the Register and
        /// Unregister methods above.
        /// </summary>
        private static Action<bool> eventSteamOverlayChanged_;

        /// <summary>
        /// False when no instance is available; otherwise the state last reported by
        /// OnGameOverlayActivated.
        /// </summary>
        public static bool IsOverlayShowing()
        {
            return SteamManager.InstanceOnDisable && SteamManager.InstanceOnDisable.isOverlayShowing;
        }

        #endregion

        /// <summary>
        /// Priority order is find, then download, then upload, and the first one that does work
        /// ends this frame's pass. Each queue type can still have its own request in flight at the
        /// same time, because a busy queue returns false and lets the next one try.
        /// </summary>
        private void UpdateSteamQueue()
        {
            if (ContinueSteamFindLeaderboardQueue())
            {
                return;
            }

            if (ContinueSteamDownloadScoreQueue())
            {
                return;
            }

            if (ContinueSteamUploadScoreQueue())
            {
                return;
            }
        }

        /// <summary>
        /// Nothing runs until Steam is initialized, including the callback pump, so no queue moves
        /// and no result handler fires before then.
        /// </summary>
        void Update()
        {
            if (!m_bInitialized)
            {
                return;
            }

            // New requests are sent before RunCallbacks, so a reply cannot arrive in the same
            // frame it was sent; the handlers then clear busy flags for the next Update.
            UpdateSteamQueue();

            SteamAPI.RunCallbacks();
        }

        #region ElraLix Compatibility

        public static void Authenticate()
        {
            Singleton<SteamManager>.Instance._Authenticate();
        }

        private bool isAgeRestricted_ = false;

        /// <summary>
        /// Resolves synchronously from the initialization state and resets the age flag to false.
        /// Listeners must already be subscribed to the static events before calling.
        /// </summary>
        private void _Authenticate()
        {
            isAgeRestricted_ = false;

            if (IsAuthenticated())
            {
                EventAuthenticationSuccess();
            }
            else
            {
                EventAuthenticationFailure();
            }
        }

        /// <summary>
        /// Authentication here means only that the Steam API started; no separate sign-in is done.
        /// </summary>
        public static bool IsAuthenticated()
        {
            return Initialized;
        }

        /// <summary>
        /// Always false with the code shown, because _Authenticate resets the flag and nothing sets
        /// it true.
        /// </summary>
        public static bool IsAgeRestricted()
        {
            return Singleton<SteamManager>.Instance._IsAgeRestricted();
        }

        private bool _IsAgeRestricted()
        {
            return isAgeRestricted_;
        }

        public static bool GetLocalUserData(int controllerId, out string platformId, out string platformName)
        {
            return Singleton<SteamManager>.Instance._GetLocalUserData(controllerId, out platformId, out platformName);
        }

        /// <summary>
        /// Fills both outputs with null and returns false when Steam is not up, so callers must
        /// check the return before using them.
        /// </summary>
        private bool _GetLocalUserData(int controllerId, out string platformId, out string platformName)
        {
            if (Initialized)
            {
                CSteamID userId = SteamUser.GetSteamID();
                // The id joins the 64-bit SteamID and the controller number: SteamID 12345 with
                // controller 0 gives "12345_0", keeping local players on one account distinct.
                platformId = userId.m_SteamID.ToString() + "_" + controllerId;
                platformName = SteamFriends.GetFriendPersonaName(userId);
                return true;
            }
            else
            {
                platformId = null;
                platformName = null;
                return false;
            }
        }

        /// <summary>
        /// Returns 0 as the "no user" value when Steam is not initialized.
        /// </summary>
        public static ulong GetLocalUserSteamId()
        {
            if (Initialized)
            {
                CSteamID userId = SteamUser.GetSteamID();
                return userId.m_SteamID;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Opens the Steam overlay on its achievements dialog.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            SteamFriends.ActivateGameOverlay("Achievements");
        }

        public static void ShowLeaderboardUI()
        {
        }

        /// <summary>
        /// True only after initialization and a successful stats download; the same test is
        /// repeated in _StatsAreAvailable for stats.
        /// </summary>
        static bool _TrophiesAreAvailable()
        {
            if (Initialized)
            {
                if (Singleton<SteamManager>.Instance.userStatsReceived_)
                {
                    return true;
                }
            }
            return false;
        }

        public static void UpdateAchievementProgress(string achievementId, float progress, float progressMax, int userData = 0)
        {
            Singleton<SteamManager>.Instance._UpdateAchievementProgress(achievementId, progress, progressMax, userData);
        }

        /// <summary>
        /// Progress is not sent to Steam as partial progress. The achievement is set only once
        /// progress reaches progressMax. Every path raises exactly one
        /// EventUpdateAchievementCompleted with userData.
        /// </summary>
        private void _UpdateAchievementProgress(string achievementId, float progress, float progressMax, int userData = 0)
        {
            // Not ready: request stats if they are missing so a later call can succeed, but report
            // failure now rather than waiting.
            if(!_TrophiesAreAvailable())
            {
                if(Initialized)
                {
                    if(!userStatsReceived_)
                    {
                        ReceiveUserStats();
                    }
                }

                Singleton<SteamManager>.Instance.EventUpdateAchievementCompleted(userData, false);
                return;
            }

            // Hemos unidad la logica de ElraLix al logica nativa de Steam
            // pero no coinciden en los tipos de eventos, en Steam es un evento no un parcial para cada logro.

            if (progress <= 0 || progressMax <= 0)
            {
                // Zero or negative values, in either argument, fail without touching Steam.
                Singleton<SteamManager>.Instance.EventUpdateAchievementCompleted(userData, false);
                return;
            }

            bool trophyIsUnlocked;
            // GetAchievement returning false means Steam does not know the id or has no stats yet;
            // that is reported as failure.
            if(SteamUserStats.GetAchievement(achievementId, out trophyIsUnlocked))
            {
                // Already unlocked counts as success and skips SetAchievement and the store.
                if(trophyIsUnlocked)
                {
                    // Ya estaba desbloqueado
                    Singleton<SteamManager>.Instance.EventUpdateAchievementCompleted(userData, true);
                    return;
                }
            }
            else
            {
                Singleton<SteamManager>.Instance.EventUpdateAchievementCompleted(userData, false);
                return;
            }

            // For example, progress 3 of 5 reports false and leaves Steam unchanged, while 5 of 5
            // sets the achievement. The event is raised before StoreUserStats, so true reflects
            // only the local SetAchievement result, not the upload.
            if (progress >= progressMax)
            {
                bool success = SteamUserStats.SetAchievement(achievementId);
                Singleton<SteamManager>.Instance.EventUpdateAchievementCompleted(userData, success);
                if (success)
                {
                    // Ultimate con éxito
                    StoreUserStats();
                }
            }
            else
            {
                Singleton<SteamManager>.Instance.EventUpdateAchievementCompleted(userData, false);
            }
        }

        static bool _StatsAreAvailable()
        {
            if (Initialized)
            {
                if (Singleton<SteamManager>.Instance.userStatsReceived_)
                {
                    return true;
                }
            }
            return false;
        }

        public static void UpdateStatProgress(string statId, float progress, MassPackConfig.StatFormat _format, int userData = 0)
        {
            Singleton<SteamManager>.Instance._UpdateStatProgress(statId, progress, _format, userData);
        }

        /// <summary>
        /// Stats only go up. The new value is written only when it beats the current one, and each
        /// path raises exactly one EventUpdateStatCompleted with userData.
        /// </summary>
        private void _UpdateStatProgress(string statId, float progress, MassPackConfig.StatFormat _format, int userData = 0)
        {
            // Same readiness handling as achievements: request stats if missing and report failure
            // immediately.
            if (!_StatsAreAvailable())
            {
                if (Initialized)
                {
                    if (!userStatsReceived_)
                    {
                        ReceiveUserStats();
                    }
                }

                Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                return;
            }

            // Hemos unidad la logica de ElraLix al logica nativa de Steam
            // pero no coinciden en los tipos de eventos, en Steam es un evento no un parcial para cada logro.

            if (progress <= 0)
            {
                // Zero or negative progress fails without reading the stat.
                Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                return;
            }

            // The configured format picks which Steam stat accessor is used; a wrong format for
            // the stat makes GetStat return false and the update fail.
            switch (_format)
            {
                case MassPackConfig.StatFormat.INT:
                    {
                        int value;
                        if (SteamUserStats.GetStat(statId, out value))
                        {
                            // Progress is truncated toward zero before comparing. For example, 7.9
                            // against a stored 7 becomes 7, is not greater, and reports false.
                            if (((int)progress) > value)
                            {
                                // Da igual que no llege a ese valor, sera el mejor actual
                                if (SteamUserStats.SetStat(statId, (int)progress))
                                {
                                    Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, true);

                                    StoreUserStats();
                                }
                                else
                                {
                                    Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                                }
                            }
                            else
                            {
                                // No mejora su score
                                Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                            }
                        }
                        else
                        {
                            Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                        }
                    }
                    break;

                case MassPackConfig.StatFormat.FLOAT:
                    {
                        float value;
                        if (SteamUserStats.GetStat(statId, out value))
                        {
                            // Float stats compare the raw progress. As with INT, success is raised
                            // before the store request is queued.
                            if (progress > value)
                            {
                                // Da igual que no llege a ese valor, sera el mejor actual
                                if (SteamUserStats.SetStat(statId, progress))
                                {
                                    Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, true);

                                    StoreUserStats();
                                }
                                else
                                {
                                    Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                                }
                            }
                            else
                            {
                                // No mejora su score
                                Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                            }
                        }
                        else
                        {
                            Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                        }
                    }
                    break;

                default:
                    // Any other format value reports failure without contacting Steam.
                    Singleton<SteamManager>.Instance.EventUpdateStatCompleted(userData, false);
                    break;
            }
        }

        public static void SubmitScore(string leaderboardId, long score, int userData = 0)
        {
            Singleton<SteamManager>.Instance._SubmitScore(leaderboardId, score, userData);
        }

        private bool _RankingsAreAvailable()
        {
            if(Initialized)
            {
                return true;
            }

            return false;
        }

        private bool _CanRegisterScore()
        {
            return Initialized;
        }

        /// <summary>
        /// Scores of zero or less, or an uninitialized Steam, fail at once. Otherwise the name goes
        /// through the find queue and the resolved handle through the upload queue, and one
        /// completion event is raised at the end of that chain.
        /// </summary>
        private void _SubmitScore(string leaderboardId, long score, int userData = 0)
        {
            if (!_CanRegisterScore())
            {
                Singleton<SteamManager>.Instance.EventSubmitScoreCompleted(userData, false);
                return;
            }

            if (score > 0)
            {
                FindSteamLeaderboard(leaderboardId,
                (SteamLeaderboard_t _steamLeaderboard) =>
                {
                    // The long score is narrowed to int for Steam. In the default unchecked
                    // context, values above int.MaxValue wrap, so 3,000,000,000 would be uploaded
                    // as a negative number.
                    UploadLeaderboardScore(_steamLeaderboard, (int)score,
                        () =>
                        {
                            Singleton<SteamManager>.Instance.EventSubmitScoreCompleted(userData, true);
                        },
                        () =>
                        {
                            Singleton<SteamManager>.Instance.EventSubmitScoreCompleted(userData, false);
                        });
                },
                () =>
                {
                    Singleton<SteamManager>.Instance.EventSubmitScoreCompleted(userData, false);
                });
            }
            else
            {
                Singleton<SteamManager>.Instance.EventSubmitScoreCompleted(userData, false);
            }
        }

        private bool _CanRequestGlobalScores()
        {
            return _RankingsAreAvailable();
        }

        private bool _CanRequestFriendsScores()
        {
            return _RankingsAreAvailable();
        }

        /// <summary>
        /// Both scopes currently reduce to the same Initialized check; the branch only picks which
        /// helper answers.
        /// </summary>
        private bool _CanRequestScores(UserScope userScope)
        {
            if (userScope == UserScope.FriendsOnly)
            {
                // Friends
                return _CanRequestFriendsScores();
            }

            // Global
            return _CanRequestGlobalScores();
        }

        private bool _CanRequestUserScore()
        {
            return _RankingsAreAvailable();
        }

        public static void RequestScores(SteamSocialLeaderboard leaderboard, int userData = 0)
        {
            Singleton<SteamManager>.Instance._RequestScores(leaderboard, userData);
        }

        /// <summary>
        /// Three stages for global boards: resolve the name, fetch the local user's entry to
        /// position the window around them, then download the rank window. Friends boards skip the
        /// middle stage. Each stage reports failure through EventRequestScoresCompleted with its
        /// own error tag.
        /// </summary>
        private void _RequestScores(SteamSocialLeaderboard leaderboard, int userData = 0)
        {
            if (!_CanRequestScores(leaderboard.userScope))
            {
                // No Steam call is made; the blank response still carries the leaderboard id.
                EventRequestScoresCompleted(userData, SteamRequestScoresResponse.GetBlankResponseWithError("error1", leaderboard.id), false);
                return;
            }

            FindSteamLeaderboard(leaderboard.id,
            (SteamLeaderboard_t _steamLeaderboard) =>
            {
                // These locals are captured by the nested lambdas below and reset from
                // leaderboard.range inside each one, because SetLocalUserLeaderboardScore may
                // replace that range between stages.
                ELeaderboardDataRequest _leaderboardDataRequest;
                int rankRangeStart = leaderboard.range.from;
                int rankRangeCount = leaderboard.range.count;
                int _rankStart = rankRangeStart;

                if (leaderboard.userScope == UserScope.Global)
                {
                    _leaderboardDataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
                }
                else
                {
                    _leaderboardDataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
                }

                // Any scope other than Global is treated as friends here.
                if (_leaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
                {
                    // Cuando son scores de los amigos no hemos de ubicarnos en la posición del player
                    rankRangeStart = leaderboard.range.from;
                    rankRangeCount = leaderboard.range.count;
                    _rankStart = rankRangeStart;

                    // Rank 0 is bumped to 1 because Steam ranks start at 1: from 0 and count 10
                    // become ranks 1 to 10.
                    if (_rankStart == 0) { _rankStart++; }
                    DownloadUserLeaderboard(leaderboard, userData, _steamLeaderboard, _leaderboardDataRequest, _rankStart, rankRangeCount);
                    return;
                }

                // Obtenemos el score que se almaceno en su perfil para colocarnos en el letaderboard
                DownloadSteamLeaderboard(_steamLeaderboard, _leaderboardDataRequest, DOWNLOAD_USER_SCORE_RANGE, DOWNLOAD_USER_SCORE_RANGE,
                (SteamLeaderboardEntries_t _steamLeaderboardEntries, int _steamLeaderboardEntryCount, uint _steamLeaderboardRangeMax) =>
                {
                    // The last argument, taken from the range read before the lookup, is true when
                    // the caller passed a negative start. Only then is the window moved to centre
                    // on the player's rank.
                    SetLocalUserLeaderboardScore(leaderboard, _steamLeaderboard, _steamLeaderboardEntries, _steamLeaderboardEntryCount, rankRangeStart < 0);

                    // Re-read after SetLocalUserLeaderboardScore, so a recentred range is what
                    // gets downloaded.
                    rankRangeStart = leaderboard.range.from;
                    rankRangeCount = leaderboard.range.count;

                    _rankStart = rankRangeStart;

                    if (_rankStart == 0) { _rankStart++; }
                    DownloadUserLeaderboard(leaderboard, userData, _steamLeaderboard, _leaderboardDataRequest, _rankStart, rankRangeCount);
                },
                (bool canceled) =>
                {
                    // Cancellation stops the chain here and reports canceled = true. Any other
                    // failure still downloads the range, without knowing the player's rank.
                    if (canceled)
                    {
                        EventRequestScoresCompleted(userData, SteamRequestScoresResponse.GetBlankResponseWithError("error5", leaderboard.id), canceled);
                    }
                    else
                    {
                        rankRangeStart = leaderboard.range.from;
                        rankRangeCount = leaderboard.range.count;

                        // On this fallback path a negative "around the user" start cannot be
                        // resolved, so it is clamped to 0, which the next step turns into rank 1.
                        if (rankRangeStart < 0)
                        {
                            rankRangeStart = 0;
                        }

                        _rankStart = rankRangeStart;

                        if (_rankStart == 0) { _rankStart++; }
                        DownloadUserLeaderboard(leaderboard, userData, _steamLeaderboard, _leaderboardDataRequest, _rankStart, rankRangeCount);
                    }
                });
            },
            () =>
            {
                EventRequestScoresCompleted(userData, SteamRequestScoresResponse.GetBlankResponseWithError("error4", leaderboard.id), false);
            });
        }

        /// <summary>
        /// Reads the first downloaded entry, expected to be the local user's, into leaderboard. It
        /// fills the local player's id, name, rank and score, and for global boards with
        /// _setScoreAroundUser it also recentres the rank window. With no entry, the fields get
        /// "not ranked" defaults.
        /// </summary>
        public void SetLocalUserLeaderboardScore(SteamSocialLeaderboard leaderboard, SteamLeaderboard_t _steamLeaderboard, SteamLeaderboardEntries_t _steamLeaderboardEntries, int _steamLeaderboardEntryCount, bool _setScoreAroundUser)
        {
            // Modificamos datos de leaderboard
            LeaderboardEntry_t steamLeaderboardEntry = new LeaderboardEntry_t();
            // The count check runs first so an empty download never reads entry 0.
            if (_steamLeaderboardEntryCount > 0 &&
                SteamUserStats.GetDownloadedLeaderboardEntry(_steamLeaderboardEntries, 0, out steamLeaderboardEntry, null, 0))
            {
                // Calculamos el rango
                if (leaderboard.userScope == UserScope.Global && _setScoreAroundUser)
                {
                    // The window is centred on the player's rank and clamped at 0. For example,
                    // rank 57 with count 10 starts at 57 - 5 = 52, while rank 3 gives max(0, -2) =
                    // 0, which the caller then turns into 1.
                    leaderboard.range = new UnityEngine.SocialPlatforms.Range(Math.Max(0, steamLeaderboardEntry.m_nGlobalRank - leaderboard.range.count / 2), leaderboard.range.count);
                }

                // Player
                leaderboard.localPlayerUserId = steamLeaderboardEntry.m_steamIDUser;
                leaderboard.localPlayerUserName = SteamFriends.GetFriendPersonaName(leaderboard.localPlayerUserId);
                leaderboard.localPlayerRank = steamLeaderboardEntry.m_nGlobalRank;
                leaderboard.localPlayerSerialRank = steamLeaderboardEntry.m_nGlobalRank;
                leaderboard.localPlayerScore = steamLeaderboardEntry.m_nScore;
            }
            else
            {
                if (leaderboard.userScope == UserScope.Global && _setScoreAroundUser)
                {
                    // No entry for the player: the window restarts at 0 and keeps its count.
                    leaderboard.range = new UnityEngine.SocialPlatforms.Range(0, leaderboard.range.count);
                }

                // Player
                leaderboard.localPlayerUserId = CSteamID.Nil;
                // Rank -1 and score 0 mark a player with no score on this board.
                leaderboard.localPlayerUserName = "";
                leaderboard.localPlayerRank = -1;
                leaderboard.localPlayerSerialRank = -1;
                leaderboard.localPlayerScore = 0;
            }
        }

        /// <summary>
        /// Converts a start and count into inclusive ranks and queues the download. The response is
        /// built from the raw entries plus the requested start and count. Any failure reports the
        /// tag below with the cancellation flag passed through.
        /// </summary>
        private void DownloadUserLeaderboard(SteamSocialLeaderboard leaderboard, int userData, SteamLeaderboard_t _steamLeaderboard, ELeaderboardDataRequest _leaderboardDataRequest, int _rankStart, int _rankCount)
        {
            // Descargamos su scores según estrategia de solicitud
            int _rankEnd = _rankStart + _rankCount - 1;
            // For example, start 1 and count 10 give an end of 10, so the queued request asks
            // Steam for ranks 1 to 11.
            DownloadSteamLeaderboard(_steamLeaderboard, _leaderboardDataRequest, _rankStart, _rankEnd,
            (SteamLeaderboardEntries_t _steamLeaderboardEntries, int _steamLeaderboardEntryCount, uint _steamLeaderboardEntryCountMax) =>
            {
                // Rescatamos sus Scores
                Singleton<SteamManager>.Instance.EventRequestScoresCompleted(userData, SteamRequestScoresResponse.GetResponseFromSteam(leaderboard, _steamLeaderboard, _leaderboardDataRequest, _steamLeaderboardEntries, _steamLeaderboardEntryCount, _steamLeaderboardEntryCountMax, _rankStart, _rankCount), false);
            },
            (bool canceled) =>
            {
                EventRequestScoresCompleted(userData, SteamRequestScoresResponse.GetBlankResponseWithError("error3", leaderboard.id), canceled);
            });
        }

        public static void LoadUsers(string[] userIDs, int userData = 0)
        {
            Singleton<SteamManager>.Instance._LoadUsers(userIDs, userData);
        }

        SteamLoadUsersResponse loadUsersResponse = new SteamLoadUsersResponse();

        /// <summary>
        /// One load at a time: every call resets and reuses the single loadUsersResponse field, so
        /// a second call before the first completes reuses the same object. A null array throws on
        /// Length.
        /// </summary>
        private void _LoadUsers(string[] userIDs, int userData = 0)
        {
            loadUsersResponse.Reset(userData);

            // With no ids, the completion event fires synchronously with the freshly reset
            // response.
            if (userIDs.Length == 0)
            {
                // No especificó ninguno
                EventLoadUsersCompleted(loadUsersResponse.userData, loadUsersResponse);
                return;
            }

            loadUsersResponse.Start(userIDs);

            _LoadNextUserProfile();
        }

        /// <summary>
        /// Each pass records a profile failure and recurses while loadUsersResponse.IsLoading()
        /// stays true, so the recursion depth follows how many entries the response still expects.
        /// </summary>
        private void _LoadNextUserProfile()
        {
            // Steam no tiene calls para obtener profiles
            // Por tanto solo rellenamos los datos básicos
            loadUsersResponse.AddProfileFailure();

            if (loadUsersResponse.IsLoading())
            {
                _LoadNextUserProfile();
            }
            else
            {
                _LoadUsersProfilesFinished();
            }
        }

        /// <summary>
        /// Image requests are started for every user in one loop, and their replies may arrive in
        /// any order. Each success or error records a photo, and completion is decided by
        /// loadUsersResponse.IsActive().
        /// </summary>
        private void _LoadUsersProfilesFinished()
        {
            loadUsersResponse.StartImages();

            // Recorremos cada user
            for (int i = 0; i < loadUsersResponse.users.Count; i++)
            {
                // Petición imagen perfil
                MassPack.GetImage(loadUsersResponse.users[i].userName,
                    loadUsersResponse.users[i].avatarUrl,
                    new Action<string, UnityEngine.Texture>(EventElraLixGetImageSuccess),
                    new Action<string, int>(EventElraLixGetImageError));
            }
        }

        /// <summary>
        /// Called after each image reply. Only the reply that leaves the response inactive triggers
        /// the completion event.
        /// </summary>
        private void _LoadNextUserProfilePhoto()
        {
            // LoadNextProfilePhoto 
            if (!loadUsersResponse.IsActive())
            {
                _LoadUsersProfilePhotosFinished();
            }
        }

        /// <summary>
        /// The cast assumes the texture returned is a Texture2D; the photo is matched to its user
        /// by the id MassPack.GetImage echoes back.
        /// </summary>
        private void EventElraLixGetImageSuccess(string _id, UnityEngine.Texture _photo)
        {
            // Añadimos el perfil
            loadUsersResponse.AddProfilePhoto(_id, (UnityEngine.Texture2D)_photo);

            _LoadNextUserProfilePhoto();
        }

        /// <summary>
        /// A failed image still counts toward completion, recorded with a null photo.
        /// </summary>
        private void EventElraLixGetImageError(string _id, int _errorCode)
        {
            // Añadimos el perfil
            loadUsersResponse.AddProfilePhoto(_id, null);

            _LoadNextUserProfilePhoto();
        }

        /// <summary>
        /// Reports the whole batch once, with the userData stored by Reset.
        /// </summary>
        private void _LoadUsersProfilePhotosFinished()
        {
            EventLoadUsersCompleted(loadUsersResponse.userData, loadUsersResponse);
        }

        public static MassPack.DeviceLocalization GetDeviceLocalization()
        {
            return Singleton<SteamManager>.Instance._GetDeviceLocalization();
        }

        /// <summary>
        /// Falls back to unknown when Steam is not initialized, the language string is null or
        /// empty, or the code is not in the table.
        /// </summary>
        MassPack.DeviceLocalization _GetDeviceLocalization()
        {
            if (Initialized)
            {
                string currentLanguage = SteamUtils.GetSteamUILanguage();

                if(!string.IsNullOrEmpty(currentLanguage))
                {
                    MassPack.DeviceLocalization _localization;
                    // The lookup is exact and case-sensitive because the dictionary uses the
                    // default string comparer.
                    if (steamLocalizationDictionary.TryGetValue(currentLanguage, out _localization))
                    {
                        return _localization;
                    }
                }
            }

            return MassPack.DeviceLocalization.unknown;
        }

        /// <summary>
        /// Keys are Steam's UI language codes, which do not always match language names: "schinese"
        /// maps to simplified Chinese and "latam" to Latin American Spanish.
        /// </summary>
        static Dictionary<string, MassPack.DeviceLocalization> steamLocalizationDictionary = new Dictionary<string, MassPack.DeviceLocalization>()
            {
                { "arabic", MassPack.DeviceLocalization.arabic },
                { "bulgarian", MassPack.DeviceLocalization.bulgarian },
                { "schinese", MassPack.DeviceLocalization.chinese_simplified },
                { "tchinese", MassPack.DeviceLocalization.chinese_traditional },
                { "czech", MassPack.DeviceLocalization.czech },
                { "danish", MassPack.DeviceLocalization.danish },
                { "dutch", MassPack.DeviceLocalization.dutch },
                { "english", MassPack.DeviceLocalization.english },
                { "finnish", MassPack.DeviceLocalization.finnish },
                { "french", MassPack.DeviceLocalization.french },
                { "german", MassPack.DeviceLocalization.german },
                { "greek", MassPack.DeviceLocalization.greek },
                { "hungarian", MassPack.DeviceLocalization.hungarian },
                { "italian", MassPack.DeviceLocalization.italian },
                { "japanese", MassPack.DeviceLocalization.japanese },
                { "koreana", MassPack.DeviceLocalization.koreana },
                { "norwegian", MassPack.DeviceLocalization.norwegian },
                { "polish", MassPack.DeviceLocalization.polish },
                { "portuguese", MassPack.DeviceLocalization.portuguese },
                { "brazilian", MassPack.DeviceLocalization.portuguese_brazilian },
                { "romanian", MassPack.DeviceLocalization.romanian },
                { "russian", MassPack.DeviceLocalization.russian },
                { "spanish", MassPack.DeviceLocalization.spanish },
                { "latam", MassPack.DeviceLocalization.spanish_latam },
                { "swedish", MassPack.DeviceLocalization.swedish },
                { "thai", MassPack.DeviceLocalization.thai },
                { "turkish", MassPack.DeviceLocalization.turkish },
                { "ukrainian", MassPack.DeviceLocalization.ukrainian },
                { "vietnamese", MassPack.DeviceLocalization.vietnamese },
            };

        #endregion
    }
}
