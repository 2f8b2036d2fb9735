using System.Collections.Generic;
using Mirror;
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// End screen of a story level: records the run, then fills the group score and damage bars
    /// player by player. From here the party goes on to the next level, or back to the menu, with
    /// the credits after the last level. Online, clients ask the server, which syncs everyone.
    /// </summary>
    public class ScoreMenu : StandardMenuView
    {
        public ScoreBarField groupScoreBar;
        public ScoreBarField damageTakenBar;

        public MassTextId returnToMenuTitle;
        public MassTextId returnToMenuDescription;

        public Selectable nextLevelSelectable;
        public Selectable quitToDesktopSelectable;

        // The bar being filled: 0 group score, 1 damage taken, 2 when both are done.
        int barIndex = 2;
        bool lastLevel;

        void OnEnable()
        {
            GameFlowFsm.StartSummaryMenu();
            FreeBladesSynchronization.StartSynchronizationScoreMenu(this);
            Party.RegisterUpdateAction(PartyUpdateAction);
            lastLevel = StoryData.GetNextLevelConfig() == null;
            ShowResults();
            RefreshMenuButtons();
        }

        void OnDisable()
        {
            FreeBladesSynchronization.StopSynchronizationScoreMenu(this);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        void Update()
        {
            ScoreBarField bar = barIndex == 0 ? groupScoreBar : (barIndex == 1 ? damageTakenBar : null);
            if (barIndex < 2 && (bar == null || bar.Evaluate(Time.unscaledDeltaTime)))
            {
                barIndex++;
            }
            // Submit while the bars fill shows the end result at once.
            if (barIndex < 2 && AllowUpdate() && InputModuleManager.ButtonPressed("Submit"))
            {
                groupScoreBar?.Skip();
                damageTakenBar?.Skip();
                barIndex = 2;
            }
        }

        /// <summary>
        /// Saves the run against the level's scoreboard; the bars show the result.
        /// </summary>
        void ShowResults()
        {
            StoryModeConfig.StoryLevelConfig levelConfig = StoryData.GetActiveLevelConfig();
            if (levelConfig == null)
            {
                return;
            }
            StoryData.LevelCompletedResult result = StoryData.SetStoryLevelCompleted(GameInputManager.GetGroupScore(), GameInputManager.GetDamageTaken(), GameInputManager.GetTime(), levelConfig, levelConfig.levelScoreboardConfig);
            List<GameInputManager.PlayerInput> players = GetPlayers();
            InitBar(groupScoreBar, result.groupScore, true, players, playerInput => playerInput.gamePlayerScore.GetScore());
            InitBar(damageTakenBar, result.damageTaken, false, players, playerInput => playerInput.gamePlayerScore.GetDamageTaken());
            barIndex = 0;
        }

        static List<GameInputManager.PlayerInput> GetPlayers()
        {
            List<GameInputManager.PlayerInput> players = new List<GameInputManager.PlayerInput>();
            GameInputManager gameInputManager = SingletonDestroyable<GameInputManager>.InstanceOnDisable;
            for (int slot = 0; gameInputManager != null && slot < gameInputManager.controllableCharacters.Length; slot++)
            {
                GameInputManager.PlayerInput playerInput = GameInputManager.GetPlayerInputForGameCharacter(slot);
                if (playerInput != null && !players.Contains(playerInput))
                {
                    players.Add(playerInput);
                }
            }
            return players;
        }

        /// <summary>
        /// One row per player id; a row's place is its rank, best first (highest score, or least
        /// damage when highestBest is false). A row after the players' shows, as the team effort,
        /// what no player earned (the group's style tricks), so the rows add up to the result.
        /// </summary>
        static void InitBar(ScoreBarField bar, StoryData.LevelCompletedResult.ResultInt result, bool highestBest, List<GameInputManager.PlayerInput> players, System.Func<GameInputManager.PlayerInput, int> points)
        {
            if (bar == null)
            {
                return;
            }
            bar.Clear();
            List<GameInputManager.PlayerInput> ranked = new List<GameInputManager.PlayerInput>(players);
            ranked.Sort((a, b) => highestBest ? points(b).CompareTo(points(a)) : points(a).CompareTo(points(b)));
            Party party = MassPartyManager.GetLocalParty();
            int teamPoints = result.currentValue;
            for (int id = 0; id < Party.PARTY_MEMBER_NUMBER_MAX; id++)
            {
                GameInputManager.PlayerInput playerInput = players.Find(p => p.id == id);
                if (playerInput == null)
                {
                    bar.InitPlayer(id, 0f, "", false, 0);
                    continue;
                }
                string name = party != null ? party.GetPlatformDisplayName(id) : "P" + (id + 1);
                bar.InitPlayer(id, points(playerInput), name, true, ranked.IndexOf(playerInput));
                teamPoints -= points(playerInput);
            }
            if (bar.PlayerFill.Length > Party.PARTY_MEMBER_NUMBER_MAX)
            {
                bar.InitPlayer(Party.PARTY_MEMBER_NUMBER_MAX, teamPoints, MassText.Text(MassTextCache.MENU_PACK_ID, MassTextCache.MENU_SUMMARY_TEAM_EFFORT_ID), teamPoints > 0, ranked.Count);
            }
            bar.Init(result.currentValue, result.newBest, result.bestValue, result.isMastered, result.newMastered, result.masterValue, highestBest);
        }

        public void NextLevel()
        {
            if (!AllowUpdate())
            {
                return;
            }
            MenuSounds.PlaySound("ButtonClick");
            ShowPartyMenu.PartyActionPopup(StartNextLevelActionOnlineServer, StartNextLevelActionOnlineClient, StartNextLevelActionOffline);
        }

        public void ExitToMenu()
        {
            if (!AllowUpdate())
            {
                return;
            }
            returnToMenuTitle.Init();
            returnToMenuDescription.Init();
            MainMenuCanvas.StartPopupMenuOkCancel(returnToMenuTitle.Text(), returnToMenuDescription.Text(),
            delegate (PopupMenu popupMenu)
            {
                MenuSounds.PlaySound("ButtonClick");
                popupMenu.CloseMenu();
                ShowPartyMenu.PartyActionPopup(ExitToMenuActionOnlineServer, ExitToMenuActionOnlineClient, lastLevel ? (System.Action)ExitToMenuAfterCreditsActionOffline : ExitToMenuActionOffline);
            },
            delegate (PopupMenu popupMenu)
            {
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        public void QuitToDesktop()
        {
            if (AllowUpdate() && MainMenuCanvas.IsQuitToDesktopAvailable())
            {
                MainMenuCanvas.QuitToDesktop(true);
            }
        }

        /// <summary>
        /// After the last level there is no next one: the party leaves through the credits.
        /// </summary>
        void StartNextLevelActionOnlineServer()
        {
            if (lastLevel)
            {
                ExitToMenuActionOnlineServer();
                return;
            }
            SetNextStoryLevel();
            BasicNetworkManager.ServerGameSynchronization((int)ScoreState.NextLevelLoad, (int)ScoreOptions.None);
        }

        void StartNextLevelActionOnlineClient()
        {
            FreeBladesNetworkPlayer.StartNextLevelActionOnlineClient(SynchronizationType.FromLocalPlayer);
        }

        void StartNextLevelActionOffline()
        {
            if (lastLevel)
            {
                ExitToMenuAfterCreditsActionOffline();
                return;
            }
            SetNextStoryLevel();
            MainMenuCanvas.StartLoadingMenuLoadLevelFromGameplay(this);
        }

        static void SetNextStoryLevel()
        {
            StoryModeConfig.StoryLevelConfig nextLevelConfig = StoryData.GetNextLevelConfig();
            if (nextLevelConfig != null)
            {
                StoryData.UnlockNextLevel();
                StoryData.SetStoryLevel(nextLevelConfig.id);
            }
        }

        void ExitToMenuActionOnlineServer()
        {
            BasicNetworkManager.ServerGameSynchronization((int)ScoreState.StartSplash, (int)(lastLevel ? ScoreOptions.StartExitDisplayCredits : ScoreOptions.None));
        }

        void ExitToMenuActionOnlineClient()
        {
            FreeBladesNetworkPlayer.ExitToMenuActionOnlineClient(SynchronizationType.FromLocalPlayer);
        }

        public void ExitToMenuActionOffline()
        {
            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this);
        }

        /// <summary>
        /// Unloads the level like a plain exit, then plays the credits; the movie menu returns to
        /// the map when they end or are skipped.
        /// </summary>
        public void ExitToMenuAfterCreditsActionOffline()
        {
            MovieMenu.FromMenuAsset = MainMenuCanvas.MatchMenuAsset;
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.LoadingMenuAsset, delegate (GameObject _loadingMenuPrefab)
            {
                MainMenuCanvas.StartLoadingMenu(this, _loadingMenuPrefab, MainMenuCanvas.ExitToMenuActionStart, delegate (LoadingMenu loadingMenu)
                {
                    MainMenuCanvas.StopLoading();
                    MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MovieMenuAsset, delegate (GameObject _movieMenuPrefab)
                    {
                        MainMenuCanvas.TransitBetweenMenus(loadingMenu, _movieMenuPrefab, null, delegate (CustomMenu movieMenu)
                        {
                            (movieMenu as MovieMenu)?.StartMovie(VideoFilesCache.CreditsA, false);
                        });
                    });
                }, true);
            });
        }

        /// <summary>
        /// Called on the server when a client asked to leave.
        /// </summary>
        public void SynchronizeExitToMenuActionOnlineClient()
        {
            ExitToMenuActionOnlineServer();
        }

        /// <summary>
        /// Called on the server when a client asked for the next level.
        /// </summary>
        public void SynchronizeStartNextLevelActionOnlineClient()
        {
            StartNextLevelActionOnlineServer();
        }

        void RefreshMenuButtons()
        {
            if (nextLevelSelectable != null)
            {
                nextLevelSelectable.interactable = ShowPartyMenu.IsEnabledForPartyAction(true, true);
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(nextLevelSelectable);
            }
            if (quitToDesktopSelectable != null)
            {
                MassUtils.SetActive(quitToDesktopSelectable.gameObject, MainMenuCanvas.IsQuitToDesktopAvailable());
            }
        }

        void PartyUpdateAction(Party party)
        {
            RefreshMenuButtons();
        }
    }
}
