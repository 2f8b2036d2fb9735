/*
 * Holds the platform activity hooks and an offline start sequence for a level picked from an
 * activity. Each hook marked [Conditional("PLATFORM_ACTIVITIES_ENABLED")] has an empty body, and
 * the compiler drops its calls unless that symbol is defined; IsInProgress and IsInitializing
 * always return false. SetLevelFromActivity turns an activity id into a story level and sets the
 * game mode and save data. BeginStartAnimation then shows a loading menu, waits for the other
 * menus to close, starts the level offline and, on success, swaps in the game HUD, with
 * BeginStartAction carrying the same loading action from start to finish.
 */
using SolvaVo.Collections;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public static class ActivitiesManager
	{
		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void Load()
		{
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void Save()
		{
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void Start()
		{
		}

		/// <summary>
		/// This method is not marked Conditional because that attribute applies only to methods
		/// returning void, so callers always receive false.
		/// </summary>
		public static bool IsInProgress()
		{
			return false;
		}

		public static bool IsInitializing()
		{
			return false;
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
		public static void RegisterLaunchActivity(Action LaunchActivityNotification)
		{
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
		public static void StartLevelFromLaunchActivityNotification()
		{
		}

		/// <summary>
		/// Both ids resume from the last story level saved in StoryData.
		/// </summary>
		public const string ResumeGameId = "Resume_Game";
		public const string StoryGameId = "Story_Game";

		/// <summary>
		/// Unlisted ids, and a resume when no story level is saved, fall back to "Chapter0Level1".
		/// For example, "Level_04_B" selects "Chapter4Level2".
		/// </summary>
		private static void SetLevelFromActivity(string activityId)
		{
			string levelId = "";
			// configType stays Story throughout this method, so the Story branches of both
			// switches are the ones taken.
			LevelFlowConfig.ConfigType configType = LevelFlowConfig.ConfigType.Story;

			switch (activityId)
			{
				case ResumeGameId:
				case StoryGameId:
					levelId = StoryData.GetLastStoryLevel();
					if (string.IsNullOrEmpty(levelId))
					{
						levelId = "Chapter0Level1";
					}
					break;
				case "Level_01":
					levelId = "Chapter1Level1";
					break;
				case "Level_01_B":
					levelId = "Chapter1Level2";
					break;
				case "Level_02":
					levelId = "Chapter2Level1";
					break;
				case "Level_02_B":
					levelId = "Chapter2Level2";
					break;
				case "Level_03":
					levelId = "Chapter3Level1";
					break;
				case "Level_03_B":
					levelId = "Chapter3Level2";
					break;
				case "Level_04":
					levelId = "Chapter4Level1";
					break;
				case "Level_04_B":
					levelId = "Chapter4Level2";
					break;
				case "Level_05":
					levelId = "Chapter5Level1";
					break;
				case "Level_05_B":
					levelId = "Chapter5Level2";
					break;
				case "Level_06":
					levelId = "Chapter6Level1";
					break;
				case "Level_06_B":
					levelId = "Chapter6Level2";
					break;
				case "Level_07":
					levelId = "Chapter7Level1";
					break;
				case "Level_07_B":
					levelId = "Chapter7Level2";
					break;
				default:
					levelId = "Chapter0Level1";
					break;
			}

			// When the level has continue-able checkpoint data, the level is selected without
			// touching that data, and the method returns before the reset below.
			if (StoryData.IsCheckpointDataContinueAvailable(levelId))
			{
				switch (configType)
				{
					case LevelFlowConfig.ConfigType.Story:
						GameConfig.SetActiveGameMode(GameMode.Story);
						StoryData.SetStoryLevel(levelId);
						StoryData.SetStoryExtraLevel("", true);
						break;
					case LevelFlowConfig.ConfigType.Challenge:
						GameConfig.SetActiveGameMode(GameMode.Challenge);
						StoryData.SetChallengeLevel(levelId);
						break;
				}
				return;
			}

			// When there is no checkpoint to continue, the Story path resets the level's
			// checkpoint data and saves it, so the level starts fresh.
			switch (configType)
			{
				case LevelFlowConfig.ConfigType.Story:
					GameConfig.SetActiveGameMode(GameMode.Story);
					StoryData.SetStoryLevel(levelId);
					StoryData.SetStoryExtraLevel("", true);
					StoryData.ResetCheckpointData(levelId);
					StoryData.SaveCheckpointDataSave();
					break;
				case LevelFlowConfig.ConfigType.Lore:
					GameConfig.SetActiveGameMode(GameMode.Lore);
					StoryData.SetStoryExtraLevel(levelId, true);
					break;
				case LevelFlowConfig.ConfigType.Challenge:
					GameConfig.SetActiveGameMode(GameMode.Challenge);
					StoryData.SetStoryExtraLevel(levelId, true);
					break;
				case LevelFlowConfig.ConfigType.Survival:
					GameConfig.SetActiveGameMode(GameMode.Survival);
					StoryData.SetStoryExtraLevel(levelId, true);
					break;
				case LevelFlowConfig.ConfigType.TimeAttack:
					GameConfig.SetActiveGameMode(GameMode.TimeAttack);
					StoryData.SetStoryExtraLevel(levelId, true);
					break;
			}
		}

		/// <summary>
		/// BeginStartAnimation creates this action and StartOfflineLevelSuccess finishes it, so the
		/// same instance opens and closes the loading screen; a second start before success
		/// replaces it.
		/// </summary>
		private static IngameLoadingMenu.LoadingAction BeginStartAction;

		/// <summary>
		/// Begins the loading action first, then loads the start-game loading menu and shows it
		/// with StartGameLoadingFinished as its callback.
		/// </summary>
		private static void BeginStartAnimation()
		{
			BeginStartAction = new IngameLoadingMenu.LoadingAction(0.0f);
			IngameLoadingMenu.BeginLoading(BeginStartAction);
			MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.StartGameLoadingAsset, delegate (GameObject _menuPrefab)
			{
				MainMenuCanvas.ShowMenu(_menuPrefab, new Action<CustomMenu>(StartGameLoadingFinished), false, null);
			}
			);
		}

		/// <summary>
		/// Hides the other active menus and runs the wait as a coroutine hosted on the
		/// MainMenuCanvas singleton, so the wait depends on that component staying active.
		/// </summary>
		private static void StartGameLoadingFinished(CustomMenu _menu)
		{
			MainMenuCanvas.HideAllActiveMenus(_menu, null, null, false);
			SingletonDestroyable<MainMenuCanvas>.Instance.StartCoroutine(WaitForMenuHide());
		}

		private static IEnumerator WaitForMenuHide()
		{
			// Checks once per frame until at most one menu remains, so the level does not start
			// while menus are still hiding.
			while (MainMenuCanvas.MenuCount() > 1)
			{
				yield return null;
			}
			// Starts the level offline, passing false as the first argument and the two handlers
			// below as callbacks.
			SolvaVo.Networking.MassNetworkManager.StartOfflineGameLevel(false, StartOfflineLevelSuccess, StartOfflineLevelError);
		}

		private static void StartOfflineLevelSuccess()
		{
			MenuSounds.StopScoreCount();
			MenuSounds.StopMusic();
			// Stops the menu audio and replaces the menus with the loading background before
			// showing the HUD. The map and lobby menus are unloaded only once the transition to
			// the HUD menu completes, and the loading action is finished right after that
			// transition is requested.
			MainMenuCanvas.HideAllActiveMenus(null, LoadingBackground.LoadingBackgroundMenu(), null, false);
			MainMenuCanvas.ShowHudMenu();
			MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, delegate (GameObject _menuPrefab)
			{
				MainMenuCanvas.TransitBetweenMenus(null, _menuPrefab, delegate ()
				{
					MainMenuCanvas.UnloadMapAndLobbyMenu();
				}
				, null, null);
				IngameLoadingMenu.FinishLoading(BeginStartAction);
			}
			);
		}

		private static void StartOfflineLevelError(int errorCode)
		{
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
		public static void StartLevelActivity(string levelId)
		{
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
		public static void FinishLevelActivity(SessionEndType sessionEndType)
		{
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void UnlockLevelActivity(string levelId, bool unlocked)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void EnteredLevelActivity(string levelId, bool entered)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void MasteredLevelActivity(string levelId, StoryData.LevelDataSave.DifficultySave[] difficultySave)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void UnlockLoreActivity(string levelId, bool unlocked)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void EnteredLoreActivity(string levelId, bool entered)
        {
		}

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void MasteredLoreActivity(string levelId)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void UnlockChallengeActivity(string levelId, bool unlocked)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void EnteredChallengeActivity(string levelId, bool entered)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void MasteredChallengeActivity(string levelId)
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void MasteredSecretBossActivity()
        {
        }

		[Conditional("PLATFORM_ACTIVITIES_ENABLED")]
        public static void MasteredSecretLevelActivity()
        {
        }

        /// <summary>
        /// Passed to FinishLevelActivity to describe how a level session ended.
        /// </summary>
        public enum SessionEndType
        {
            Checkpoint,
            Restart,
            GameOver,
            StoryExtra,
            ExitToMenu
        }
    }
}
