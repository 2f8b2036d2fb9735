/*
 * Loads leaderboard pages through Unity's Social API and keeps the last page of each board in a
 * SocialScoreCache. InitLeaderboard builds a key from leaderboard id, scope and page size, and
 * that key indexes both an ILeaderboard and its cache. GetSocialCustomScoreCache authenticates
 * through MassPack if needed, picks a rank window from the request type and the cached ranks, and
 * calls LoadScores, whose result replaces the page. Results go to a single success or error
 * callback pair, and a shared flag allows only one request at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;
using SolvaVo.Collections;

// Social leaderboard manager, each game server is different name

namespace BrataDor
{
	public class SocialScoreManager : Singleton<SocialScoreManager>
	{
		/// <summary>
		/// Codes passed to the error callback: NOT_LOGGED_IN after failed authentication, DEFAULT
		/// for an unknown board or a failed load, and EMPTY_BOARD for a load that returned no
		/// scores.
		/// </summary>
		public const int ERROR_CODE_SOCIAL_SCORE_NOT_LOGGED_IN		= -1000;
		public const int ERROR_CODE_SOCIAL_SCORE_NO_INTERNET_CONNECTION	= 2000;
		public const int ERROR_CODE_SOCIAL_SCORE_DEFAULT			= 3000;
		public const int ERROR_CODE_SOCIAL_SCORE_AGE_RESTRICTION		= 4000;
		public const int ERROR_CODE_SOCIAL_SCORE_EMPTY_BOARD		= 5000;

		/// <summary>
		/// Leaderboards keyed by the string from GetDictionaryId; the range of each one is
		/// rewritten before every load.
		/// </summary>
		Dictionary<string, ILeaderboard> currentLeaderboardsDictionary = new Dictionary<string, ILeaderboard>();

		public enum SocialScoreCacheGetType
		{
			FIRST_SCORE,
			USER_SCORE,
			PREVIOUS_SCORE,
			NEXT_SCORE,
			CACHED_SCORE,
		};

		/// <summary>
		/// One page of scores for one board: the ranks of its first and last entry, the local
		/// user's rank and the board's total count, all rewritten by each successful load.
		/// </summary>
		public class SocialScoreCache
		{
			public int	startRank_ = 0;
			public int	endRank_ = 0;
			public int	localUserRank_ = 0;
			public uint	maxRank_ = 0;
			int			cacheMaxSize_ = 0;
			public int	cacheMaxSize { get { return cacheMaxSize_; } }
			public List<IScore>			score_ = new List< IScore >();
			public List<IUserProfile>	profile_ = new List< IUserProfile >();

			public SocialScoreCache( int __cacheMaxSize )
			{
				cacheMaxSize_ = __cacheMaxSize;
			}

			public void Clear()
			{
				startRank_ = 0;
				endRank_ = 0;
				localUserRank_ = 0;
				maxRank_ = 0;
				score_.Clear();
				profile_.Clear();
			}

			public bool IsCached()
			{
				return score_.Count > 0;
			}

			/// <summary>
			/// The accessors take an index into the page, not a rank; an index outside the page
			/// gives 0 or null instead of throwing.
			/// </summary>
			public int GetPosition( int _id )
			{
				if ( _id < 0 || _id >= score_.Count )
				{
					return 0;
				}

				return score_[_id].rank;
			}

			public string GetName( int _id )
			{
				if ( _id < 0 || _id >= score_.Count )
				{
					return null;
				}

				return score_[_id].userID;
			}

			public long GetScore( int _id )
			{
				if ( _id < 0 || _id >= score_.Count )
				{
					return 0;
				}

				return score_[_id].value;
			}

			public Texture2D GetProfileImage( int _id )
			{
				if ( _id < 0 || _id >= score_.Count )
				{
					return null;
				}
				
				// Profile image could be loaded later even with score						
				if ( _id >= profile_.Count )
				{
					return null;
				}
				
				return profile_[_id].image;
			}

			public bool ArePreviousScores()
			{
				return ( startRank_ != 1 ) && ( score_.Count != 0 );
			}

			/// <summary>
			/// True when the last loaded rank is below the board's total; e.g. endRank_ 20 with
			/// maxRank_ 57 gives true, and endRank_ 57 gives false.
			/// </summary>
			public bool AreNextScores()
			{
				return ( endRank_ < maxRank_ ) && ( score_.Count != 0 );
			}
		};

		/// <summary>
		/// Page caches keyed like the leaderboards; ClearCache empties them but keeps them
		/// registered, so a caller holding a cache sees it emptied rather than replaced.
		/// </summary>
		Dictionary<string, SocialScoreCache> socialScoreCacheDictionary = new Dictionary<string, SocialScoreCache>();

		//
		// Unity Events
		//

		private void Awake()
		{
			InitSocialLeaderboards();
		}

		//
		//
		//

		public static void ClearCache()
		{
			Instance._ClearCache();
		}

		private void _ClearCache()
		{
			foreach ( var socialScorePair in socialScoreCacheDictionary )
			{
				var socialScoreCache = socialScorePair.Value;
				if ( socialScoreCache != null )
				{
					socialScoreCache.Clear();
				}
			}

			// Leaderboards are dropped outright, so every board must go through InitLeaderboard
			// again; until then requests on its key fail with ERROR_CODE_SOCIAL_SCORE_DEFAULT.
			currentLeaderboardsDictionary.Clear();
		}

		//
		//
		//

		private string GetDictionaryId( string _leaderboardId, UnityEngine.SocialPlatforms.UserScope _userScope, int _cacheSize )
		{
			// Personal and cache size
			return _leaderboardId + ( _userScope == UnityEngine.SocialPlatforms.UserScope.FriendsOnly ? "Friends" : "Global" ) + _cacheSize;
		}

		/// <summary>
		/// Registers a board and returns the key that later requests use; e.g. id "top",
		/// FriendsOnly and size 10 give "topFriends10", and repeating the call reuses the existing
		/// entries.
		/// </summary>
		public static string InitLeaderboard( string _leaderboardId, UnityEngine.SocialPlatforms.UserScope _userScope, int _cacheSize )
		{
			return Instance._InitLeaderboard( _leaderboardId, _userScope, _cacheSize );
		}

		private string _InitLeaderboard( string _leaderboardId, UnityEngine.SocialPlatforms.UserScope _userScope, int _cacheSize )
		{
			string boardId = GetDictionaryId( _leaderboardId, _userScope, _cacheSize );

			// Not create again
			if ( currentLeaderboardsDictionary.ContainsKey( boardId ) == false )
			{
				// Game center read score from server instead of local
				string fixedLeaderboardId = MassPack.GetGameCenterLeaderdoardId( _leaderboardId );
				// If the mapped id is empty no leaderboard is registered, but the cache and key
				// are still created, so requests on that key report
				// ERROR_CODE_SOCIAL_SCORE_DEFAULT.
				if ( string.IsNullOrEmpty( fixedLeaderboardId ) == false )
				{
					var leaderboard = Social.CreateLeaderboard();
					leaderboard.userScope = _userScope;
					leaderboard.timeScope = TimeScope.AllTime;
					leaderboard.id = fixedLeaderboardId;
					currentLeaderboardsDictionary[boardId] = leaderboard;
				}
			}

			// Not create again
			if ( socialScoreCacheDictionary.ContainsKey( boardId ) == false )
			{
				// Cache personal and top scores
				SocialScoreCache socialScoreCache = new SocialScoreCache( _cacheSize );
				socialScoreCacheDictionary[boardId] = socialScoreCache;
			}

			return boardId;
		}

		//

		private void InitSocialLeaderboards()
		{
			currentLeaderboardsDictionary.Clear();
			socialScoreCacheDictionary.Clear();
		}

		//

		private event System.Action< string, SocialScoreCache > eventsGetSocialScoreCacheSuccess_;
		private void EventGetSocialScoreCacheSuccess( string _boardId, SocialScoreCache _socialScoreCache )
		{
			// The in-flight flag is reset before the callback runs, so a handler may start the
			// next request from inside it.
			isGetSocialScoreCacheConnection_ = false;

			eventsGetSocialScoreCacheSuccess_?.Invoke( _boardId, _socialScoreCache );
		}

		private event System.Action< string, int > eventsGetSocialScoreCacheError_;
		private void EventGetSocialScoreCacheError( string _boardId, int _errorCode )
		{
			isGetSocialScoreCacheConnection_ = false;

			eventsGetSocialScoreCacheError_?.Invoke( _boardId, _errorCode );
		}

		// Clear events

		public static void CancelSocialScoreCache()
		{
			// Only the callbacks are dropped; the in-flight flag stays set, and a pending load
			// still updates the cache and resets the flag without notifying anyone.
			var _instance = Instance;

			_instance.eventsGetSocialScoreCacheSuccess_ = null;
			_instance.eventsGetSocialScoreCacheError_ = null;
		}

		public static bool GetSocialCustomScoreCache(
			string _boardId, SocialScoreCacheGetType _scoreType,
			System.Action< string, SocialScoreCache > _successAction = null, System.Action< string, int > _errorAction = null )
		{
			SocialScoreManager _instance = Instance;

			// Prevent double connection
			if ( _instance.isGetSocialScoreCacheConnection_ )
			{
				return false;
			}
			_instance.isGetSocialScoreCacheConnection_ = true;

			_instance.eventsGetSocialScoreCacheSuccess_ = _successAction;
			_instance.eventsGetSocialScoreCacheError_ = _errorAction;

			// If not yet authenticated, the load starts from the success callback of
			// MassPack.GameCenterInitialize, so true only means the request was begun.
			if ( MassPack.IsGameCenterAuthenticated() == false )
			{
				MassPack.GameCenterInitialize(
					( string _id, string _name ) =>
					{
						_instance._GetSocialScoreCache( _boardId, _scoreType );
					},
					( int _errorCode ) =>
					{
						bool isUserUnderage = false;
						if ( !MassPack.IsInternetConnection() )
						{
							_instance.EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_NO_INTERNET_CONNECTION );
						}
						else if ( isUserUnderage )
						{
							_instance.EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_AGE_RESTRICTION );
						}
						else
						{
							_instance.EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_NOT_LOGGED_IN );
						}
					} );

				return true;
			}

			_instance._GetSocialScoreCache( _boardId, _scoreType );

			return true;
		}

		/// <summary>
		/// Looks up the board's leaderboard and cache by key, picks the rank window, and either
		/// reports the current page at once or calls LoadScores and reports from its callback.
		/// </summary>
		void _GetSocialScoreCache(
			string _boardId, SocialScoreCacheGetType _scoreType )
		{
			ILeaderboard currentLeaderboard = null;
			if ( currentLeaderboardsDictionary.ContainsKey( _boardId ) )
			{
				currentLeaderboard = currentLeaderboardsDictionary[_boardId];
			}

			SocialScoreCache socialScoreCache = null;
			if ( socialScoreCacheDictionary.ContainsKey( _boardId ) )
			{
				socialScoreCache = socialScoreCacheDictionary[_boardId];
			}

			if ( currentLeaderboard == null || socialScoreCache == null )
			{
				EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_DEFAULT );
				return;
			}

			// Paging and cached requests need a filled page; without one they load the window
			// around the local user. At rank 1, or when endRank_ has reached maxRange, the current
			// page is reported without loading.
			if ( _scoreType == SocialScoreCacheGetType.CACHED_SCORE || _scoreType == SocialScoreCacheGetType.PREVIOUS_SCORE || _scoreType == SocialScoreCacheGetType.NEXT_SCORE )
			{
				if ( socialScoreCache.IsCached() == false )
				{
					_scoreType = SocialScoreCacheGetType.USER_SCORE;
				}
				else
				{
					if ( _scoreType == SocialScoreCacheGetType.PREVIOUS_SCORE && socialScoreCache.startRank_ == 1 )
					{
						EventGetSocialScoreCacheSuccess( _boardId, socialScoreCache );
						return;
					}
					if ( _scoreType == SocialScoreCacheGetType.NEXT_SCORE && socialScoreCache.endRank_ >= currentLeaderboard.maxRange )
					{
						EventGetSocialScoreCacheSuccess( _boardId, socialScoreCache );
						return;
					}
				}
			}

			switch ( _scoreType )
			{
			case SocialScoreCacheGetType.FIRST_SCORE:
				// Get top scores
				currentLeaderboard.range = new Range( 0, socialScoreCache.cacheMaxSize );
				break;
			case SocialScoreCacheGetType.USER_SCORE:
				// Get my score and friends
				currentLeaderboard.range = new Range( -1, socialScoreCache.cacheMaxSize );
				break;
			case SocialScoreCacheGetType.PREVIOUS_SCORE:
				// Get previous scores
				currentLeaderboard.range = new Range( Math.Max( 0, socialScoreCache.startRank_ - socialScoreCache.cacheMaxSize ), socialScoreCache.cacheMaxSize );
				break;
			case SocialScoreCacheGetType.NEXT_SCORE:
				// Get next scores
				currentLeaderboard.range = new Range( Math.Min( (int)currentLeaderboard.maxRange, socialScoreCache.startRank_ + socialScoreCache.cacheMaxSize ), socialScoreCache.cacheMaxSize );
				break;
			case SocialScoreCacheGetType.CACHED_SCORE:
				EventGetSocialScoreCacheSuccess( _boardId, socialScoreCache );
				return;	// Return even if its cached here
			}

			currentLeaderboard.LoadScores( ( bool result ) =>
			{
				if ( result )
				{
					// A successful load replaces the page: ranks are reset, then taken from the
					// first and last score returned, and maxRank_ copies the board's total.
					socialScoreCache.score_.Clear();
					socialScoreCache.profile_.Clear();
					socialScoreCache.startRank_ = 0;
					socialScoreCache.endRank_ = 0;
					socialScoreCache.maxRank_ = currentLeaderboard.maxRange;
					int i = 0;
					foreach ( IScore score in currentLeaderboard.scores )
					{
						if ( i == 0 )
						{
							socialScoreCache.startRank_ = score.rank;
						}
						socialScoreCache.endRank_ = score.rank;
						socialScoreCache.score_.Add( score );
						++i;
					}
					socialScoreCache.localUserRank_ = currentLeaderboard.localUserScore.rank;
					// An empty result is reported as an error, not a success, and leaves the page
					// empty, so the next paging request falls back to USER_SCORE.
					if ( socialScoreCache.score_.Count == 0 )
					{
						if ( MassPack.IsInternetConnection() == false )
						{
							EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_NO_INTERNET_CONNECTION );
						}
						else
						{
							EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_EMPTY_BOARD );
						}
						return;
					}
					EventGetSocialScoreCacheSuccess( _boardId, socialScoreCache );
				}
				else
				{
					bool isUserUnderage = false;

					// A failed load reports NO_INTERNET_CONNECTION when offline, otherwise
					// DEFAULT.
					if ( !MassPack.IsInternetConnection() )
					{
						EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_NO_INTERNET_CONNECTION );
					}
					else if ( isUserUnderage )
					{
						EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_AGE_RESTRICTION );
					}
					else
					{
						EventGetSocialScoreCacheError( _boardId, ERROR_CODE_SOCIAL_SCORE_DEFAULT );
					}
				}
			} );
		}

		//

		bool isGetSocialScoreCacheConnection_ = false;
	}
}
