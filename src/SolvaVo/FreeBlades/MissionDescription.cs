/*
 * Fills a mission detail panel for the level whose map button is selected in MatchMenu, then
 * starts or resumes it. OnEnable looks up the level config by key and switches on its type. Story
 * levels get a difficulty selector with per-difficulty coins, a highscore and a checkpoint
 * continue option, while Challenge and Lore levels show only a mastered medallion. The
 * continueLevel, showScore and allowDifficultyProgress flags set there decide what Update, Submit
 * and UpdateDificultyUi do later. Play goes through RestartLevel, continue goes through
 * ContinueLevel, and both finish in StartLobby.
 */
using SolvaVo.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
	public class MissionDescription : StandardMenuView
	{
		public TextMeshProUGUI LevelName;

		public TextMeshProUGUI LevelDescription;

		public Image LevelImage;

		public GameObject buttonPlay;

		public GameObject buttonRestart;

		public GameObject buttonContinue;

		public GameObject Medalions;

		public GameObject[] MedalionsCollected;

		public GameObject Difficulty;

		public ButtonsGroup DifficultyLevels;

		public GameObject[] CoinsLow;

		public GameObject[] CoinsMedium;

		public GameObject[] CoinsHigh;

		public GameObject[] CoinsInsane;

		public GameObject Highscore;

		public TextMeshProUGUI HighscoreValue;

		public GameObject LevelMedalion;

		public GameObject LevelMedalionCollected;

		/// <summary>
		/// True only for scored Story levels with a checkpoint available; it picks Continue over
		/// Play and enables the Options restart shortcut.
		/// </summary>
		private bool continueLevel;

		/// <summary>
		/// When false, UpdateDificultyUi leaves the index-4 difficulty highlights alone; it is true
		/// only for scored Story levels.
		/// </summary>
		private bool allowDifficultyProgress;

		/// <summary>
		/// Best group score per difficulty, indexed 0 to 3, so the highscore label can change
		/// without reloading the save.
		/// </summary>
		private int[] scoreCache = new int[4];

		private GameConfigManager.ConfigData configData;

		/// <summary>
		/// When false, UpdateDificultyUi does not write the highscore label.
		/// </summary>
		private bool showScore;

		private void OnEnable()
		{
			// The level comes from whichever map button is current in MatchMenu, so that selection
			// must be set before this view is enabled.
			string levelKey = MatchMenu.Instance.Buttons.CurrentButton.GetComponent<MapLevel>().LevelKey;
			configData = GameConfigManager.GetConfigData(levelKey);
			// With no config or level config, nothing is updated and no buttons are toggled.
			if (configData == null)
			{
				return;
			}
			LevelConfig levelConfig = GameConfigManager.GetLevelConfig(configData);
			if (!(levelConfig == null))
			{
				LevelName.text = levelConfig.name;
				LevelDescription.text = levelConfig.description;
				LevelImage.sprite = levelConfig.sprite;
				// Both flags are reset before the switch, so only the scored Story branch can turn
				// them back on.
				continueLevel = false;
				showScore = false;
				switch (configData.type)
				{
				case LevelFlowConfig.ConfigType.Story:
				{
					// Story levels with scoring disabled keep the difficulty picker but hide the
					// highscore and the coin row, and show one medallion instead.
					if ((levelConfig as StoryModeConfig.StoryLevelConfig).levelScoreboardConfig.disableScore)
					{
						Difficulty.SetActive(value: true);
						Highscore.SetActive(value: false);
						LevelMedalion.SetActive(value: true);
						// Index 4 of each coin array is the highlight for the current difficulty,
						// and its parent holds the whole coin row.
						CoinsLow[4].transform.parent.gameObject.SetActive(value: false);
						CoinsLow[4].SetActive(value: false);
						CoinsMedium[4].SetActive(value: false);
						CoinsHigh[4].SetActive(value: false);
						CoinsInsane[4].SetActive(value: false);
						allowDifficultyProgress = false;
						StoryData.LevelDataSave levelDataSave = StoryData.GetLevelDataSave(levelKey);
						int storyLevelDiffculty = StoryData.GetStoryLevelDiffculty();
						DifficultyLevels.SetSelection(storyLevelDiffculty);
						// Mastery here is read from difficulty 0 only, whatever difficulty is
						// selected.
						LevelMedalionCollected.SetActive(levelDataSave.difficultySave[0].mastered);
						break;
					}
					Difficulty.SetActive(value: true);
					Highscore.SetActive(value: true);
					LevelMedalion.SetActive(value: false);
					// A saved checkpoint turns Play into Continue plus Restart further down.
					continueLevel = StoryData.IsCheckpointDataContinueAvailable(levelKey);
					StoryData.LevelDataSave scoredLevelDataSave = StoryData.GetLevelDataSave(levelKey);
					int scoredLevelDifficulty = StoryData.GetStoryLevelDiffculty();
					DifficultyLevels.SetSelection(scoredLevelDifficulty);
					showScore = true;
					if (scoredLevelDataSave != null)
					{
						// Copies groupScore for each of the four difficulties, and falls back to
						// zeros when there is no save.
						for (int i = 0; i < scoreCache.Length; i++)
						{
							StoryData.LevelDataSave.DifficultySave difficultySave = scoredLevelDataSave.difficultySave[i];
							scoreCache[i] = difficultySave.groupScore;
						}
					}
					else
					{
						for (int j = 0; j < scoreCache.Length; j++)
						{
							scoreCache[j] = 0;
						}
					}
					CoinsLow[4].transform.parent.gameObject.SetActive(value: true);
					// Each call lights that difficulty's coins and returns its mastered flag,
					// which drives the matching medallion.
					MedalionsCollected[0].SetActive(SetCoins(CoinsLow, 0, scoredLevelDataSave));
					MedalionsCollected[1].SetActive(SetCoins(CoinsMedium, 1, scoredLevelDataSave));
					MedalionsCollected[2].SetActive(SetCoins(CoinsHigh, 2, scoredLevelDataSave));
					MedalionsCollected[3].SetActive(SetCoins(CoinsInsane, 3, scoredLevelDataSave));
					// Both this flag and showScore must be set before UpdateDificultyUi, or the
					// highlight and highscore for the restored difficulty would not be drawn.
					allowDifficultyProgress = true;
					UpdateDificultyUi(scoredLevelDifficulty);
					MedalionsCollected[4].transform.parent.gameObject.SetActive(value: false);
					MedalionsCollected[5].transform.parent.gameObject.SetActive(value: false);
					break;
				}
				case LevelFlowConfig.ConfigType.Challenge:
				{
					Difficulty.SetActive(value: false);
					Highscore.SetActive(value: false);
					LevelMedalion.SetActive(value: true);
					CoinsLow[4].transform.parent.gameObject.SetActive(value: false);
					CoinsLow[4].SetActive(value: false);
					CoinsMedium[4].SetActive(value: false);
					CoinsHigh[4].SetActive(value: false);
					CoinsInsane[4].SetActive(value: false);
					allowDifficultyProgress = false;
					StoryData.ChallengeDataSave challengeDataSave = StoryData.GetChallengeDataSave(levelKey);
					if (challengeDataSave != null)
					{
						LevelMedalionCollected.SetActive(challengeDataSave.mastered);
					}
					break;
				}
				case LevelFlowConfig.ConfigType.Lore:
				{
					Difficulty.SetActive(value: false);
					Highscore.SetActive(value: false);
					LevelMedalion.SetActive(value: true);
					CoinsLow[4].transform.parent.gameObject.SetActive(value: false);
					CoinsLow[4].SetActive(value: false);
					CoinsMedium[4].SetActive(value: false);
					CoinsHigh[4].SetActive(value: false);
					CoinsInsane[4].SetActive(value: false);
					allowDifficultyProgress = false;
					StoryData.LoreDataSave loreDataSave = StoryData.GetLoreDataSave(levelKey);
					if (loreDataSave != null)
					{
						LevelMedalionCollected.SetActive(loreDataSave.mastered);
					}
					break;
				}
				default:
					Difficulty.SetActive(value: false);
					Highscore.SetActive(value: false);
					LevelMedalion.SetActive(value: false);
					break;
				}
				// Play and Continue exclude each other, and Restart shows up only alongside
				// Continue.
				MassUtils.SetActive(buttonPlay, !continueLevel);
				MassUtils.SetActive(buttonRestart, continueLevel);
				MassUtils.SetActive(buttonContinue, continueLevel);
			}
		}

		/// <summary>
		/// Maps one difficulty's save onto a coin array: slots 0 to 3 show completed, time,
		/// group-score and damage-taken mastery, and slots 5 to 8 mirror them. Slot 4 is left to
		/// UpdateDificultyUi. The array needs at least nine entries, and the save must hold an
		/// entry for difficultyLevel.
		/// </summary>
		private bool SetCoins(GameObject[] Coins, int difficultyLevel, StoryData.LevelDataSave levelDataSave)
		{
			StoryData.LevelDataSave.DifficultySave difficultySave = levelDataSave.difficultySave[difficultyLevel];
			Coins[0].SetActive(difficultySave.completed);
			Coins[1].SetActive(difficultySave.timeMastered);
			Coins[2].SetActive(difficultySave.groupScoreMastered);
			Coins[3].SetActive(difficultySave.damageTakenMastered);
			Coins[5].SetActive(Coins[0].activeSelf);
			Coins[6].SetActive(Coins[1].activeSelf);
			Coins[7].SetActive(Coins[2].activeSelf);
			Coins[8].SetActive(Coins[3].activeSelf);
			return difficultySave.mastered;
		}

		/// <summary>
		/// Handles at most one action per frame, in priority order: Submit, then Options (only
		/// while continue is available), Cancel, Next Page, Previous Page.
		/// </summary>
		private void Update()
		{
			if (!AllowUpdate())
			{
				return;
			}
			if (InputModuleManager.ButtonPressed("Submit"))
			{
				Submit();
			}
			else if (continueLevel && InputModuleManager.ButtonPressed("Options"))
			{
				Restart();
			}
			else if (InputModuleManager.ButtonPressed("Cancel"))
			{
				Back();
			}
			else if (InputModuleManager.ButtonPressed("Next Page"))
			{
				// Paging only works while the difficulty panel is visible. The new difficulty is
				// saved, the highscore and highlight are redrawn, and the party is refreshed, the
				// same three steps as OnDifficultyChanged.
				if (Difficulty.activeSelf && DifficultyLevels.MoveNext())
				{
					StoryData.SetStoryLevelDiffculty(DifficultyLevels.CurrentId);
					UpdateDificultyUi(DifficultyLevels.CurrentId);
					Party.RefreshStoryLevelDiffculty(DifficultyLevels.CurrentId);
				}
			}
			else if (InputModuleManager.ButtonPressed("Previous Page") && Difficulty.activeSelf && DifficultyLevels.MovePrevious())
			{
				StoryData.SetStoryLevelDiffculty(DifficultyLevels.CurrentId);
				UpdateDificultyUi(DifficultyLevels.CurrentId);
				Party.RefreshStoryLevelDiffculty(DifficultyLevels.CurrentId);
			}
		}

		public void Back()
		{
			if (AllowUpdate())
			{
				MenuSounds.PlaySound("ButtonBack");
				MainMenuCanvas.HideMenu(this, null, immediately: false);
				MatchMenu.ReturnFromMission();
			}
		}

		/// <summary>
		/// Continues from the checkpoint when one is available, otherwise starts the level fresh
		/// without a confirmation popup.
		/// </summary>
		public void Submit()
		{
			if (AllowUpdate())
			{
				if (continueLevel)
				{
					ContinueLevel();
				}
				else
				{
					RestartLevel();
				}
			}
		}

		/// <summary>
		/// Asks for confirmation first; the level restarts only from the popup's OK callback.
		/// </summary>
		public void Restart()
		{
			if (AllowUpdate())
			{
				MenuSounds.PlaySound("MissionSelect");
				RestartLevelWithPopup();
			}
		}

		/// <summary>
		/// Sets the game mode and active level for the config type, then opens the lobby. For Story
		/// it also clears and saves the checkpoint, so a later visit offers no Continue. Types not
		/// listed still reach StartLobby.
		/// </summary>
		private void RestartLevel()
		{
			string levelKey = MatchMenu.Instance.Buttons.CurrentButton.GetComponent<MapLevel>().LevelKey;
			if (configData == null)
			{
				return;
			}
			switch (configData.type)
			{
			case LevelFlowConfig.ConfigType.Story:
				MenuSounds.PlaySound("MissionSelect");
				GameConfig.SetActiveGameMode(GameMode.Story);
				StoryData.SetStoryLevel(levelKey);
				StoryData.SetStoryExtraLevel("", isStory: true);
				StoryData.ResetCheckpointData(levelKey);
				StoryData.SaveCheckpointDataSave();
				break;
			case LevelFlowConfig.ConfigType.Lore:
				GameConfig.SetActiveGameMode(GameMode.Lore);
				StoryData.SetStoryExtraLevel(levelKey, isStory: true);
				break;
			case LevelFlowConfig.ConfigType.Challenge:
				MenuSounds.PlaySound("MissionSelect");
				GameConfig.SetActiveGameMode(GameMode.Challenge);
				StoryData.SetStoryExtraLevel(levelKey, isStory: true);
				break;
			case LevelFlowConfig.ConfigType.Survival:
				MenuSounds.PlaySound("MissionSelect");
				GameConfig.SetActiveGameMode(GameMode.Survival);
				StoryData.SetStoryExtraLevel(levelKey, isStory: true);
				break;
			case LevelFlowConfig.ConfigType.TimeAttack:
				MenuSounds.PlaySound("MissionSelect");
				GameConfig.SetActiveGameMode(GameMode.TimeAttack);
				StoryData.SetStoryExtraLevel(levelKey, isStory: true);
				break;
			}
			StartLobby();
		}

		/// <summary>
		/// Lore levels skip the lobby and start the match level directly; every other type opens
		/// the match lobby.
		/// </summary>
		private void StartLobby()
		{
			MainMenuCanvas.HideMenu(this, null, immediately: false);
			if (configData.type == LevelFlowConfig.ConfigType.Lore)
			{
				MatchMenu.Instance.StartMatchLevel();
			}
			else
			{
				MatchMenu.Instance.StartMatchLobby();
			}
		}

		private void RestartLevelWithPopup()
		{
			MainMenuCanvas.StartPopupMenuOkCancel(MassText.Text(MassTextCache.POPUP_PACK_ID, MassTextCache.POPUP_RESTART_LEVEL_TITLE_ID), MassText.Text(MassTextCache.POPUP_PACK_ID, MassTextCache.POPUP_RESTART_LEVEL_TEXT_ID), delegate(PopupMenu popupMenu)
			{
				MenuSounds.PlaySound("ButtonClick");
				popupMenu.CloseMenu();
				RestartLevel();
			}, delegate(PopupMenu popupMenu)
			{
				MenuSounds.PlaySound("ButtonBack");
				popupMenu.CloseMenu();
			});
		}

		/// <summary>
		/// Resumes without touching checkpoint data. Story re-applies the selected difficulty
		/// before starting, Challenge sets the challenge level, and Survival and TimeAttack only
		/// play the sound before StartLobby.
		/// </summary>
		private void ContinueLevel()
		{
			string levelKey = MatchMenu.Instance.Buttons.CurrentButton.GetComponent<MapLevel>().LevelKey;
			if (configData == null)
			{
				return;
			}
			switch (configData.type)
			{
			case LevelFlowConfig.ConfigType.Story:
				MenuSounds.PlaySound("MissionSelect");
				GameConfig.SetActiveGameMode(GameMode.Story);
				StoryData.SetStoryLevel(levelKey);
				StoryData.SetStoryExtraLevel("", isStory: true);
				StoryData.SetStoryLevelDiffculty(DifficultyLevels.CurrentId);
				Party.RefreshStoryLevelDiffculty(DifficultyLevels.CurrentId);
				break;
			case LevelFlowConfig.ConfigType.Lore:
				GameConfig.SetActiveGameMode(GameMode.Lore);
				break;
			case LevelFlowConfig.ConfigType.Challenge:
				MenuSounds.PlaySound("MissionSelect");
				GameConfig.SetActiveGameMode(GameMode.Challenge);
				StoryData.SetChallengeLevel(levelKey);
				break;
			case LevelFlowConfig.ConfigType.Survival:
				MenuSounds.PlaySound("MissionSelect");
				break;
			case LevelFlowConfig.ConfigType.TimeAttack:
				MenuSounds.PlaySound("MissionSelect");
				break;
			}
			StartLobby();
		}

		public void OnDifficultyChanged(int id)
		{
			StoryData.SetStoryLevelDiffculty(DifficultyLevels.CurrentId);
			UpdateDificultyUi(DifficultyLevels.CurrentId);
			Party.RefreshStoryLevelDiffculty(DifficultyLevels.CurrentId);
		}

		/// <summary>
		/// Example: with showScore and allowDifficultyProgress true and id 2, the label shows
		/// scoreCache[2], CoinsHigh[4] turns on and the other three highlights turn off. An
		/// out-of-range id such as -1 shows "0" and turns every highlight off.
		/// </summary>
		private void UpdateDificultyUi(int id)
		{
			if (showScore)
			{
				if (id >= 0 && id < scoreCache.Length)
				{
					HighscoreValue.text = scoreCache[id].ToString();
				}
				else
				{
					HighscoreValue.text = "0";
				}
			}
			if (allowDifficultyProgress)
			{
				CoinsLow[4].SetActive(id == 0);
				CoinsMedium[4].SetActive(id == 1);
				CoinsHigh[4].SetActive(id == 2);
				CoinsInsane[4].SetActive(id == 3);
			}
		}
	}
}
