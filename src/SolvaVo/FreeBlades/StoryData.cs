/*
 * Keeps the player's saved progress: story levels, lore, challenges, survival and time-attack
 * entries, checkpoint snapshots, difficulty and a few flags, all stored through the ZalteVio
 * calls. Each public static method reaches the instance returned by GameConfig.GetStoryData() and
 * forwards to an underscore-prefixed instance method that holds the logic. Per-entry records are
 * loaded lazily into per-type dictionaries from JSON stored under a type prefix plus the id, and
 * changes are written back through that record's SaveDataSave. Checkpoints exist as a working copy
 * and a persisted copy, and the working copy reaches the persisted one only while its level is
 * unlocked. A mastered counter is rebuilt on load and bumped as items are mastered; whenever it
 * has moved, it is handed to the skin config together with the queue of unlock notices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Mirror;

using SolvaVo.Networking;

using BrataDor.Utils;

namespace SolvaVo.FreeBlades
{
	public class StoryData
	{
		/// <summary>
		/// Storage key for the save-format number; _LoadVersion reads it and _ResetSaveData writes
		/// CURRENT_VERSION under it.
		/// </summary>
		const string VERSION_SAVE_NAME = "version";

		/// <summary>
		/// Last version number read from storage, compared with CURRENT_VERSION to decide whether
		/// all stored data is wiped.
		/// </summary>
		int version = 0;

		//1.0 release
		const int CURRENT_VERSION = 1;

		//1.0 release
		const int SAVE_VERSION_1 = 0;
		//1dot5 release
		const int SAVE_VERSION_BETA_1 = 1;

		/// <summary>
		/// Local-string key holding the id of the selected story level; the active-level,
		/// next-level and unlock-next lookups all start from the id stored here.
		/// </summary>
		public const string STORY_LEVEL_SAVE_NAME = "StoryLevelIdSave";
		/// <summary>
		/// Local-string key for the selected extra level; while it is non-empty, story checkpoints
		/// are neither saved by SaveGameStoryCheckpoint nor restored by
		/// _LoadCheckpointGamePlayerData.
		/// </summary>
		public const string STORY_EXTRA_LEVEL_SAVE_NAME = "StoryExtraLevelIdSave";
		/// <summary>
		/// Holds the extra level that was current before the last _SetStoryExtraLevel call made
		/// without resetPrevious; _LoadCheckpointData keeps the saved player data only while this
		/// key has a value.
		/// </summary>
		public const string PREVIOUS_STORY_EXTRA_LEVEL_SAVE_NAME = "PreviousStoryExtraLevelIdSave";

		/// <summary>
		/// Cloud-string mirror of the story level, written only while a game mode is active.
		/// </summary>
		public const string LAST_STORY_LEVEL_SAVE_NAME = "LastStoryLevelIdSave";
		public const string LAST_STORY_EXTRA_LEVEL_SAVE_NAME = "LastStoryExtraLevelIdSave";

		/// <summary>
		/// Local-string key for the selected challenge level, kept separate from the story keys.
		/// </summary>
		public const string CHALLENGE_LEVEL_SAVE_NAME = "ChallengeLevelIdSave";


		/// <summary>
		/// Checkpoint JSON is read from the cloud key first; an entry found only under the plain
		/// key of the same name is moved to the cloud key.
		/// </summary>
		public const string CHECKPOINT_DATA_SAVE_NAME = "CheckpointDataSave";
		public const string LOCAL_CHECKPOINT_DATA_SAVE_NAME = "LocalCheckpointDataSave";

		/// <summary>
		/// Persisted checkpoint snapshot: _SaveCheckpointDataSave serializes this one and
		/// _IsCheckpointDataContinueAvailable checks it. It takes the working copy's contents only
		/// when that copy's level is unlocked.
		/// </summary>
		CheckpointDataSave checkpointDataSave = null;
		/// <summary>
		/// Working checkpoint snapshot that gameplay saves and loads change, and the one
		/// GetCheckpointDataSave hands out. Both snapshot fields are nulled together by the reset
		/// paths and set together by _LoadCheckpointDataSave.
		/// </summary>
		CheckpointDataSave localCheckpointDataSave = null;

		//const

		public const int LevelDifficultyEasy = 0;
		public const int LevelDifficultyNormal = 1;
		public const int LevelDifficultyHard = 2;
		public const int LevelDifficultyVeryHard = 3;
		/// <summary>
		/// Number of difficulty slots. It sizes every LevelDataSave.difficultySave array and is the
		/// exclusive upper bound when a difficulty value is checked, so valid values run from 0 to
		/// 3.
		/// </summary>
		public const int LevelDifficultyCount = 4;

		/// <summary>
		/// Cloud-int key for the chosen story difficulty.
		/// </summary>
		public const string LEVEL_DIFFCULTY_SAVE_NAME = "LevelDifficultySave";

		/// <summary>
		/// -1 means not read yet. The getters load from storage on first use, and the reset paths
		/// put -1 back so the next read goes to storage again.
		/// </summary>
		int levelDifficultyCached = -1;

		//master progress

		int masteredCountCurrent;
		/// <summary>
		/// Total masterable slots counted by _RefreshGameMastered. _AddGameMasteredCount raises
		/// only the current count, so this stays fixed until the next refresh.
		/// </summary>
		int masteredCountMax;

		/// <summary>
		/// Mastered count at the last skin check; _GetUnlockElementsQueue compares it with
		/// masteredCountCurrent to get the range of counts reached since then.
		/// </summary>
		int masteredCountPrevious;

		/// <summary>
		/// Local-int key; CheckIfGameCenterAvailable treats a missing value as 1, so it reads true
		/// until it is set to 0.
		/// </summary>
		public const string CheckIfGameCenterAvailableSaveName = "checkIfGameCenterAvailable";
		public const string MainUserIdSaveName = "MainUserId";

		/// <summary>
		/// Record caches keyed by id. An entry is created on the first lookup and lasts until a
		/// reset or reload clears the dictionary, so every caller edits the same object for an id,
		/// and that object is what later saves write.
		/// </summary>
		Dictionary<string, LevelDataSave> levelDataSaveDictionary = new Dictionary<string, LevelDataSave>();
		Dictionary<string, LoreDataSave> loreDataSaveDictionary = new Dictionary<string, LoreDataSave>();
		Dictionary<string, ChallengeDataSave> challengeDataSaveDictionary = new Dictionary<string, ChallengeDataSave>();
		Dictionary<string, SurvivalDataSave> survivalDataSaveDictionary = new Dictionary<string, SurvivalDataSave>();
		Dictionary<string, TimeAttackDataSave> timeAttackDataSaveDictionary = new Dictionary<string, TimeAttackDataSave>();


		/// <summary>
		/// Pending unlock notices. The unlock methods and the skin check add to it; the code here
		/// never dequeues, it only clears it on reload and on reset after a cloud read.
		/// </summary>
		Queue<UnlockedElement> unlockElementsQueue = new Queue<UnlockedElement>();

		public StoryData()
		{
			_Load();
		}

		/// <summary>
		/// The version check must run first, because a mismatch wipes all stored data and the later
		/// steps have to read what is left after that. _UnlockFirstLevel then unlocks the first
		/// level in that data before the checkpoint load and the mastered recount.
		/// </summary>
		void _Load()
		{
			_LoadVersion();
			_UnlockFirstLevel();
			_LoadCheckpointDataSave();
			_RefreshGameMastered();
		}

		void _Save()
		{
		}

		void _Reset()
		{
		}

		void _LoadVersion()
		{
			// A missing key reads as 0, which differs from CURRENT_VERSION, so a first launch also
			// goes through the full reset and ends with the version key written.
			version = ZalteVio.GetInt(VERSION_SAVE_NAME, 0);
			if (version != CURRENT_VERSION)
			{
				_ResetSaveData();
			}
		}

		//	instance methods

		public static void ResetSaveData()
		{
			GameConfig.GetStoryData()._ResetSaveData();
		}
		void _ResetSaveData()
		{
			// Every stored value is deleted before anything is rewritten; the version is written
			// straight after so that the next _LoadVersion accepts the data.
			ZalteVio.DeleteAllFromAllTypes();

			version = CURRENT_VERSION;
			ZalteVio.SetInt(VERSION_SAVE_NAME, version);

			// The cached records would keep returning the old state, so they are dropped before
			// _UnlockFirstLevel loads a fresh record for the first level.
			levelDataSaveDictionary.Clear();
			loreDataSaveDictionary.Clear();
			challengeDataSaveDictionary.Clear();
			survivalDataSaveDictionary.Clear();
			timeAttackDataSaveDictionary.Clear();

			_UnlockFirstLevel();

			// Nulling both snapshots is what makes _LoadCheckpointDataSave read again, since it
			// does nothing while checkpointDataSave is set.
			checkpointDataSave = null;
			localCheckpointDataSave = null;
			levelDifficultyCached = -1;
			_LoadCheckpointDataSave();
			_RefreshGameMastered();

			// Ends with the same counter bump and flush that the level, lore and challenge saves
			// use after their cloud writes.
			FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
			ZalteVio.Flush();
		}

		//static
		public static void ReloadSaveData()
		{
			GameConfig.GetStoryData()._ReloadSaveData();
		}
		/// <summary>
		/// Drops every in-memory cache and counter, then reruns _Load exactly as the constructor
		/// does, including the version check that can wipe the data.
		/// </summary>
		void _ReloadSaveData()
		{
			levelDataSaveDictionary.Clear();
			loreDataSaveDictionary.Clear();
			challengeDataSaveDictionary.Clear();
			survivalDataSaveDictionary.Clear();
			timeAttackDataSaveDictionary.Clear();

			checkpointDataSave = null;
			localCheckpointDataSave = null;

			levelDifficultyCached = -1;
			masteredCountCurrent = 0;
			masteredCountMax = 0;
			masteredCountPrevious = 0;

			// Unlock notices raised before the reload are discarded.
			unlockElementsQueue.Clear();

			// _LoadVersion overwrites this from storage at once, so the value set here is never
			// compared.
			version = 0;
			_Load();
		}

		//static
		public static void ResetSaveDataAfterReadFromCloud()
		{
			GameConfig.GetStoryData()._ResetSaveDataAfterReadFromCloud();
		}
		/// <summary>
		/// Unlike a reload, this does not re-check the version. Caches refill lazily on the next
		/// lookup.
		/// </summary>
		void _ResetSaveDataAfterReadFromCloud()
		{
			levelDataSaveDictionary.Clear();
			loreDataSaveDictionary.Clear();
			challengeDataSaveDictionary.Clear();
			survivalDataSaveDictionary.Clear();
			timeAttackDataSaveDictionary.Clear();

			checkpointDataSave = null;
			localCheckpointDataSave = null;

			levelDifficultyCached = -1;
			masteredCountCurrent = 0;
			masteredCountMax = 0;
			masteredCountPrevious = 0;

			unlockElementsQueue.Clear();

			// Unlocking the first level is applied again to the newly read data; Unlock writes
			// only if that record was still locked.
			_UnlockFirstLevel();
			_LoadCheckpointDataSave();
			_RefreshGameMastered();
		}

		//	static methods

		public static bool IsLevelUnlocked(string levelKey)
		{
			// The null check catches only an empty or null id. A lookup of an unknown id creates a
			// default locked record, so such a level reads as locked.
			LevelDataSave levelDataSave = GetLevelDataSave(levelKey);
			if (levelDataSave == null)
			{
				return false;
			}
			return levelDataSave.IsUnlocked();
		}

		public static bool IsLevelEntered(string id)
		{
			LevelDataSave levelDataSave = GetLevelDataSave(id);
			if (levelDataSave == null)
			{
				return false;
			}
			return levelDataSave.IsEntered();
		}

		public static LevelDataSave GetLevelDataSave(string id)
		{
			return GameConfig.GetStoryData()._GetLevelDataSave(id);
		}
		/// <summary>
		/// Looks in the cache first and otherwise calls LevelDataSave.LoadDataSave, which never
		/// returns null, so any non-empty id yields an object that is then cached. A default record
		/// created for an unknown id is cached but not written until something changes it.
		/// </summary>
		LevelDataSave _GetLevelDataSave(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			LevelDataSave levelDataSave = null;
			if (levelDataSaveDictionary.ContainsKey(id) == true)
			{
				levelDataSave = levelDataSaveDictionary[id];
			}
			else
			{
				levelDataSave = LevelDataSave.LoadDataSave(id);
				levelDataSaveDictionary[id] = levelDataSave;
			}
			return levelDataSave;
		}

		public static bool SaveLevelDataSave(LevelDataSave levelDataSave)
		{
			return GameConfig.GetStoryData()._SaveLevelDataSave(levelDataSave);
		}
		/// <summary>
		/// Passes on the record's own SaveDataSave result, which is true when JSON was produced and
		/// written; null input returns false without any write.
		/// </summary>
		bool _SaveLevelDataSave(LevelDataSave levelDataSave)
		{
			if (levelDataSave == null)
			{
				return false;
			}
			return levelDataSave.SaveDataSave();
		}

		public static void UnlockLevel(string id, bool unlocked)
		{
			GameConfig.GetStoryData()._UnlockLevel(id, unlocked);
		}
		/// <summary>
		/// Unlock writes only when the flag actually changes. Unlike the lore, challenge, survival
		/// and time-attack unlocks, no notice is queued for levels.
		/// </summary>
		void _UnlockLevel(string id, bool unlocked)
		{
			LevelDataSave levelDataSave = _GetLevelDataSave(id);
			if (levelDataSave == null)
			{
				return;
			}
			levelDataSave.Unlock(unlocked);
		}

		public static void EnteredLevel(string id, bool entered)
		{
			GameConfig.GetStoryData()._EnteredLevel(id, entered);
		}
		void _EnteredLevel(string id, bool entered)
		{
			LevelDataSave levelDataSave = _GetLevelDataSave(id);
			if (levelDataSave == null)
			{
				return;
			}
			levelDataSave.Entered(entered);
		}

		public static void RefreshHighscore(string id)
		{
			GameConfig.GetStoryData()._RefreshHighscore(id);
		}
		void _RefreshHighscore(string id)
		{
		}

		public static LevelCompletedResult SetStoryLevelCompleted(int groupScore, int damageTaken, int time, StoryModeConfig.StoryLevelConfig activeLevelConfig, LevelScoreboardConfig levelScoreboardConfig)
		{
			return GameConfig.GetStoryData()._SetStoryLevelCompleted(groupScore, damageTaken, time, activeLevelConfig, levelScoreboardConfig);
		}
		/// <summary>
		/// activeLevelConfig must be non-null because its id is read first. The fallback result
		/// only occurs for an empty id; every field in it is false or 0.
		/// </summary>
		LevelCompletedResult _SetStoryLevelCompleted(int groupScore, int damageTaken, int time, StoryModeConfig.StoryLevelConfig activeLevelConfig, LevelScoreboardConfig levelScoreboardConfig)
		{
			LevelDataSave levelDataSave = _GetLevelDataSave(activeLevelConfig.id);
			if (levelDataSave == null)
			{
				return new LevelCompletedResult();
			}
			return levelDataSave.SetCompleted(groupScore, damageTaken, time, activeLevelConfig, levelScoreboardConfig);
		}

		public static bool UnlockFirstLevel()
		{
			return GameConfig.GetStoryData()._UnlockFirstLevel();
		}
		/// <summary>
		/// Returns false when there is no story config or no first level config. Because Unlock
		/// saves only on a change, running this on every load writes the record only the first
		/// time.
		/// </summary>
		bool _UnlockFirstLevel()
		{
			StoryModeConfig storyModeConfig = GameConfigManager.GetStoryModeConfig();
			if (storyModeConfig == null)
			{
				return false;
			}

			StoryModeConfig.StoryLevelConfig levelConfig = storyModeConfig.GetFirstLevelConfig();
			if (levelConfig == null)
			{
				return false;
			}
			
			_UnlockLevel(levelConfig.id, true);

			return true;
		}

		public static StoryModeConfig.StoryLevelConfig GetActiveLevelConfig()
		{
			return GameConfig.GetStoryData()._GetActiveLevelConfig();
		}
		/// <summary>
		/// Resolves the id stored under STORY_LEVEL_SAVE_NAME through the story config; returns
		/// null when no id is stored or no story config exists.
		/// </summary>
		StoryModeConfig.StoryLevelConfig _GetActiveLevelConfig()
		{
			string id = _GetStoryLevel();
			if (string.IsNullOrEmpty(id) == true)
			{
				return null;
			}

			StoryModeConfig storyModeConfig = GameConfigManager.GetStoryModeConfig();
			if (storyModeConfig == null)
			{
				return null;
			}

			StoryModeConfig.StoryLevelConfig levelConfig = storyModeConfig.GetLevelConfig(id);
			return levelConfig;
		}

		public static StoryModeConfig.StoryLevelConfig GetNextLevelConfig()
		{
			return GameConfig.GetStoryData()._GetNextLevelConfig();
		}
		/// <summary>
		/// Asks the story config for the level after the stored one; it does not check whether that
		/// next level is unlocked.
		/// </summary>
		StoryModeConfig.StoryLevelConfig _GetNextLevelConfig()
		{
			string id = _GetStoryLevel();
			if (string.IsNullOrEmpty(id) == true)
			{
				return null;
			}

			StoryModeConfig storyModeConfig = GameConfigManager.GetStoryModeConfig();
			if (storyModeConfig == null)
			{
				return null;
			}

			StoryModeConfig.StoryLevelConfig levelConfig = storyModeConfig.GetNextLevelConfig(id);
			return levelConfig;
		}

		public static bool UnlockNextLevel()
		{
			return GameConfig.GetStoryData()._UnlockNextLevel();
		}
		/// <summary>
		/// Unlocks the following level only while the current one is itself unlocked. For example,
		/// if the stored id belongs to a locked level, this returns false and the next level stays
		/// locked. It also returns false when no next config is returned.
		/// </summary>
		bool _UnlockNextLevel()
		{
			string id = _GetStoryLevel();
			if (string.IsNullOrEmpty(id) == true)
			{
				return false;
			}

			StoryModeConfig storyModeConfig = GameConfigManager.GetStoryModeConfig();
			if (storyModeConfig == null)
			{
				return false;
			}

			StoryModeConfig.StoryLevelConfig levelConfig = storyModeConfig.GetNextLevelConfig(id);
			if (levelConfig == null)
			{
				return false;
			}

			if (IsLevelUnlocked(id) == false)
			{
				return false;
			}

			_UnlockLevel(levelConfig.id, true);

			return true;
		}

		public static LoreDataSave GetLoreDataSave(string id)
		{
			return GameConfig.GetStoryData()._GetLoreDataSave(id);
		}
		/// <summary>
		/// Same cache-then-load lookup as _GetLevelDataSave; LoreDataSave.LoadDataSave also always
		/// returns an object for a non-empty id.
		/// </summary>
		LoreDataSave _GetLoreDataSave(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			LoreDataSave loreDataSave = null;
			if (loreDataSaveDictionary.ContainsKey(id) == true)
			{
				loreDataSave = loreDataSaveDictionary[id];
			}
			else
			{
				loreDataSave = LoreDataSave.LoadDataSave(id);
				loreDataSaveDictionary[id] = loreDataSave;
			}
			return loreDataSave;
		}

		public static bool SaveLoreDataSave(LoreDataSave dataSave)
		{
			return GameConfig.GetStoryData()._SaveLoreDataSave(dataSave);
		}
		bool _SaveLoreDataSave(LoreDataSave dataSave)
		{
			if (dataSave == null)
			{
				return false;
			}
			return dataSave.SaveDataSave();
		}

		public static void UnlockLore(string id, bool unlocked)
		{
			GameConfig.GetStoryData()._UnlockLore(id, unlocked);
		}
		/// <summary>
		/// A notice is queued only when Unlock reports a real false-to-true change that was saved,
		/// so repeated unlocks add nothing. Getting the queue through _GetUnlockElementsQueue first
		/// adds any pending mastered-count unlocks, so those come before this entry.
		/// </summary>
		void _UnlockLore(string id, bool unlocked)
		{
			LoreDataSave loreDataSave = _GetLoreDataSave(id);
			if (loreDataSave == null)
			{
				return;
			}
			if (loreDataSave.Unlock(unlocked) == true && unlocked == true)
			{
				_GetUnlockElementsQueue().Enqueue(new UnlockedElement()
				{
					type = UnlockedElementType.Lore,
				});
			}
		}

		public static void EnteredLore(string id, bool entered)
		{
			GameConfig.GetStoryData()._EnteredLore(id, entered);
		}
		/// <summary>
		/// Entering implies unlocking: once the entered flag is stored, the lore is unlocked, and a
		/// notice is queued only if it had been locked.
		/// </summary>
		void _EnteredLore(string id, bool entered)
		{
			LoreDataSave loreDataSave = _GetLoreDataSave(id);
			if (loreDataSave == null)
			{
				return;
			}
			loreDataSave.Entered(entered);

			if (entered == true)
			{
				_UnlockLore(id, true);
			}
		}

		public static bool IsLoreEntered(string id)
		{
			LoreDataSave loreDataSave = GetLoreDataSave(id);
			if (loreDataSave == null)
			{
				return false;
			}
			return loreDataSave.IsEntered();
		}

		public static bool MasterLore(string id)
		{
			return GameConfig.GetStoryData()._MasterLore(id);
		}
		/// <summary>
		/// SetMastered also raises the in-memory mastered count whenever it changes the record.
		/// </summary>
		bool _MasterLore(string id)
		{
			LoreDataSave loreDataSave = _GetLoreDataSave(id);
			if (loreDataSave == null)
			{
				return false;
			}
			return loreDataSave.SetMastered();
		}

		public static bool MasterChallenge(string id)
		{
			return GameConfig.GetStoryData()._MasterChallenge(id);
		}
		bool _MasterChallenge(string id)
		{
			ChallengeDataSave challengeDataSave = _GetChallengeDataSave(id);
			if (challengeDataSave == null)
			{
				return false;
			}
			return challengeDataSave.SetMastered();
		}

		public static ChallengeDataSave GetChallengeDataSave(string id)
		{
			return GameConfig.GetStoryData()._GetChallengeDataSave(id);
		}
		/// <summary>
		/// Same cache-then-load lookup as _GetLevelDataSave, using the challenge cache.
		/// </summary>
		ChallengeDataSave _GetChallengeDataSave(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			ChallengeDataSave challengeDataSave = null;
			if (challengeDataSaveDictionary.ContainsKey(id) == true)
			{
				challengeDataSave = challengeDataSaveDictionary[id];
			}
			else
			{
				challengeDataSave = ChallengeDataSave.LoadDataSave(id);
				challengeDataSaveDictionary[id] = challengeDataSave;
			}
			return challengeDataSave;
		}

		public static bool SaveChallengeDataSave(ChallengeDataSave dataSave)
		{
			return GameConfig.GetStoryData()._SaveChallengeDataSave(dataSave);
		}
		bool _SaveChallengeDataSave(ChallengeDataSave dataSave)
		{
			if (dataSave == null)
			{
				return false;
			}
			return dataSave.SaveDataSave();
		}

		public static void UnlockChallenge(string id, bool unlocked)
		{
			GameConfig.GetStoryData()._UnlockChallenge(id, unlocked);
		}
		/// <summary>
		/// Same rule as _UnlockLore: a Challenge notice is queued only on a saved false-to-true
		/// change.
		/// </summary>
		void _UnlockChallenge(string id, bool unlocked)
		{
			ChallengeDataSave challengeDataSave = _GetChallengeDataSave(id);
			if (challengeDataSave == null)
			{
				return;
			}
			if (challengeDataSave.Unlock(unlocked) == true && unlocked == true)
			{
				_GetUnlockElementsQueue().Enqueue(new UnlockedElement()
				{
					type = UnlockedElementType.Challenge,
				});
			}
		}

		public static void EnteredChallenge(string id, bool entered)
		{
			GameConfig.GetStoryData()._EnteredChallenge(id, entered);
		}
		/// <summary>
		/// As with lore, entering stores the flag and then unlocks the challenge, which can queue a
		/// notice.
		/// </summary>
		void _EnteredChallenge(string id, bool entered)
		{
			ChallengeDataSave challengeDataSave = _GetChallengeDataSave(id);
			if (challengeDataSave == null)
			{
				return;
			}
			challengeDataSave.Entered(entered);

			if (entered == true)
			{
				_UnlockChallenge(id, true);
			}
		}

		public static bool IsChallengeEntered(string id)
		{
			ChallengeDataSave challengeDataSave = GetChallengeDataSave(id);
			if (challengeDataSave == null)
			{
				return false;
			}
			return challengeDataSave.IsEntered();
		}

		//survival

		public static SurvivalDataSave GetSurvivalDataSave(string id)
		{
			return GameConfig.GetStoryData()._GetSurvivalDataSave(id);
		}
		/// <summary>
		/// Same cache-then-load lookup, using the survival cache.
		/// </summary>
		SurvivalDataSave _GetSurvivalDataSave(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			SurvivalDataSave survivalDataSave = null;
			if (survivalDataSaveDictionary.ContainsKey(id) == true)
			{
				survivalDataSave = survivalDataSaveDictionary[id];
			}
			else
			{
				survivalDataSave = SurvivalDataSave.LoadDataSave(id);
				survivalDataSaveDictionary[id] = survivalDataSave;
			}
			return survivalDataSave;
		}

		public static bool SaveSurvivalDataSave(SurvivalDataSave dataSave)
		{
			return GameConfig.GetStoryData()._SaveSurvivalDataSave(dataSave);
		}
		bool _SaveSurvivalDataSave(SurvivalDataSave dataSave)
		{
			if (dataSave == null)
			{
				return false;
			}
			return dataSave.SaveDataSave();
		}

		public static void UnlockSurvival(string id, bool unlocked)
		{
			GameConfig.GetStoryData()._UnlockSurvival(id, unlocked);
		}
		/// <summary>
		/// Queues a Survival notice only on a false-to-true change; for this type that flag comes
		/// from a save that writes the cloud string without the counter bump or flush.
		/// </summary>
		void _UnlockSurvival(string id, bool unlocked)
		{
			SurvivalDataSave survivalDataSave = _GetSurvivalDataSave(id);
			if (survivalDataSave == null)
			{
				return;
			}
			if (survivalDataSave.Unlock(unlocked) == true && unlocked == true)
			{
				_GetUnlockElementsQueue().Enqueue(new UnlockedElement()
				{
					type = UnlockedElementType.Survival,
				});
			}
		}

		public static void EnteredSurvival(string id, bool entered)
		{
			GameConfig.GetStoryData()._EnteredSurvival(id, entered);
		}
		/// <summary>
		/// Entering stores the flag and then unlocks the survival entry.
		/// </summary>
		void _EnteredSurvival(string id, bool entered)
		{
			SurvivalDataSave survivalDataSave = _GetSurvivalDataSave(id);
			if (survivalDataSave == null)
			{
				return;
			}
			survivalDataSave.Entered(entered);

			if (entered == true)
			{
				_UnlockSurvival(id, true);
			}
		}

		public static bool IsSurvivalEntered(string id)
		{
			SurvivalDataSave survivalDataSave = GetSurvivalDataSave(id);
			if (survivalDataSave == null)
			{
				return false;
			}
			return survivalDataSave.IsEntered();
		}

		//time attack

		public static TimeAttackDataSave GetTimeAttackDataSave(string id)
		{
			return GameConfig.GetStoryData()._GetTimeAttackDataSave(id);
		}
		/// <summary>
		/// Same cache-then-load lookup, using the time-attack cache.
		/// </summary>
		TimeAttackDataSave _GetTimeAttackDataSave(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}

			TimeAttackDataSave timeAttackDataSave = null;
			if (timeAttackDataSaveDictionary.ContainsKey(id) == true)
			{
				timeAttackDataSave = timeAttackDataSaveDictionary[id];
			}
			else
			{
				timeAttackDataSave = TimeAttackDataSave.LoadDataSave(id);
				timeAttackDataSaveDictionary[id] = timeAttackDataSave;
			}
			return timeAttackDataSave;
		}

		public static bool SaveTimeAttackDataSave(TimeAttackDataSave dataSave)
		{
			return GameConfig.GetStoryData()._SaveTimeAttackDataSave(dataSave);
		}
		bool _SaveTimeAttackDataSave(TimeAttackDataSave dataSave)
		{
			if (dataSave == null)
			{
				return false;
			}
			return dataSave.SaveDataSave();
		}

		public static void UnlockTimeAttack(string id, bool unlocked)
		{
			GameConfig.GetStoryData()._UnlockTimeAttack(id, unlocked);
		}
		/// <summary>
		/// Queues a TimeAttack notice only on a saved false-to-true change.
		/// </summary>
		void _UnlockTimeAttack(string id, bool unlocked)
		{
			TimeAttackDataSave timeAttackDataSave = _GetTimeAttackDataSave(id);
			if (timeAttackDataSave == null)
			{
				return;
			}
			if (timeAttackDataSave.Unlock(unlocked) == true && unlocked == true)
			{
				_GetUnlockElementsQueue().Enqueue(new UnlockedElement()
				{
					type = UnlockedElementType.TimeAttack,
				});
			}
		}

		public static void EnteredTimeAttack(string id, bool entered)
		{
			GameConfig.GetStoryData()._EnteredTimeAttack(id, entered);
		}
		/// <summary>
		/// Entering stores the flag and then unlocks the time-attack entry.
		/// </summary>
		void _EnteredTimeAttack(string id, bool entered)
		{
			TimeAttackDataSave timeAttackDataSave = _GetTimeAttackDataSave(id);
			if (timeAttackDataSave == null)
			{
				return;
			}
			timeAttackDataSave.Entered(entered);

			if (entered == true)
			{
				_UnlockTimeAttack(id, true);
			}
		}

		public static bool IsTimeAttackEntered(string id)
		{
			TimeAttackDataSave timeAttackDataSave = GetTimeAttackDataSave(id);
			if (timeAttackDataSave == null)
			{
				return false;
			}
			return timeAttackDataSave.IsEntered();
		}

		//story levels

		public static string GetStoryLevel()
		{
			return GameConfig.GetStoryData()._GetStoryLevel();
		}
		string _GetStoryLevel()
		{
			return ZalteVio.GetLocalString(STORY_LEVEL_SAVE_NAME);
		}

		public static void SetStoryLevel(string levelName)
		{
			GameConfig.GetStoryData()._SetStoryLevel(levelName);
		}
		/// <summary>
		/// A null or empty name deletes the key instead of storing an empty value. The cloud mirror
		/// is updated only while a game mode is active, so a call made while the mode is Invalid
		/// changes only the local key.
		/// </summary>
		void _SetStoryLevel(string levelName)
		{
			if (string.IsNullOrEmpty(levelName) == true)
			{
				ZalteVio.DeleteLocalStringKey(STORY_LEVEL_SAVE_NAME);
			}
			else
			{
				ZalteVio.SetLocalString(STORY_LEVEL_SAVE_NAME, levelName);
			}

			if (GameConfig.GetActiveGameMode() != GameMode.Invalid)
			{
				_SetLastStoryLevel(levelName);
			}
		}

		public static string GetStoryExtraLevel()
		{
			return GameConfig.GetStoryData()._GetStoryExtraLevel();
		}
		string _GetStoryExtraLevel()
		{
			return ZalteVio.GetLocalString(STORY_EXTRA_LEVEL_SAVE_NAME);
		}

		public static string GetPreviousStoryExtraLevel() //static
		{
			return GameConfig.GetStoryData()._GetPreviousStoryExtraLevel();
		}
		string _GetPreviousStoryExtraLevel()
		{
			return ZalteVio.GetLocalString(PREVIOUS_STORY_EXTRA_LEVEL_SAVE_NAME);
		}

		public static void SetStoryExtraLevel(string levelName, bool isStory = false)
		{
			// Choosing this particular level name unlocks an easter-egg achievement before the
			// name is stored.
			if (string.Equals(levelName, "Secret5") == true)
			{
				AchievementsManager.UnlockAchievementEasterEgg(1);
			}
			GameConfig.GetStoryData()._SetStoryExtraLevel(levelName, isStory);
		}
		/// <summary>
		/// resetPrevious is the public isStory argument. When true, the previous slot is cleared;
		/// otherwise the current extra level moves into it.
		/// </summary>
		void _SetStoryExtraLevel(string levelName, bool resetPrevious)
		{
			if (resetPrevious == true)
			{
				ZalteVio.DeleteLocalStringKey(PREVIOUS_STORY_EXTRA_LEVEL_SAVE_NAME);
			}
			else
			{
				// Example: current extra level "A" and a call with "B" and isStory false leave
				// previous "A" and current "B"; with no current value, previous is deleted.
				string previousStoryExtraLevel = _GetStoryExtraLevel();
				if (string.IsNullOrEmpty(previousStoryExtraLevel) == true)
				{
					ZalteVio.DeleteLocalStringKey(PREVIOUS_STORY_EXTRA_LEVEL_SAVE_NAME);
				}
				else
				{
					ZalteVio.SetLocalString(PREVIOUS_STORY_EXTRA_LEVEL_SAVE_NAME, previousStoryExtraLevel);
				}
			}

			if (string.IsNullOrEmpty(levelName) == true)
			{
				ZalteVio.DeleteLocalStringKey(STORY_EXTRA_LEVEL_SAVE_NAME);
			}
			else
			{
				ZalteVio.SetLocalString(STORY_EXTRA_LEVEL_SAVE_NAME, levelName);
			}

			// As with the story level, the cloud mirror is written only while a game mode is
			// active.
			if (GameConfig.GetActiveGameMode() != GameMode.Invalid)
			{
				_SetLastStoryExtraLevel(levelName);
			}
		}

		public static string GetLastStoryLevel()
		{
			return GameConfig.GetStoryData()._GetLastStoryLevel();
		}
		string _GetLastStoryLevel()
		{
			return ZalteVio.GetCloudString(LAST_STORY_LEVEL_SAVE_NAME);
		}

		/// <summary>
		/// Writes the cloud mirror read by GetLastStoryLevel; an empty name deletes the key.
		/// </summary>
		void _SetLastStoryLevel(string levelName)
		{
			if (string.IsNullOrEmpty(levelName) == true)
			{
				ZalteVio.DeleteCloudStringKey(LAST_STORY_LEVEL_SAVE_NAME);
			}
			else
			{
				ZalteVio.SetCloudString(LAST_STORY_LEVEL_SAVE_NAME, levelName);
			}
		}

		public static string GetLastStoryExtraLevel()
		{
			return GameConfig.GetStoryData()._GetLastStoryExtraLevel();
		}
		string _GetLastStoryExtraLevel()
		{
			return ZalteVio.GetCloudString(LAST_STORY_EXTRA_LEVEL_SAVE_NAME);
		}

		/// <summary>
		/// Same pattern for the extra-level cloud mirror.
		/// </summary>
		void _SetLastStoryExtraLevel(string levelName)
		{
			if (string.IsNullOrEmpty(levelName) == true)
			{
				ZalteVio.DeleteCloudStringKey(LAST_STORY_EXTRA_LEVEL_SAVE_NAME);
			}
			else
			{
				ZalteVio.SetCloudString(LAST_STORY_EXTRA_LEVEL_SAVE_NAME, levelName);
			}
		}

		//Challenge levels

		public static string GetChallengeLevel()
		{
			return GameConfig.GetStoryData()._GetChallengeLevel();
		}
		string _GetChallengeLevel()
		{
			return ZalteVio.GetLocalString(CHALLENGE_LEVEL_SAVE_NAME);
		}

		public static void SetChallengeLevel(string levelName)
		{
			GameConfig.GetStoryData()._SetChallengeLevel(levelName);
		}
		/// <summary>
		/// Null or empty deletes the key, like the story setters, but this key has no cloud mirror.
		/// </summary>
		void _SetChallengeLevel(string levelName)
		{
			if (string.IsNullOrEmpty(levelName) == true)
			{
				ZalteVio.DeleteLocalStringKey(CHALLENGE_LEVEL_SAVE_NAME);
			}
			else
			{
				ZalteVio.SetLocalString(CHALLENGE_LEVEL_SAVE_NAME, levelName);
			}
		}

		//Checkpoint

		public static CheckpointDataSave GetCheckpointDataSave()
		{
			return GameConfig.GetStoryData()._GetCheckpointDataSave();
		}
		/// <summary>
		/// Returns the working copy, so edits by callers reach the persisted snapshot only through
		/// the copy steps in the save, reset and copy methods.
		/// </summary>
		CheckpointDataSave _GetCheckpointDataSave()
		{
			return localCheckpointDataSave;
		}

		public static bool ResetCheckpointData(string levelId)
		{
			return GameConfig.GetStoryData()._ResetCheckpointData(levelId);
		}
		/// <summary>
		/// Clears the working copy for levelId and copies it over the persisted one only when that
		/// level is unlocked; for a locked level, the persisted snapshot of an earlier level stays
		/// as it was. Returns false only when no snapshot has been loaded.
		/// </summary>
		bool _ResetCheckpointData(string levelId)
		{
			if (localCheckpointDataSave == null)
			{
				return false;
			}

			localCheckpointDataSave.Reset(levelId);

			if (IsLevelUnlocked(levelId) == true)
			{
				checkpointDataSave.Copy(localCheckpointDataSave);
			}
			return true;
		}

		public static bool SaveCheckpointData(string levelId)
		{
			return GameConfig.GetStoryData()._SaveCheckpointData(levelId);
		}
		/// <summary>
		/// Reset must come first: it sets levelId, which SaveQuestProgress uses to find the level's
		/// flow config, and it empties the arrays that the later steps refill. Nothing is written
		/// to storage here; _SaveCheckpointDataSave does that.
		/// </summary>
		bool _SaveCheckpointData(string levelId)
		{
			if (localCheckpointDataSave == null || string.IsNullOrEmpty(levelId) == true)
			{
				return false;
			}

			localCheckpointDataSave.Reset(levelId);
			localCheckpointDataSave.SaveGlobalScore();
			localCheckpointDataSave.SaveGlobalDamageTakeAndTime();
			localCheckpointDataSave.SaveQuestProgress();
			localCheckpointDataSave.SaveGamePlayerData();
			localCheckpointDataSave.SavePartyMemberData();

			if (IsLevelUnlocked(levelId) == true)
			{
				checkpointDataSave.Copy(localCheckpointDataSave);
			}
			return true;
		}

		public static bool CopyCheckpointData(string levelId, CheckpointDataSave serverCheckpointDataSave)
		{
			return GameConfig.GetStoryData()._CopyCheckpointData(levelId, serverCheckpointDataSave);
		}
		/// <summary>
		/// Copy reads serverCheckpointDataSave without a null check, so the argument must be
		/// non-null. The received data is mirrored into the persisted snapshot under the same
		/// unlocked-level rule.
		/// </summary>
		bool _CopyCheckpointData(string levelId, CheckpointDataSave serverCheckpointDataSave)
		{
			if (localCheckpointDataSave == null || string.IsNullOrEmpty(levelId) == true)
			{
				return false;
			}

			localCheckpointDataSave.Copy(serverCheckpointDataSave);

			if (IsLevelUnlocked(levelId) == true)
			{
				checkpointDataSave.Copy(localCheckpointDataSave);
			}
			return true;
		}

		public static bool IsCheckpointDataContinueAvailable(string levelId)
		{
			return GameConfig.GetStoryData()._IsCheckpointDataContinueAvailable(levelId);
		}
		/// <summary>
		/// Checks the persisted snapshot, not the working one. The result is true only when that
		/// snapshot belongs to levelId (ordinal, case-sensitive match) and records a finished
		/// quest.
		/// </summary>
		bool _IsCheckpointDataContinueAvailable(string levelId)
		{
			if (checkpointDataSave == null || string.IsNullOrEmpty(levelId) == true)
			{
				return false;
			}

			if (string.CompareOrdinal(levelId, checkpointDataSave.levelId) != 0)
			{
				return false;
			}

			return string.IsNullOrEmpty(checkpointDataSave.lastQuestFinished) == false;
		}

		public static bool LoadCheckpointData(string levelId)
		{
			return GameConfig.GetStoryData()._LoadCheckpointData(levelId);
		}
		/// <summary>
		/// For a different level, the working copy is reset for it. For the same level, quest
		/// progress is replayed and saved player health and buffs are dropped unless a previous
		/// extra level is stored. Once the guard passes, the result is true in both cases.
		/// </summary>
		bool _LoadCheckpointData(string levelId)
		{
			if (localCheckpointDataSave == null || string.IsNullOrEmpty(levelId) == true)
			{
				return false;
			}

			if (string.CompareOrdinal(levelId, localCheckpointDataSave.levelId) != 0)
			{
				_ResetCheckpointData(levelId);
			}
			else
			{
				localCheckpointDataSave.LoadQuestProgress();
				if (string.IsNullOrEmpty(GetPreviousStoryExtraLevel()) == true)
				{
					localCheckpointDataSave.ResetGamePlayerData();
				}
			}
			return true;
		}

		public static void LoadCheckpointGamePlayerData()
		{
			GameConfig.GetStoryData()._LoadCheckpointGamePlayerData();
		}
		/// <summary>
		/// A story-mode main level with a working copy restores from that copy. Every other case,
		/// including a missing working copy, zeroes the group score and each player's score, damage
		/// taken and style points.
		/// </summary>
		void _LoadCheckpointGamePlayerData()
		{
			if (GameConfig.GetActiveGameMode() == GameMode.Story &&
				string.IsNullOrEmpty(GetStoryExtraLevel()) == true &&
				localCheckpointDataSave != null)
			{
				Party localParty = MassPartyManager.GetLocalParty();
				GameInputManager gameInputManager = GameInputManager.InstanceOnDisable;

				localCheckpointDataSave.LoadGlobalScore();
				localCheckpointDataSave.LoadGlobalDamageTakeAndTime();

				GamePlayer gamePlayer;
				PartyMember partyMember;
				GameInputManager.PlayerInput playerInput;

				// The slots 0 to 3 serve both as GamePlayer.PlayerName values and as party
				// indices. LoadGamePlayerData skips slots beyond the stored array, so after
				// ResetGamePlayerData no health or buffs are restored.
				for (int i = 0, count = 4; i < count; i++)
				{
					gamePlayer = GamePlayer.FindPlayerByName((GamePlayer.PlayerName)i);
					if (gamePlayer != null)
					{
						localCheckpointDataSave.LoadGamePlayerData(gamePlayer, i);
					}

					if (localParty != null && gameInputManager != null)
					{
						partyMember = localParty.members[i];
						playerInput = gameInputManager.GetPlayerInput(i);

						// Slots whose member has no controller type or no input are skipped,
						// matching how SavePartyMemberData resets such slots.
						if (partyMember != null &&
							!partyMember.IsControllerTypeNone() &&
							playerInput != null)
						{
							localCheckpointDataSave.LoadPartyMemberData(i, partyMember, playerInput);
						}
					}
				}
			}
			else
			{
				Party localParty = MassPartyManager.GetLocalParty();
				GameInputManager gameInputManager = GameInputManager.InstanceOnDisable;

				GameInputManager.LoadCheckpointGroupScore(0);

				GameInputManager.PlayerInput playerInput;

				for (int i = 0, count = 4; i < count; i++)
				{
					if (localParty != null && gameInputManager != null)
					{
						playerInput = gameInputManager.GetPlayerInput(i);
						if (playerInput != null)
						{
							playerInput.gamePlayerScore.LoadCheckpointScore(0);
							playerInput.gamePlayerScore.LoadCheckpointDamageTaken(0f);
							playerInput.gamePlayerScore.LoadPersonalStylePoints(0f);
						}
					}
				}
			}
		}

		public static void LoadCheckpointDataSave()
		{
			GameConfig.GetStoryData()._LoadCheckpointDataSave();
		}
		/// <summary>
		/// Does nothing while a persisted snapshot exists, which is why the reset paths null it
		/// first. A snapshot found only under the plain key is moved to the cloud key and the plain
		/// key is deleted, so later loads find it in the cloud. When nothing parses, both copies
		/// start empty; otherwise the working copy is built as a copy of the persisted one.
		/// </summary>
		void _LoadCheckpointDataSave()
		{
			if (checkpointDataSave == null)
			{
				string jsonString = ZalteVio.GetCloudStringWithoutInit(CHECKPOINT_DATA_SAVE_NAME);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					checkpointDataSave = JsonUtility.FromJson<StoryData.CheckpointDataSave>(jsonString);
				}
				else
				{
					jsonString = ZalteVio.GetStringWithoutInit(CHECKPOINT_DATA_SAVE_NAME);
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						checkpointDataSave = JsonUtility.FromJson<StoryData.CheckpointDataSave>(jsonString);
						if (checkpointDataSave != null)
						{
							ZalteVio.DeleteStringKey(CHECKPOINT_DATA_SAVE_NAME);
							ZalteVio.SetCloudString(CHECKPOINT_DATA_SAVE_NAME, jsonString);
							FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
							ZalteVio.Flush();
						}
					}
				}

				if (checkpointDataSave == null)
				{
					checkpointDataSave = new CheckpointDataSave();
					localCheckpointDataSave = new CheckpointDataSave();
					return;
				}

				localCheckpointDataSave = new CheckpointDataSave(checkpointDataSave);
			}
		}

		public static bool SaveCheckpointDataSave()
		{
			return GameConfig.GetStoryData()._SaveCheckpointDataSave();
		}
		/// <summary>
		/// Moves the working copy into the persisted one only for an unlocked level, then
		/// serializes the persisted one, so for a locked level the older persisted snapshot is what
		/// gets written. Returns false without a working copy or when ToJson yields nothing.
		/// </summary>
		bool _SaveCheckpointDataSave()
		{
			if (localCheckpointDataSave == null)
			{
				return false;
			}

			if (IsLevelUnlocked(localCheckpointDataSave.levelId) == true)
			{
				checkpointDataSave.Copy(localCheckpointDataSave);
			}

			string jsonString = JsonUtility.ToJson(checkpointDataSave);
			if (string.IsNullOrEmpty(jsonString) == false)
			{
				ZalteVio.SetCloudString(CHECKPOINT_DATA_SAVE_NAME, jsonString);
				FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
				ZalteVio.Flush();
				return true;
			}
			return false;
		}

		public static void SaveGameStoryCheckpoint()
		{
			// Runs only in story mode with no extra level selected. The steps go in this order:
			// GameConfig's save action, then the capture into the working copy, then the write to
			// storage.
			if (GameConfig.GetActiveGameMode() == GameMode.Story &&
				string.IsNullOrEmpty(GetStoryExtraLevel()) == true)
			{
				GameConfig.Instance.ActionSaveCheckpoint();
				SaveCheckpointData(GetStoryLevel());
				SaveCheckpointDataSave();
			}
		}

		//difficulty

		public static int GetLevelDiffculty()
		{
			return GameConfig.GetStoryData()._GetLevelDiffculty();
		}
		/// <summary>
		/// Gives the stored story difficulty only when the level-flow config type is Story or
		/// Invalid; other types always get Normal. A stored out-of-range value is repaired and
		/// rewritten, e.g. 7 is at least LevelDifficultyCount (4), so Normal (1) is cached and
		/// saved.
		/// </summary>
		int _GetLevelDiffculty()
		{
			LevelFlowConfig.ConfigType configType = LevelFlowConfig.GetConfigType();
			if (configType == LevelFlowConfig.ConfigType.Story || configType == LevelFlowConfig.ConfigType.Invalid)
			{
				if (levelDifficultyCached < 0)
				{
					levelDifficultyCached = ZalteVio.GetCloudInt(LEVEL_DIFFCULTY_SAVE_NAME, LevelDifficultyNormal);
				}
				if (levelDifficultyCached < 0 || levelDifficultyCached >= LevelDifficultyCount)
				{
					levelDifficultyCached = LevelDifficultyNormal;
					ZalteVio.SetCloudInt(LEVEL_DIFFCULTY_SAVE_NAME, LevelDifficultyNormal);
				}
				return levelDifficultyCached;
			}
			return LevelDifficultyNormal;
		}

		public static int GetStoryLevelDiffculty()
		{
			return GameConfig.GetStoryData()._GetStoryLevelDiffculty();
		}
		/// <summary>
		/// Same read-and-repair as _GetLevelDiffculty without the config-type check, so it always
		/// reflects the stored story difficulty.
		/// </summary>
		int _GetStoryLevelDiffculty()
		{
			if (levelDifficultyCached < 0)
			{
				levelDifficultyCached = ZalteVio.GetCloudInt(LEVEL_DIFFCULTY_SAVE_NAME, LevelDifficultyNormal);
			}
			if (levelDifficultyCached < 0 || levelDifficultyCached >= LevelDifficultyCount)
			{
				levelDifficultyCached = LevelDifficultyNormal;
				ZalteVio.SetCloudInt(LEVEL_DIFFCULTY_SAVE_NAME, LevelDifficultyNormal);
			}
			return levelDifficultyCached;
		}

		public static void SetStoryLevelDiffculty(int levelDifficulty)
		{
			GameConfig.GetStoryData()._SetStoryLevelDiffculty(levelDifficulty);
		}
		/// <summary>
		/// Out-of-range input is replaced by Normal before caching and saving; e.g. -2 or 4 both
		/// store 1.
		/// </summary>
		void _SetStoryLevelDiffculty(int levelDifficulty)
		{
			levelDifficultyCached = levelDifficulty;
			if (levelDifficultyCached < 0 || levelDifficultyCached >= LevelDifficultyCount)
			{
				levelDifficultyCached = LevelDifficultyNormal;
			}
			ZalteVio.SetCloudInt(LEVEL_DIFFCULTY_SAVE_NAME, levelDifficultyCached);
		}

		public static string GetStoryLeaderboardId(StoryModeConfig.StoryLevelConfig activeLevelConfig, int levelDifficulty)
		{
			// Joins the level's leaderboard id and the difficulty with an underscore; e.g.
			// leaderboardId "L3" at difficulty 2 gives "L3_2".
			return string.Format("{0}_{1}", activeLevelConfig.leaderboardId, levelDifficulty);
		}

		/// <summary>
		/// Base for the per-entry records. The constructor sets unlocked to false, and entered
		/// keeps its default of false; each subclass chooses its own storage key in SaveDataSave.
		/// </summary>
		public abstract class DataSave
		{
			public string id;
			public bool unlocked;
			public bool entered;

			//public
			public DataSave(string id)
			{
				this.id = id;
				this.unlocked = false;
			}

			public bool IsUnlocked()
			{
				return this.unlocked;
			}

			/// <summary>
			/// Returns true only when the flag changed and SaveDataSave succeeded. A call with the
			/// same value neither writes nor returns true, and the unlock methods rely on this to
			/// avoid duplicate notices.
			/// </summary>
			public bool Unlock(bool unlocked)
			{
				if (this.unlocked != unlocked)
				{
					this.unlocked = unlocked;
					return SaveDataSave();
				}
				return false;
			}

			public bool IsEntered()
			{
				return this.entered;
			}

			/// <summary>
			/// Same change-only write as Unlock, for the entered flag.
			/// </summary>
			public bool Entered(bool entered)
			{
				if (this.entered != entered)
				{
					this.entered = entered;
					return SaveDataSave();
				}
				return false;
			}

			public abstract bool SaveDataSave();
		}

		/// <summary>
		/// Outcome of one level completion. Each part records the stored value before the run, the
		/// run's value, and whether a best or a mastery was newly reached; SetCompleted fills the
		/// parts.
		/// </summary>
		public class LevelCompletedResult
		{
			/// <summary>
			/// previousValue is the stored value before the run, currentValue the run's value,
			/// bestValue the better of the two, and masterValue the threshold that counts as
			/// mastered.
			/// </summary>
			public class ResultInt
			{
				public int previousValue;
				public int currentValue;

				public bool newBest;
				public bool newMastered;

				public int bestValue;

				public bool isMastered;

				public int masterValue;

				public string Print()
				{
					string text = string.Format("previousValue: {0}\ncurrentValue: {1}\nbestValue: {2}\nmasterValue: {3}\n",
						previousValue, currentValue, bestValue, masterValue);

					text += string.Format("newBest: {0}\nnewMastered: {1}\nisMastered: {2}",
						newBest, newMastered, isMastered);

					return text;
				}
			}

			/// <summary>
			/// For metrics where higher is better. With init (first completion at this difficulty)
			/// the run's value is stored unconditionally; otherwise it replaces the stored value
			/// only if it is at least as high. Mastery is checked against the stored value after
			/// any update and, once set, is never cleared.
			/// </summary>
			public class ResultIntIncrease : ResultInt
			{
				//public method
				public bool Set(bool init, int previousValue, int currentValue, int masteredValue, ref int value, ref bool mastered)
				{
					bool changed = false;


					masterValue = masteredValue;
					if (init == true)
					{
						value = currentValue;

						this.previousValue = previousValue;
						this.currentValue = currentValue;

						newBest = true;

						bestValue = currentValue;

						if (currentValue >= masteredValue)
						{
							isMastered = true;
							mastered = true;
							newMastered = true;
						}

						changed = true;
					}
					else
					{
						this.previousValue = previousValue;
						this.currentValue = currentValue;

						bestValue = previousValue;

						// Example: stored 800, run 950, threshold 900, not yet mastered: value
						// becomes 950 and newBest is set, then 950 >= 900 sets mastered and
						// newMastered, so the result is true. A run of 700 would keep 800 as best
						// and leave it unmastered.
						if (currentValue >= previousValue)
						{
							value = currentValue;
							bestValue = currentValue;
							newBest = true;
							changed = true;
						}

						if (mastered == false)
						{
							if (value >= masteredValue)
							{
								isMastered = true;
								mastered = true;
								newMastered = true;
								changed = true;
							}
						}
						else
						{
							isMastered = true;
						}
					}
					return changed;
				}
			}

			/// <summary>
			/// For metrics where lower is better, such as damage taken and time. The init path
			/// matters here: without it, the stored default of 0 would beat any positive value
			/// under the &lt;= test.
			/// </summary>
			public class ResultIntDecrease : ResultInt
			{
				//public method

				public bool Set(bool init, int previousValue, int currentValue, int masteredValue, ref int value, ref bool mastered)
				{
					bool changed = false;

					masterValue = masteredValue;
					if (init == true)
					{
						value = currentValue;

						this.previousValue = previousValue;
						this.currentValue = currentValue;
					
						newBest = true;

						bestValue = currentValue;

						if (currentValue <= masteredValue)
						{
							isMastered = true;
							mastered = true;
							newMastered = true;
						}

						changed = true;
					}
					else
					{
						this.previousValue = previousValue;
						this.currentValue = currentValue;

						bestValue = previousValue;

						// Example: stored time 120, run 95, threshold 100: value becomes 95 (new
						// best), then 95 <= 100 sets mastered. A tie (run equal to stored) also
						// counts as a new best and marks the record changed.
						if (currentValue <= previousValue)
						{
							value = currentValue;
							bestValue = currentValue;
							newBest = true;
							changed = true;
						}

						if (mastered == false)
						{
							if (value <= masteredValue)
							{
								isMastered = true;
								mastered = true;
								newMastered = true;
								changed = true;
							}
						}
						else
						{
							isMastered = true;
						}
					}
					return changed;
				}
			}

			/// <summary>
			/// Flag result for completed and mastered. Once a flag is true it stays true; a false
			/// run only reports isMastered from the stored value.
			/// </summary>
			public class ResultBool
			{
				public bool previousValue;
				public bool currentValue;

				public bool newMastered;

				public bool isMastered;

				//public method

				public bool Set(bool init, bool previousValue, bool currentValue, ref bool value)
				{
					bool changed = false;
					if (init == true)
					{
						this.previousValue = previousValue;
						this.currentValue = currentValue;

						value = currentValue;
						if (currentValue == true)
						{
							newMastered = true;
							isMastered = true;
						}
						changed = true;
					}
					else
					{
						this.previousValue = previousValue;
						this.currentValue = currentValue;

						// Outside init, a change is reported only for a false-to-true flip; a true
						// run over a stored true sets isMastered but returns false.
						if (currentValue == true)
						{
							value = currentValue;
							isMastered = true;
							if (previousValue == false)
							{
								newMastered = true;
								changed = true;
							}
						}
						else
						{
							if (value == true)
							{
								isMastered = true;
							}
						}
					}
					return changed;
				}

				public string Print()
				{
					string text = string.Format("previousValue: {0}\ncurrentValue: {1}",
						previousValue, currentValue);

					text += string.Format("\nnewMastered: {0}\nisMastered: {1}",
						newMastered, isMastered);

					return text;
				}
			}

			/// <summary>
			/// Score counts up, while damage taken and time count down.
			/// </summary>
			public ResultIntIncrease groupScore = new ResultIntIncrease();
			public ResultIntDecrease damageTaken = new ResultIntDecrease();
			public ResultIntDecrease time = new ResultIntDecrease();

			public ResultBool completed = new ResultBool();
			public ResultBool mastered = new ResultBool();

			/// <summary>
			/// Builds a multi-line dump of all five parts, intended for logs.
			/// </summary>
			public string Print()
			{
				string text = "groupScore:\n" + groupScore.Print()
					+ "\n\ndamageTaken:\n" + damageTaken.Print()
					+ "\n\ntime:\n" + time.Print()

					+ "\n\ncompleted:\n" + completed.Print()

					+ "\n\nmastered:\n" + mastered.Print();

				return text;
			}
		}

		[System.Serializable]
		public class LevelDataSave : DataSave
		{
			/// <summary>
			/// Key prefix; the record is stored under the prefix plus the id, e.g. id "Level3" is
			/// stored under "LevelDataSaveLevel3".
			/// </summary>
			const string DATA_SAVE_NAME = "LevelDataSave";

			const int SAVE_VERSION = 1;

			//1dot0 release
			const int SAVE_VERSION_1 = 1;

			/// <summary>
			/// Serialized with the record; the constructor sets it to SAVE_VERSION, and nothing
			/// here reads it back.
			/// </summary>
			public int version;

			[System.Serializable]
			public class DifficultySave
			{
				public int groupScore;
				public bool groupScoreMastered;

				public int damageTaken;
				public bool damageTakenMastered;

				public int time;
				public bool timeMastered;

				public bool completed;
				public bool mastered; //совмещает все предыдущие параметры

				public void Reset()
				{
					groupScore = 0;
					groupScoreMastered = false;

					damageTaken = 0;
					damageTakenMastered = false;

					time = 0;
					timeMastered = false;

					completed = false;
					mastered = false;
				}
			}

			/// <summary>
			/// One entry per difficulty index, so a stored difficulty value selects its slot
			/// directly.
			/// </summary>
			public DifficultySave[] difficultySave = new DifficultySave[LevelDifficultyCount];

			/// <summary>
			/// ValidateDifficultySave must run before the loop, because it fills the array slots
			/// that Reset is then called on.
			/// </summary>
			public LevelDataSave(string id)
				: base(id)
			{
				version = SAVE_VERSION;

				ValidateDifficultySave();

				for (int levelDiffculty = 0; levelDiffculty < LevelDifficultyCount; levelDiffculty++)
				{
					difficultySave[levelDiffculty].Reset();
				}
			}

			/// <summary>
			/// Repairs the array read from JSON: a null array is recreated, a wrong length is
			/// resized (padding with nulls or truncating), and any null slot gets a new empty
			/// entry, so afterwards all LevelDifficultyCount slots can be indexed safely.
			/// </summary>
			void ValidateDifficultySave()
			{
				if (difficultySave == null)
				{
					difficultySave = new DifficultySave[LevelDifficultyCount];
				}
				else if (difficultySave.Length != LevelDifficultyCount)
				{
					System.Array.Resize<DifficultySave>(ref difficultySave, LevelDifficultyCount);
				}

				for (int i = 0; i < difficultySave.Length; i++)
				{
					if (difficultySave[i] == null)
					{
						difficultySave[i] = new DifficultySave();
					}
				}
			}

			/// <summary>
			/// Merges one finished run into the slot for the relevant difficulty and reports the
			/// outcome. init is true when that slot has never been completed. All changes are
			/// written in a single save at the end.
			/// </summary>
			public LevelCompletedResult SetCompleted(int _groupScore, int _damageTaken, int _time, StoryModeConfig.StoryLevelConfig activeLevelConfig, LevelScoreboardConfig levelScoreboardConfig)
			{
				LevelCompletedResult result = new LevelCompletedResult();

				bool changed = false;

				//mastered levels

				if (levelScoreboardConfig.disableScore == true)
				{
					// Levels with scoring disabled always use slot 0, whatever difficulty is
					// chosen; this matches _RefreshGameMastered, which counts only the first slot
					// for such levels.
					int levelDiffculty = 0;
					DifficultySave difficulty = difficultySave[levelDiffculty];
					bool init = !difficulty.completed;

					// completed is set before mastered is evaluated, so here mastered simply
					// follows completed and becomes true on the first finish.
					changed |= result.completed.Set(init, difficulty.completed, true, ref difficulty.completed);

					bool previousMastered = difficulty.mastered;

					changed |= result.mastered.Set(init, difficulty.mastered, difficulty.completed, ref difficulty.mastered);

					if (previousMastered == false && difficulty.mastered == true)
					{
						GameConfig.GetStoryData()._AddGameMasteredCount();
					}
				}
				else
				{
					// GetLevelDiffculty returns Normal outside Story or Invalid config types, so
					// such runs always land in slot 1.
					int levelDiffculty = GetLevelDiffculty();
					DifficultySave difficulty = difficultySave[levelDiffculty];
					bool init = !difficulty.completed;

					// The three metrics update their own mastered flags first, because the overall
					// mastered value below reads those flags.
					changed |= result.groupScore.Set(init, difficulty.groupScore, _groupScore, levelScoreboardConfig.GroupScore(), ref difficulty.groupScore, ref difficulty.groupScoreMastered);
					changed |= result.damageTaken.Set(init, difficulty.damageTaken, _damageTaken, levelScoreboardConfig.DamageTaken(), ref difficulty.damageTaken, ref difficulty.damageTakenMastered);
					changed |= result.time.Set(init, difficulty.time, _time, levelScoreboardConfig.Time(), ref difficulty.time, ref difficulty.timeMastered);

					changed |= result.completed.Set(init, difficulty.completed, true, ref difficulty.completed);

					bool previousMastered = difficulty.mastered;

					// Overall mastery needs completion and all three metric flags; e.g. score and
					// damage mastered but time not leaves it false and the counter untouched.
					changed |= result.mastered.Set(init, difficulty.mastered, difficulty.completed && difficulty.groupScoreMastered && difficulty.damageTakenMastered && difficulty.timeMastered, ref difficulty.mastered);

					if (previousMastered == false && difficulty.mastered == true)
					{
						GameConfig.GetStoryData()._AddGameMasteredCount();
					}
				}

				if (changed == true)
				{
					SaveDataSave();
				}

				return result;
			}

			/// <summary>
			/// Lookup order is cloud key, then plain key. A record found only under the plain key
			/// is deleted there and rewritten to the cloud key. When nothing parses, a fresh locked
			/// record is returned unsaved.
			/// </summary>
			public static LevelDataSave LoadDataSave(string id)
			{
				LevelDataSave dataSave = null;

				string jsonString = ZalteVio.GetCloudStringWithoutInit(DATA_SAVE_NAME + id);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					dataSave = JsonUtility.FromJson<SolvaVo.FreeBlades.StoryData.LevelDataSave>(jsonString);
				}
				else
				{
					jsonString = ZalteVio.GetStringWithoutInit(DATA_SAVE_NAME + id);
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						dataSave = JsonUtility.FromJson<SolvaVo.FreeBlades.StoryData.LevelDataSave>(jsonString);
						if (dataSave != null)
						{
							ZalteVio.DeleteStringKey(DATA_SAVE_NAME + id);
							dataSave.SaveDataSave();
						}
					}
				}

				if (dataSave == null)
				{
					dataSave = new LevelDataSave(id);
				}

				// Runs on every path, because a stored array can be null, short or missing slots.
				dataSave.ValidateDifficultySave();

				return dataSave;
			}

			/// <summary>
			/// Writes under the cloud key, bumps the cloud counter and flushes; returns false only
			/// when ToJson produces nothing.
			/// </summary>
			public override bool SaveDataSave()
			{
				string jsonString = JsonUtility.ToJson(this);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					ZalteVio.SetCloudString(DATA_SAVE_NAME + id, jsonString);
					FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
					ZalteVio.Flush();
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Lore record. Only SetMastered changes completed and mastered, and it always sets the two
		/// together.
		/// </summary>
		[System.Serializable]
		public class LoreDataSave : DataSave
		{
			const string DATA_SAVE_NAME = "LoreDataSave";

			public bool completed;

			public bool mastered;

			public LoreDataSave(string id)
				: base(id)
			{
				this.completed = false;

				this.mastered = false;
			}

			/// <summary>
			/// Same cloud-then-plain lookup and migration as LevelDataSave.LoadDataSave, without
			/// any array to validate.
			/// </summary>
			public static LoreDataSave LoadDataSave(string id)
			{
				LoreDataSave dataSave = null;

				string jsonString = ZalteVio.GetCloudStringWithoutInit(DATA_SAVE_NAME + id);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					dataSave = JsonUtility.FromJson<StoryData.LoreDataSave>(jsonString);
				}
				else
				{
					jsonString = ZalteVio.GetStringWithoutInit(DATA_SAVE_NAME + id);
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						dataSave = JsonUtility.FromJson<StoryData.LoreDataSave>(jsonString);
						if (dataSave != null)
						{
							ZalteVio.DeleteStringKey(DATA_SAVE_NAME + id);
							dataSave.SaveDataSave();
						}
					}
				}

				if (dataSave == null)
				{
					dataSave = new LoreDataSave(id);
				}
				return dataSave;
			}

			public override bool SaveDataSave()
			{
				string jsonString = JsonUtility.ToJson(this);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					ZalteVio.SetCloudString(DATA_SAVE_NAME + id, jsonString);
					FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
					ZalteVio.Flush();
					return true;
				}
				return false;
			}

			//mastered

			public bool SetMastered()
			{
				// Acts when either flag is still false: sets both flags, raises the mastered count
				// and saves. Calling it again on an already mastered entry returns false and
				// changes nothing.
				if (this.completed == false || this.mastered == false)
				{
					this.completed = true;
					this.mastered = true;
					GameConfig.GetStoryData()._AddGameMasteredCount();
					return SaveDataSave();
				}
				return false;
			}
		}

		/// <summary>
		/// Challenge record, laid out like the lore record and following the same mastering rule.
		/// </summary>
		[System.Serializable]
		public class ChallengeDataSave : DataSave
		{
			const string DATA_SAVE_NAME = "ChallengeDataSave";

			public bool completed;

			public bool mastered;

			public ChallengeDataSave(string id)
				: base(id)
			{
				this.completed = false;
				this.mastered = false;
			}

			public static ChallengeDataSave LoadDataSave(string id)
			{
				ChallengeDataSave dataSave = null;

				string jsonString = ZalteVio.GetCloudStringWithoutInit(DATA_SAVE_NAME + id);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					dataSave = JsonUtility.FromJson<StoryData.ChallengeDataSave>(jsonString);
				}
				else
				{
					jsonString = ZalteVio.GetStringWithoutInit(DATA_SAVE_NAME + id);
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						dataSave = JsonUtility.FromJson<StoryData.ChallengeDataSave>(jsonString);
						if (dataSave != null)
						{
							ZalteVio.DeleteStringKey(DATA_SAVE_NAME + id);
							dataSave.SaveDataSave();
						}
					}
				}

				if (dataSave == null)
				{
					dataSave = new ChallengeDataSave(id);
				}
				return dataSave;
			}

			public override bool SaveDataSave()
			{
				string jsonString = JsonUtility.ToJson(this);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					ZalteVio.SetCloudString(DATA_SAVE_NAME + id, jsonString);
					FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
					ZalteVio.Flush();
					return true;
				}
				return false;
			}

			//mastered

			public bool SetMastered()
			{
				// Same rule as LoreDataSave.SetMastered: both flags are set, the count rises once,
				// and the result is then saved.
				if (this.completed == false || this.mastered == false)
				{
					this.completed = true;
					this.mastered = true;
					GameConfig.GetStoryData()._AddGameMasteredCount();
					return SaveDataSave();
				}
				return false;
			}
		}

		/// <summary>
		/// Survival record, holding only the base id, unlocked and entered fields.
		/// </summary>
		[System.Serializable]
		public class SurvivalDataSave : DataSave
		{
			const string DATA_SAVE_NAME = "SurvivalDataSave";

			public SurvivalDataSave(string id)
				: base(id)
			{
			}

			public static SurvivalDataSave LoadDataSave(string id)
			{
				SurvivalDataSave dataSave = null;

				string jsonString = ZalteVio.GetCloudStringWithoutInit(DATA_SAVE_NAME + id);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					dataSave = JsonUtility.FromJson<StoryData.SurvivalDataSave>(jsonString);
				}
				else
				{
					jsonString = ZalteVio.GetStringWithoutInit(DATA_SAVE_NAME + id);
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						dataSave = JsonUtility.FromJson<StoryData.SurvivalDataSave>(jsonString);
						if (dataSave != null)
						{
							ZalteVio.DeleteStringKey(DATA_SAVE_NAME + id);
							dataSave.SaveDataSave();
						}
					}
				}

				if (dataSave == null)
				{
					dataSave = new SurvivalDataSave(id);
				}
				return dataSave;
			}

			public override bool SaveDataSave()
			{
				// Writes the cloud string only; the counter bump and flush done by the level, lore
				// and challenge saves are not done here.
				string jsonString = JsonUtility.ToJson(this);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					ZalteVio.SetCloudString(DATA_SAVE_NAME + id, jsonString);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Time-attack record, holding only the base fields; its load and save follow the survival
		/// record.
		/// </summary>
		[System.Serializable]
		public class TimeAttackDataSave : DataSave
		{
			const string DATA_SAVE_NAME = "TimeAttackDataSave";

			public TimeAttackDataSave(string id)
				: base(id)
			{
			}

			public static TimeAttackDataSave LoadDataSave(string id)
			{
				TimeAttackDataSave dataSave = null;

				string jsonString = ZalteVio.GetCloudStringWithoutInit(DATA_SAVE_NAME + id);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					dataSave = JsonUtility.FromJson<StoryData.TimeAttackDataSave>(jsonString);
				}
				else
				{
					jsonString = ZalteVio.GetStringWithoutInit(DATA_SAVE_NAME + id);
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						dataSave = JsonUtility.FromJson<StoryData.TimeAttackDataSave>(jsonString);
						if (dataSave != null)
						{
							ZalteVio.DeleteStringKey(DATA_SAVE_NAME + id);
							dataSave.SaveDataSave();
						}
					}
				}

				if (dataSave == null)
				{
					dataSave = new TimeAttackDataSave(id);
				}
				return dataSave;
			}

			public override bool SaveDataSave()
			{
				// As with the survival record, only the cloud string is written, with no counter
				// bump or flush.
				string jsonString = JsonUtility.ToJson(this);
				if (string.IsNullOrEmpty(jsonString) == false)
				{
					ZalteVio.SetCloudString(DATA_SAVE_NAME + id, jsonString);
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Per-slot score snapshot tied to the party member's platformId.
		/// </summary>
		[System.Serializable]
		public class CheckpointPartyMember
		{
			public int score;
			public float damageTaken;

			public string id;

			public float stylePoints;

			public void Reset()
			{
				this.id = "";
				this.score = 0;
				this.damageTaken = 0;

				this.stylePoints = 0;
			}

			/// <summary>
			/// A null source clears this entry instead of failing, which lets
			/// CheckpointDataSave.Copy copy arrays that contain null slots.
			/// </summary>
			public void Copy(CheckpointPartyMember copy)
			{
				if (copy == null)
				{
					Reset();
					return;
				}

				this.score = copy.score;
				this.damageTaken = copy.damageTaken;
				this.id = copy.id;

				this.stylePoints = copy.stylePoints;
			}

			public void Save(PartyMember partyMember, GameInputManager.PlayerInput playerInput)
			{
				score = playerInput.gamePlayerScore.GetScore();
				damageTaken = playerInput.gamePlayerScore.GetDamageTaken();
				this.stylePoints = playerInput.gamePlayerScore.PersonalStylePoints();
				id = partyMember.platformId;
			}

			/// <summary>
			/// Restores only when the slot's current member has the platformId saved for it, so a
			/// different player in that slot does not inherit the scores; otherwise returns false.
			/// </summary>
			public bool Load(PartyMember partyMember, GameInputManager.PlayerInput playerInput)
			{
				if (partyMember.platformId != id)
				{
					return false;
				}
				playerInput.gamePlayerScore.LoadCheckpointScore(score);
				playerInput.gamePlayerScore.LoadCheckpointDamageTaken(damageTaken);
				playerInput.gamePlayerScore.LoadPersonalStylePoints(this.stylePoints);
				return true;
			}
		}

		/// <summary>
		/// Per-player snapshot of health and selected finisher buffs.
		/// </summary>
		[System.Serializable]
		public class CheckpointGamePlayer
		{
			public float health;

			public List<BuffElementSerialized> buffData = new List<BuffElementSerialized>();

			public void Reset()
			{
			}

			/// <summary>
			/// Copies the health and refills this list with the source's entries; a null source
			/// only calls Reset.
			/// </summary>
			public void Copy(CheckpointGamePlayer copy)
			{
				if (copy == null)
				{
					Reset();
					return;
				}

				
				this.health = copy.health;
				if (buffData == null)
				{
					buffData = new List<BuffElementSerialized>();
				}
				buffData.Clear();
				if (copy.buffData != null)
				{
					for (int i = 0, count = copy.buffData.Count; i < count; i++)
					{
						buffData.Add(copy.buffData[i]);
					}
				}
				
			}

			/// <summary>
			/// Records current hp and adds a serialized entry for each of the five finisher buffs
			/// that GetBuffCached finds on the player.
			/// </summary>
			public void Save(GamePlayer gamePlayer)
			{
				health = gamePlayer.GetHp();
				if (buffData == null)
				{
					buffData = new List<BuffElementSerialized>();
				}


				BuffComponent buffComponent = gamePlayer.buffComponent;

				BuffElement buffElement;

				//finishers

				//electrified weapon
				buffElement = buffComponent.GetBuffCached(Buff_FinisherElectrifiedWeapon.staticType);
				if (buffElement != null)
				{
					buffData.Add(new BuffElementSerialized(buffElement));
				}

				//evade grenade
				buffElement = buffComponent.GetBuffCached(Buff_FinisherEvadeGrenade.staticType);
				if (buffElement != null)
				{
					buffData.Add(new BuffElementSerialized(buffElement));
				}

				//fortify
				buffElement = buffComponent.GetBuffCached(Buff_FinisherFortify.staticType);
				if (buffElement != null)
				{
					buffData.Add(new BuffElementSerialized(buffElement));
				}

				//haste
				buffElement = buffComponent.GetBuffCached(Buff_FinisherHaste.staticType);
				if (buffElement != null)
				{
					buffData.Add(new BuffElementSerialized(buffElement));
				}

				//overcharge
				buffElement = buffComponent.GetBuffCached(Buff_FinisherOvercharge.staticType);
				if (buffElement != null)
				{
					buffData.Add(new BuffElementSerialized(buffElement));
				}
			}

			/// <summary>
			/// Health is restored first, then each saved buff is re-added by its type. The three
			/// Wilhelm finisher types and any unknown type are skipped.
			/// </summary>
			public bool Load(GamePlayer gamePlayer)
			{
				gamePlayer.SetHealth(health, false);
				if (buffData != null && buffData.Count > 0)
				{
					BuffComponent buffComponent = gamePlayer.buffComponent;
					for (int i = 0, count = buffData.Count; i < count; i++)
					{
						switch (buffData[i].type)
						{
							//Wilhelm finisher
							case Buff_FinisherWilhelmBerserkerMode.staticType:
							case Buff_FinisherWilhelmStunGrenade.staticType:
							case Buff_FinisherWilhelmSyringe.staticType:
								break;

							//tetsuo finisher
							case Buff_FinisherElectrifiedWeapon.staticType:
								Buff_FinisherElectrifiedWeapon.AddBuffsSerialized(buffData[i], buffComponent, gamePlayer);
								break;
							case Buff_FinisherEvadeGrenade.staticType:
								Buff_FinisherEvadeGrenade.AddBuffsSerialized(buffData[i], buffComponent, gamePlayer);
								break;
							case Buff_FinisherFortify.staticType:
								Buff_FinisherFortify.AddBuffsSerialized(buffData[i], buffComponent, gamePlayer);
								break;
							case Buff_FinisherHaste.staticType:
								Buff_FinisherHaste.AddBuffsSerialized(buffData[i], buffComponent, gamePlayer);
								break;
							case Buff_FinisherOvercharge.staticType:
								Buff_FinisherOvercharge.AddBuffsSerialized(buffData[i], buffComponent, gamePlayer);
								break;
							default:
								break;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Checkpoint snapshot: level id, last finished quest, group score, damage taken and time,
		/// plus per-slot player and party arrays.
		/// </summary>
		[System.Serializable]
		public class CheckpointDataSave
		{
			public string levelId;
			public string lastQuestFinished;

			public CheckpointGamePlayer[] checkpointGamePlayers;
			public CheckpointPartyMember[] checkpointPartyMembers;

			public int score;
			public int damageTaken;

			public int time;

			//public
			public CheckpointDataSave()
			{
			}

			/// <summary>
			/// Builds a copy field by field; copy must be non-null.
			/// </summary>
			public CheckpointDataSave(CheckpointDataSave copy)
			{
				Copy(copy);
			}

			// Copy

			public void Copy(CheckpointDataSave copy)
			{
				// copy must be non-null. The arrays are resized to the source's lengths, with a
				// null source array giving an empty one, and each slot is deep-copied through the
				// element's Copy.
				this.levelId = copy.levelId;

				this.score = copy.score;
				this.damageTaken = copy.damageTaken;

				this.time = copy.time;

				this.lastQuestFinished = copy.lastQuestFinished;

				int length = 0;
				if (copy.checkpointGamePlayers != null)
				{
					length = copy.checkpointGamePlayers.Length;
				}
				if (this.checkpointGamePlayers == null)
				{
					this.checkpointGamePlayers = new CheckpointGamePlayer[length];
				}
				else if (this.checkpointGamePlayers.Length != length)
				{
					System.Array.Resize<CheckpointGamePlayer>(ref this.checkpointGamePlayers, length);
				}

				for (int i = 0; i < length; i++)
				{
					if (this.checkpointGamePlayers[i] == null)
					{
						this.checkpointGamePlayers[i] = new CheckpointGamePlayer();
					}

					this.checkpointGamePlayers[i].Copy(copy.checkpointGamePlayers[i]);
				}

				length = 0;
				if (copy.checkpointPartyMembers != null)
				{
					length = copy.checkpointPartyMembers.Length;
				}
				if (this.checkpointPartyMembers == null)
				{
					this.checkpointPartyMembers = new CheckpointPartyMember[length];
				}
				else if (this.checkpointPartyMembers.Length != length)
				{
					System.Array.Resize<CheckpointPartyMember>(ref this.checkpointPartyMembers, length);
				}

				for (int i = 0; i < length; i++)
				{
					if (this.checkpointPartyMembers[i] == null)
					{
						this.checkpointPartyMembers[i] = new CheckpointPartyMember();
					}

					this.checkpointPartyMembers[i].Copy(copy.checkpointPartyMembers[i]);
				}
			}

			// Reset

			public void ResetGamePlayerData()
			{
				// Array.Resize to 0 leaves an empty array even when the field was null, so the
				// array is never null after this.
				System.Array.Resize<CheckpointGamePlayer>(ref this.checkpointGamePlayers, 0);
			}

			public void ResetPartyMemberData()
			{
				System.Array.Resize<CheckpointPartyMember>(ref this.checkpointPartyMembers, 0);
			}

			/// <summary>
			/// Clears every field for levelId; lastQuestFinished becomes empty, which makes
			/// _IsCheckpointDataContinueAvailable false for this snapshot.
			/// </summary>
			public void Reset(string levelId)
			{
				this.levelId = levelId;
				this.lastQuestFinished = "";

				this.score = 0;
				this.damageTaken = 0;

				this.time = 0;

				ResetGamePlayerData();
				ResetPartyMemberData();
			}

			// GameplayerData

			public void SaveGamePlayerData()
			{
				// Returns before touching the array when no local party exists, leaving any
				// earlier player data in place.
				Party localParty = MassPartyManager.GetLocalParty();
				if (localParty == null)
				{
					return;
				}

				int length = 4;
				if (this.checkpointGamePlayers == null)
				{
					this.checkpointGamePlayers = new CheckpointGamePlayer[length];
				}
				else if (this.checkpointGamePlayers.Length != length)
				{
					System.Array.Resize<CheckpointGamePlayer>(ref this.checkpointGamePlayers, length);
				}

				//four player's names are static names, that's why we have to do a static 4 count
				GamePlayer gamePlayer;
				// Slots for which FindPlayerByName returns no player keep their current entry,
				// which is a new empty one when the slot was just created.
				for (int i = 0; i < length; i++)
				{
					if (this.checkpointGamePlayers[i] == null)
					{
						this.checkpointGamePlayers[i] = new CheckpointGamePlayer();
					}

					gamePlayer = GamePlayer.FindPlayerByName((GamePlayer.PlayerName)i);
					if (gamePlayer != null)
					{
						this.checkpointGamePlayers[i].Save(gamePlayer);
					}
				}
			}

			/// <summary>
			/// Returns false for a null player or an index outside the stored array; an array
			/// emptied by ResetGamePlayerData therefore restores nothing.
			/// </summary>
			public bool LoadGamePlayerData(GamePlayer gamePlayer, int playerNumber)
			{
				if (gamePlayer == null)
				{
					return false;
				}

				if (this.checkpointGamePlayers == null
					|| playerNumber < 0
					|| playerNumber >= this.checkpointGamePlayers.Length)
				{
					return false;
				}

				return this.checkpointGamePlayers[playerNumber].Load(gamePlayer);
			}

			// PartyMemberData

			public void SavePartyMemberData()
			{
				// Needs both a local party and the input manager; without either, the stored party
				// data is left unchanged.
				Party localParty = MassPartyManager.GetLocalParty();
				if (localParty == null)
				{
					return;
				}

				GameInputManager gameInputManager = GameInputManager.InstanceOnDisable;
				if (gameInputManager == null)
				{
					return;
				}

				int length = 4;
				if (this.checkpointPartyMembers == null)
				{
					this.checkpointPartyMembers = new CheckpointPartyMember[length];
				}
				else if (this.checkpointPartyMembers.Length != length)
				{
					System.Array.Resize<CheckpointPartyMember>(ref this.checkpointPartyMembers, length);
				}

				PartyMember partyMember;
				GameInputManager.PlayerInput playerInput;

				for (int i = 0; i < length; i++)
				{
					if (this.checkpointPartyMembers[i] == null)
					{
						this.checkpointPartyMembers[i] = new CheckpointPartyMember();
					}

					partyMember = localParty.members[i];
					playerInput = gameInputManager.GetPlayerInput(i);

					// Slots without an active controller are reset rather than skipped, so scores
					// from a player who has left do not survive into the snapshot.
					if (partyMember != null &&
						!partyMember.IsControllerTypeNone() &&
						playerInput != null)
					{
						this.checkpointPartyMembers[i].Save(partyMember, playerInput);
					}
					else
					{
						this.checkpointPartyMembers[i].Reset();
					}
				}
			}

			/// <summary>
			/// Same bounds check as LoadGamePlayerData, followed by the platformId match inside
			/// CheckpointPartyMember.Load.
			/// </summary>
			public bool LoadPartyMemberData(int partyNumber, PartyMember partyMember, GameInputManager.PlayerInput playerInput)
			{
				if (partyMember == null || playerInput == null)
				{
					return false;
				}

				if (this.checkpointPartyMembers == null
					|| partyNumber < 0
					|| partyNumber >= this.checkpointPartyMembers.Length)
				{
					return false;
				}

				return this.checkpointPartyMembers[partyNumber].Load(partyMember, playerInput);
			}

			//Helper method for Gui

			public float GetGamePlayerHealth(GamePlayer.PlayerName playerName)
			{
				// Returns 0 for an out-of-range name or a missing entry, so the GUI shows zero
				// health rather than failing.
				int playerNameInt = ((int)playerName);
				if (this.checkpointGamePlayers != null &&
					playerNameInt >= 0 &&
					playerNameInt < this.checkpointGamePlayers.Length &&
					this.checkpointGamePlayers[playerNameInt] != null)
				{
					return this.checkpointGamePlayers[playerNameInt].health;
				}

				return 0;
			}

			// QuestProgress

			public void LoadQuestProgress()
			{
				// Clears all quest progress first, then has the level's flow config replay
				// progress up to lastQuestFinished; with no config found, progress stays cleared.
				QuestManager.ResetQuestProgress();

				LevelFlowConfig levelFlowConfig = GameConfigManager.GetLevelFlowConfig(levelId);
				if (levelFlowConfig != null)
				{
					levelFlowConfig.LoadQuestProgressFromLastFinished(lastQuestFinished);
				}
			}

			public void SaveQuestProgress()
			{
				// When no flow config is found for levelId, lastQuestFinished keeps its previous
				// value, which is empty after Reset.
				LevelFlowConfig levelFlowConfig = GameConfigManager.GetLevelFlowConfig(levelId);
				if (levelFlowConfig != null)
				{
					lastQuestFinished = levelFlowConfig.GetLastFinishedQuestName();
				}
			}

			public void SaveGlobalScore()
			{
				score = GameInputManager.GetGroupScore();
			}

			public void LoadGlobalScore()
			{
				GameInputManager.LoadCheckpointGroupScore(score);
			}

			public void SaveGlobalDamageTakeAndTime()
			{
				// The cast to int drops any fractional part of the damage taken, e.g. 12.7 is
				// stored as 12.
				damageTaken = (int)GameInputManager.GetDamageTaken();

				time = GameInputManager.GetTime();
			}

			public void LoadGlobalDamageTakeAndTime()
			{
				GameInputManager.LoadCheckpointDamageTaken(damageTaken);
				GameInputManager.LoadCheckpointTime(time);
			}

			// Network

			public void Deserialize(NetworkReader reader)
			{
				// Fields must be read in the same order Serialize writes them: two strings, then
				// three Int32 values. The player and party arrays are not sent.
				levelId = reader.ReadString();
				lastQuestFinished = reader.ReadString();
				score = reader.ReadInt32();
				damageTaken = reader.ReadInt32();
				time = reader.ReadInt32();
			}

			public void Serialize(NetworkWriter writer)
			{
				writer.WriteString(levelId);
				writer.WriteString(lastQuestFinished);
				writer.WriteInt32(score);
				writer.WriteInt32(damageTaken);
				writer.WriteInt32(time);
			}

			/// <summary>
			/// Only the level id is compared; snapshots for the same level with different scores
			/// count as equal.
			/// </summary>
			public bool IsEqual(CheckpointDataSave msg)
			{
				if (levelId != msg.levelId)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Four skin entries take 0 to 3; the other types use the explicit values 10, 20, 30 and
		/// 40.
		/// </summary>
		public enum UnlockedElementType
		{
			SkinTetsuo,
			SkinAiko,
			SkinBichiko,
			SkinWilhelm,

			Lore = 10,
			Challenge = 20,
			TimeAttack = 30,
			Survival = 40,
		}

		public class UnlockedElement
		{
			public UnlockedElementType type;
		}

		//master progress

		//static

		public static int GetMasteredCountCurrent()
		{
			return GameConfig.GetStoryData().masteredCountCurrent;
		}

		public static int GetMasteredCountMax()
		{
			return GameConfig.GetStoryData().masteredCountMax;
		}

		public static int GetMasteredCountPrevious()
		{
			return GameConfig.GetStoryData().masteredCountPrevious;
		}

		/// <summary>
		/// Counts mastered slots against the total by walking the story chain from the first level
		/// via GetNextLevelConfig, then the lore and challenge configs. Example: three story
		/// levels, one with scoring disabled, plus two lore and one challenge give 4 + 4 + 1 + 2 +
		/// 1 = 12 slots in the maximum.
		/// </summary>
		void _RefreshGameMastered()
		{
			masteredCountCurrent = 0;
			masteredCountMax = 0;

			StoryModeConfig storyModeConfig = GameConfigManager.GetStoryModeConfig();
			if (storyModeConfig != null)
			{
				StoryModeConfig.StoryLevelConfig storyLevelConfig = storyModeConfig.GetFirstLevelConfig();
				LevelDataSave levelDataSave;
				while (storyLevelConfig != null)
				{
					levelDataSave = _GetLevelDataSave(storyLevelConfig.id);
					{
						LevelScoreboardConfig levelScoreboardConfig = storyLevelConfig.levelScoreboardConfig;

						foreach (LevelDataSave.DifficultySave difficultySave in levelDataSave.difficultySave)
						{
							if (difficultySave.mastered == true)
							{
								masteredCountCurrent++;
							}
							masteredCountMax++;

							// The break comes after the first slot has been counted, so a level
							// with scoring disabled adds exactly one slot to the maximum.
							if (levelScoreboardConfig.disableScore == true)
							{
								break;
							}
						}
					}
					storyLevelConfig = storyModeConfig.GetNextLevelConfig(storyLevelConfig.id);
				}
			}

			LoreModeConfig loreModeConfig = GameConfigManager.GetLoreModeConfig();
			if (loreModeConfig != null)
			{
				for (int i = 0; i < loreModeConfig.levelConfig.Length; i++)
				{
					// Each lore and challenge entry counts as one slot; looking them up also loads
					// and caches their records.
					if (_GetLoreDataSave(loreModeConfig.levelConfig[i].id).mastered == true)
					{
						masteredCountCurrent++;
					}
					masteredCountMax++;
				}
			}

			ChallengeModeConfig challengeModeConfig = GameConfigManager.GetChallengeModeConfig();
			if (challengeModeConfig != null)
			{
				for (int i = 0; i < challengeModeConfig.levelConfig.Length; i++)
				{
					if (_GetChallengeDataSave(challengeModeConfig.levelConfig[i].id).mastered == true)
					{
						masteredCountCurrent++;
					}
					masteredCountMax++;
				}
			}

			// Aligning the previous count with the recount means progress already owned on load
			// raises no skin unlocks.
			masteredCountPrevious = masteredCountCurrent;
		}

		/// <summary>
		/// Raises only the current count; the maximum stays at the last refresh's value.
		/// </summary>
		void _AddGameMasteredCount()
		{
			masteredCountCurrent++;
		}

		public static Queue<UnlockedElement> GetUnlockElementsQueue()
		{
			return GameConfig.GetStoryData()._GetUnlockElementsQueue();
		}
		/// <summary>
		/// When the count has moved since the last check, e.g. from 5 to 7, the queue and both
		/// counts are handed to the skin config's UnlockSkinsWithMasteredCount before the previous
		/// count catches up. Each call that fetches the queue therefore includes those entries.
		/// </summary>
		Queue<UnlockedElement> _GetUnlockElementsQueue()
		{
			if (masteredCountPrevious != masteredCountCurrent)
			{
				GameConfigManager.Instance.gameSkinConfig.UnlockSkinsWithMasteredCount(unlockElementsQueue, masteredCountPrevious, masteredCountCurrent);

				masteredCountPrevious = masteredCountCurrent;
			}
			return unlockElementsQueue;
		}

		//game center

		public static bool CheckIfGameCenterAvailable()
		{
			return ZalteVio.GetLocalInt(CheckIfGameCenterAvailableSaveName, 1) > 0;
		}

		public static void SetCheckIfGameCenterAvailable(bool enable)
		{
			ZalteVio.SetLocalInt(CheckIfGameCenterAvailableSaveName, enable ? 1 : 0);
		}

		//main user

		public static string GetMainUserId()
		{
			return ZalteVio.GetLocalString(MainUserIdSaveName, "");
		}

		public static void SetMainUserId(string id)
		{
			ZalteVio.SetLocalString(MainUserIdSaveName, id);
		}
	}
}
