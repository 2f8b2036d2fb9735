/*
 * Routes incoming game synchronization messages to a handler for whichever menu or FSM step is
 * currently registered with the singleton. Menus and FSM actions register through Start/Stop pairs
 * that set an active flag and, for all but one, keep a reference; Start calls resolve Instance,
 * while Stop calls and the time-scale query go through InstanceOnDisable and do nothing when it is
 * null. Awake subscribes StartGameSynchronizationAction with BasicNetworkManager and OnDestroy
 * unsubscribes it. For each message pair, that handler defers while any action queue is busy, then
 * tries the hub-reload case, then runs the first active registration in a fixed order, switching
 * on the target state to start menu transitions, level loads or restarts, or to ask the manager to
 * wait. A static flag shared by all instances records whether a client is being added to a game in
 * progress.
 */
using HutongGames.PlayMaker.Actions;
using Mirror;
using UnityEngine;
using SolvaVo.Collections;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Singleton that holds the current synchronization targets; only one registration is served
    /// per message, chosen by the order in StartGameSynchronizationAction.
    /// </summary>
    public class FreeBladesSynchronization : Singleton<FreeBladesSynchronization>
    {
        /// <summary>
        /// Static, so it belongs to the type rather than the singleton object. Set by the
        /// AddClientToMatch cases on a client-only peer, cleared by the LevelFadeMatch and
        /// LevelFadeLobby cases, and read by other code through IsAddClientToGameInProgress.
        /// </summary>
        static bool addClientToGameInProgress;
        /// <summary>
        /// Each flag below is paired with the menu reference it guards; Start sets both together
        /// and Stop clears both, so a true flag normally comes with a non-null reference.
        /// </summary>
        bool matchMenuActive;
        MatchMenu matchMenu;
        bool matchLobbyMenuActive;
        MatchLobbyMenu matchLobbyMenu;
        bool scoreMenuActive;
        ScoreMenu scoreMenu;
        bool gameOverMenuActive;
        GameOverMenu gameOverMenu;
        bool inGameMenuActive;
        InGameMenu inGameMenu;
        bool storyExtraGameOverMenuActive;
        StoryExtraGameOverMenu storyExtraGameOverMenu;
        bool storyExtraInGameMenuActive;
        StoryExtraInGameMenu storyExtraInGameMenu;
        bool storyExtraSummaryMenuActive;
        StoryExtraSummaryMenu storyExtraSummaryMenu;
        /// <summary>
        /// Flag only: this registration stores no object, and its handler only asks the manager to
        /// wait.
        /// </summary>
        bool  fsmGameSynchronizationActive;
        bool fsmStartGameSynchronizationActive;
        /// <summary>
        /// Must be non-null while fsmStartGameSynchronizationActive is true, because its handler
        /// calls Finish on it without a check.
        /// </summary>
        FsmStartGameSynchronization fsmStartGameSynchronization;
        bool fsmFinishGameSynchronizationActive;
        /// <summary>
        /// Must be non-null while fsmFinishGameSynchronizationActive is true, because its handler
        /// calls into it once the manager reports the synchronization finished.
        /// </summary>
        FsmFinishGameSynchronization fsmFinishGameSynchronization;

        /// <summary>
        /// _Initialize has no body, so any effect of this call comes from resolving Instance.
        /// </summary>
        public static void Initialize ()
        {
            FreeBladesSynchronization.Instance._Initialize ();
        }

        void _Initialize ()
        {

        }

        /// <summary>
        /// The same method group is passed here and in RemoveMultiplayerListeners, so registration
        /// and removal name the same target and method.
        /// </summary>
        void AddMultiplayerListeners ()
        {
            BasicNetworkManager.RegisterStartGameSynchronizationAction (StartGameSynchronizationAction);
        }

        void RemoveMultiplayerListeners ()
        {
            BasicNetworkManager.UnregisterStartGameSynchronizationAction (StartGameSynchronizationAction);
        }

        /// <summary>
        /// Subscribing in Awake means messages reach this object from its creation until OnDestroy
        /// removes the subscription.
        /// </summary>
        void Awake ()
        {
            AddMultiplayerListeners ();
        }

        /// <summary>
        /// Removes the subscription so the manager no longer calls into a destroyed singleton.
        /// </summary>
        void OnDestroy ()
        {
            RemoveMultiplayerListeners ();
        }

        /// <summary>
        /// Returns false when InstanceOnDisable is null, so callers get a value even while the
        /// singleton is gone or going away.
        /// </summary>
        public static bool IsOnlineMenuTimeScaleEnabled ()
        {
            return (InstanceOnDisable != null) && InstanceOnDisable._IsOnlineMenuTimeScaleEnabled ();
        }

        /// <summary>
        /// Only the three end-of-game menus count here; for example, with only the in-game menu or
        /// the score menu registered the result is false, and with the story extra summary menu
        /// registered it is true.
        /// </summary>
        bool _IsOnlineMenuTimeScaleEnabled ()
        {
            if ((gameOverMenuActive) || (storyExtraGameOverMenuActive) || (storyExtraSummaryMenuActive)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets other code see whether this peer is joining a match already under way; the flag is
        /// static, so it does not depend on the singleton existing.
        /// </summary>
        public static bool IsAddClientToGameInProgress ()
        {
            return addClientToGameInProgress;
        }

        public static void StartAddClientToGameInProgress ()
        {
            addClientToGameInProgress = true;
        }

        public static void StopAddClientToGameInProgress ()
        {
            addClientToGameInProgress = false;
        }

        /// <summary>
        /// Callback from BasicNetworkManager for each synchronization step, given the current and
        /// target messages. Every path either acts on the target state, asks the manager to wait,
        /// or (for default cases) does neither.
        /// </summary>
        void StartGameSynchronizationAction (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            // While any action queue is busy, the message is not inspected at all; the manager is
            // told to wait and no registration is touched.
            if (MassNetworkManager.IsAnyActionQueueBusy ()) {
                BasicNetworkManager.WaitForSupportedGameSynchronization ();
                return;
            }

            // The hub-reload check runs before any menu, so a matching message is consumed even
            // when a menu is registered; a true result skips the whole chain below.
            if (!_RunSynchronizationUnknown (currentMessage, targetMessage)) {
                // The order of these tests decides the handler: the first active flag wins. For
                // example, if both the match menu and the score menu were flagged, only the match
                // menu handler would run. The FSM start step is tested before the FSM finish step,
                // and both before the plain FSM flag.
                if (matchMenuActive) {
                    _RunSynchronizationMatchMenu (currentMessage, targetMessage);
                }
                else if (matchLobbyMenuActive) {
                    _RunSynchronizationMatchLobbyMenu (currentMessage, targetMessage);
                }
                else if (scoreMenuActive) {
                    _RunSynchronizationScoreMenu (currentMessage, targetMessage);
                }
                else if (gameOverMenuActive) {
                    _RunSynchronizationGameOverMenu (currentMessage, targetMessage);
                }
                else if (inGameMenuActive) {
                    _RunSynchronizationInGameMenu (currentMessage, targetMessage);
                }
                else if (storyExtraGameOverMenuActive) {
                    _RunSynchronizationStoryExtraGameOverMenu (currentMessage, targetMessage);
                }
                else if (storyExtraInGameMenuActive) {
                    _RunSynchronizationStoryExtraInGameMenu (currentMessage, targetMessage);
                }
                else if (storyExtraSummaryMenuActive) {
                    _RunSynchronizationStoryExtraSummaryMenu (currentMessage, targetMessage);
                }
                else if (fsmStartGameSynchronizationActive) {
                    _RunSynchronizationFsmStartGameSynchronization (currentMessage, targetMessage);
                }
                else if (fsmFinishGameSynchronizationActive) {
                    _RunSynchronizationFsmFinishGameSynchronization (currentMessage, targetMessage);
                }
                else if (fsmGameSynchronizationActive) {
                    _RunSynchronizationFsmGameSynchronization (currentMessage, targetMessage);
                }
                else {
                    _RunSynchronizationUnknownNoMenu (currentMessage, targetMessage);
                }
            }
        }

        public static bool IsMatchMenuActive ()
        {
            return FreeBladesSynchronization.Instance._IsMatchMenuActive ();
        }

        /// <summary>
        /// Needs both the flag and a non-null reference, so a registration whose menu was set to
        /// null reads as inactive.
        /// </summary>
        bool _IsMatchMenuActive ()
        {
            return matchMenuActive && (matchMenu != null);
        }

        public static void StartSynchronizationMatchMenu (MatchMenu matchMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationMatchMenu (matchMenu);
        }

        /// <summary>
        /// Overwrites any menu already stored without checking it; the latest Start call wins.
        /// </summary>
        void _StartSynchronizationMatchMenu (MatchMenu matchMenu)
        {
            matchMenuActive = true;
            this.matchMenu = matchMenu;

        }

        /// <summary>
        /// The argument is not compared with the stored menu, so this clears whatever match menu is
        /// registered.
        /// </summary>
        public static void StopSynchronizationMatchMenu (MatchMenu matchMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationMatchMenu (matchMenu);
            }
        }

        void _StopSynchronizationMatchMenu (MatchMenu matchMenu)
        {
            matchMenuActive = false;
            this.matchMenu = null;
        }

        /// <summary>
        /// Handles the target state while the match menu is registered. Cases that start a load or
        /// transition do not ask the manager to wait; cases that only need the next step call
        /// WaitForSupportedGameSynchronization; the default case does neither.
        /// </summary>
        void _RunSynchronizationMatchMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) MatchState.StartMatch: {
                    // FinishGameSynchronization decides whether the match can start now; on true,
                    // menus are hidden, all players set ready and map category data requested from
                    // the local player's side, otherwise the manager is asked to wait and this
                    // case can run again.
                    if (BasicNetworkManager.FinishGameSynchronization ()) {
                        MainMenuCanvas.HideAllActiveMenus (matchMenu, MenuBackground.Instance, null, false);
                        FreeBladesNetworkPlayer.SetAllReady ();
                        FreeBladesNetworkPlayer.MapCategoryGetServerData (SynchronizationType.FromLocalPlayer);
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                case (int) MatchState.GoToMatchMenu: {
                    // Transport is disabled before the menu change, and the background is shown so
                    // the transition has something behind it.
                    BasicNetworkManager.DisableTransport ();
                    MenuBackground.ShowIfHidden ();
                    // Prefab loading is asynchronous; the wait is requested only after the
                    // transition's callback fires. The lambdas read the matchMenu field when they
                    // run, not when this case runs.
                    MainMenuCanvas.LoadMenuPrefab (MainMenuCanvas.MatchLobbyMenuAsset, (_menuPrefab) => {
                        MainMenuCanvas.TransitBetweenMenus (matchMenu, _menuPrefab, null, (customMenu) => {
                            BasicNetworkManager.WaitForSupportedGameSynchronization ();
                        }, null);
                    });

                    break;
                }
                case (int) MatchState.LevelFadeMatch: {
                        // Sound is stopped and server target data synchronized before the level
                        // restart starts, and the add-client flag is cleared because this peer is
                        // taking the normal load path.
                        MenuSounds.StopScoreCount ();
                        MenuSounds.StopMusic ();
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StopAddClientToGameInProgress ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromMenu (matchMenu);
                    break;
                }
                case (int) MatchState.AddClientToMatch: {
                        MenuSounds.StopScoreCount ();
                        MenuSounds.StopMusic ();

                        // Only a client-only peer synchronizes the server target data and marks
                        // itself as joining a game in progress; a host skips both but still
                        // restarts the level from the menu.
                        if (MassPartyManager.IsClientOnly ()) {
                            FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                            StartAddClientToGameInProgress ();
                        }

                        MainMenuCanvas.StartLoadingMenuRestartLevelFromMenu (matchMenu);
                    break;
                }
                // Spawning steps need nothing from the menu, so the manager is only asked to wait
                // for the next supported step.
                case (int) MatchState.SpawnLocalPlayer:
                case (int) MatchState.SpawnAllPlayersExceptLocal: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                // Any other target state is ignored without asking the manager to wait.
                default: {
                    break;
                }
            }
        }
        
        public static bool IsMatchLobbyMenuActive ()
        {
            return FreeBladesSynchronization.Instance._IsMatchLobbyMenuActive ();
        }

        /// <summary>
        /// Same rule as _IsMatchMenuActive: flag and non-null reference are both required.
        /// </summary>
        bool _IsMatchLobbyMenuActive ()
        {
            return matchLobbyMenuActive && (matchLobbyMenu != null);
        }

        public static void MatchLobbyMenuStartLevelFasterFromClient ()
        {
            FreeBladesSynchronization.Instance._MatchLobbyMenuStartLevelFasterFromClient ();
        }

        /// <summary>
        /// Forwards the client request only if a lobby menu is registered; otherwise the call has
        /// no effect.
        /// </summary>
        void _MatchLobbyMenuStartLevelFasterFromClient ()
        {
            if (matchLobbyMenuActive && (matchLobbyMenu != null)) {
                matchLobbyMenu.SynchronizeStartLevelFasterFromClient ();
            }
        }

        public static void StartSynchronizationMatchLobbyMenu (MatchLobbyMenu matchLobbyMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationMatchLobbyMenu (matchLobbyMenu);
        }

        void _StartSynchronizationMatchLobbyMenu (MatchLobbyMenu matchLobbyMenu)
        {
            matchLobbyMenuActive = true;
            this.matchLobbyMenu = matchLobbyMenu;

        }

        /// <summary>
        /// Clears whatever lobby menu is registered; the argument is not compared with it.
        /// </summary>
        public static void StopSynchronizationMatchLobbyMenu (MatchLobbyMenu matchLobbyMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationMatchLobbyMenu (matchLobbyMenu);
            }
        }

        void _StopSynchronizationMatchLobbyMenu (MatchLobbyMenu matchLobbyMenu)
        {
            matchLobbyMenuActive = false;
            this.matchLobbyMenu = null;
        }

        /// <summary>
        /// Lobby counterpart of the match menu handler, with the same split between cases that act,
        /// cases that wait, and the default that does neither.
        /// </summary>
        void _RunSynchronizationMatchLobbyMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) LobbyState.GoToLobbyMenu: {
                    // Transits from the background first, then loads the MatchMenuAsset prefab
                    // asynchronously; the wait is requested from the second transition's callback,
                    // which reads matchLobbyMenu at that time.
                    MainMenuCanvas.TransitBetweenMenus (MenuBackground.Instance, null, null, null, null);
                    MainMenuCanvas.LoadMenuPrefab (MainMenuCanvas.MatchMenuAsset, (_menuPrefab) => {
                        MainMenuCanvas.TransitBetweenMenus (matchLobbyMenu, _menuPrefab, null, (customMenu) => {
                            BasicNetworkManager.WaitForSupportedGameSynchronization ();
                        }, null);
                    });

                    break;
                }
                case (int) LobbyState.SpawnLobbyPlayers: {
                    // Same gate as StartMatch: on success the menus are hidden, players set ready
                    // and server target data synchronized; otherwise the manager waits and the
                    // step can be retried.
                    if (BasicNetworkManager.FinishGameSynchronization ()) {
                        MainMenuCanvas.HideAllActiveMenus (matchLobbyMenu, MenuBackground.Instance, null, false);
                        FreeBladesNetworkPlayer.SetAllReady ();
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                case (int) LobbyState.LevelFadeLobby: {
                        MenuSounds.StopScoreCount ();
                        MenuSounds.StopMusic ();
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StopAddClientToGameInProgress ();
                        // Calls into matchLobbyMenu directly; dispatch reaches here only with the
                        // lobby flag set, which Start sets together with the reference.
                        matchLobbyMenu.DesyncStartLevel ();
                    break;
                }
                case (int) LobbyState.AddClientToMatch: {
                        MenuSounds.StopScoreCount ();
                        MenuSounds.StopMusic ();

                        // As in the match menu: only a client-only peer synchronizes and sets the
                        // add-client flag, while every peer leaves the lobby through
                        // DesyncStartLevel.
                        if (MassPartyManager.IsClientOnly ()) {
                            FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                            StartAddClientToGameInProgress ();
                        }

                        matchLobbyMenu.DesyncStartLevel ();
                    break;
                }
                // Level-loading steps only ask the manager to wait for the next supported step.
                case (int) LobbyState.LevelLoadLobby:
                case (int) LobbyState.LevelLoadMatch: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void ScoreMenuStartNextLevelActionOnlineClient ()
        {
            FreeBladesSynchronization.Instance._ScoreMenuStartNextLevelActionOnlineClient ();
        }

        /// <summary>
        /// Forwards a client action to the score menu only while one is registered; without one,
        /// nothing happens.
        /// </summary>
        void _ScoreMenuStartNextLevelActionOnlineClient ()
        {
            if (scoreMenuActive && (scoreMenu != null)) {
                scoreMenu.SynchronizeStartNextLevelActionOnlineClient ();
            }
        }

        public static void ScoreMenuExitToMenuActionOnlineClient ()
        {
            FreeBladesSynchronization.Instance._ScoreMenuExitToMenuActionOnlineClient ();
        }

        /// <summary>
        /// Same guard as the next-level action: both flag and reference must be set before the menu
        /// is called.
        /// </summary>
        void _ScoreMenuExitToMenuActionOnlineClient ()
        {
            if (scoreMenuActive && (scoreMenu != null)) {
                scoreMenu.SynchronizeExitToMenuActionOnlineClient ();
            }
        }

        public static void StartSynchronizationScoreMenu (ScoreMenu scoreMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationScoreMenu (scoreMenu);
        }

        void _StartSynchronizationScoreMenu (ScoreMenu scoreMenu)
        {
            scoreMenuActive = true;
            this.scoreMenu = scoreMenu;

        }

        /// <summary>
        /// Clears whatever score menu is registered, regardless of the argument.
        /// </summary>
        public static void StopSynchronizationScoreMenu (ScoreMenu scoreMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationScoreMenu (scoreMenu);
            }
        }

        void _StopSynchronizationScoreMenu (ScoreMenu scoreMenu)
        {
            scoreMenuActive = false;
            this.scoreMenu = null;
        }

        /// <summary>
        /// Handles targets while the score menu is registered. StartSplash and both next-level
        /// states begin a load without waiting; GoToMatchMenu both starts the exit and asks the
        /// manager to wait.
        /// </summary>
        void _RunSynchronizationScoreMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) ScoreState.StartSplash: {
                    // With a registered menu, the option chooses between the credits exit and the
                    // plain exit; if the reference is null the exit is started from MainMenuCanvas
                    // with no menu instead.
                    if (scoreMenu != null) {
                        if (targetMessage.option == (int) ScoreOptions.StartExitDisplayCredits) {
                            scoreMenu.ExitToMenuAfterCreditsActionOffline ();
                        }
                        else {
                            scoreMenu.ExitToMenuActionOffline ();
                        }
                    }
                    else {
                        MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu (null);
                    }

                    break;
                }
                case (int) ScoreState.GoToMatchMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu (null);
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                // Both fade and load states start the same level load from gameplay, passing the
                // score menu, which may be null here.
                case (int) ScoreState.NextLevelFade:
                case (int) ScoreState.NextLevelLoad: {
                    MainMenuCanvas.StartLoadingMenuLoadLevelFromGameplay (scoreMenu);
                    break;
                }
                // Credits and restart targets need no action from the score menu beyond waiting.
                case (int) ScoreState.StartDisplayCredits: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                case (int) ScoreState.RestartLevel: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void StartSynchronizationGameOverMenu (GameOverMenu gameOverMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationGameOverMenu (gameOverMenu);
        }

        void _StartSynchronizationGameOverMenu (GameOverMenu gameOverMenu)
        {
            gameOverMenuActive = true;
            this.gameOverMenu = gameOverMenu;

        }

        /// <summary>
        /// Clears whatever game over menu is registered, and with it this menu's contribution to
        /// IsOnlineMenuTimeScaleEnabled.
        /// </summary>
        public static void StopSynchronizationGameOverMenu (GameOverMenu gameOverMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationGameOverMenu (gameOverMenu);
            }
        }

        void _StopSynchronizationGameOverMenu (GameOverMenu gameOverMenu)
        {
            gameOverMenuActive = false;
            this.gameOverMenu = null;
        }

        /// <summary>
        /// Handles targets while the game over menu is registered; exits go to the match menu or
        /// the lobby, and restarts follow the option carried in the message.
        /// </summary>
        void _RunSynchronizationGameOverMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) GameOverState.ExitToMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenu (gameOverMenu);
                    break;
                }
                case (int) GameOverState.ExitToLobby: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu (gameOverMenu);
                    break;
                }
                case (int) GameOverState.RestartLevel: {
                    // Option mapping used by every restart below: StartFromBegin restarts from the
                    // beginning; StartFromStoryOrBegin passes an empty level name with true to
                    // SetStoryExtraLevel before a restart; StartFromStoryOrBeginNoHub restarts
                    // without touching story data; StartFromStoryOrBeginNoHubNoScore passes an
                    // empty name with false. Each branch synchronizes server target data before
                    // starting the load.
                    if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay (gameOverMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", true);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (gameOverMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (gameOverMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHubNoScore) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", false);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (gameOverMenu);
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                // Next-level and credits states need only a wait while this menu is shown.
                case (int) GameOverState.NextLevelFade:
                case (int) GameOverState.NextLevelLoad: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                case (int) GameOverState.StartDisplayCredits: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void StartSynchronizationInGameMenu (InGameMenu inGameMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationInGameMenu (inGameMenu);
        }

        void _StartSynchronizationInGameMenu (InGameMenu inGameMenu)
        {
            inGameMenuActive = true;
            this.inGameMenu = inGameMenu;

        }

        /// <summary>
        /// Clears whatever in-game menu is registered, ignoring the argument.
        /// </summary>
        public static void StopSynchronizationInGameMenu (InGameMenu inGameMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationInGameMenu (inGameMenu);
            }
        }

        void _StopSynchronizationInGameMenu (InGameMenu inGameMenu)
        {
            inGameMenuActive = false;
            this.inGameMenu = null;
        }

        /// <summary>
        /// Handles targets while the in-game menu is registered. Unlike the game over menu,
        /// ExitToMenu here uses the plain exit to the menu rather than the exit to the match menu.
        /// </summary>
        void _RunSynchronizationInGameMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) InGameState.ExitToMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu (inGameMenu);
                    break;
                }
                case (int) InGameState.ExitToLobby: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu (inGameMenu);
                    break;
                }
                case (int) InGameState.RestartLevel: {
                    // Same option mapping as the game over menu, plus StartResume, which restarts
                    // the game HUD instead of loading.
                    if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay (inGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", true);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (inGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (inGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHubNoScore) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", false);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (inGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartResume) {
                        // The HUD is restarted only when a menu reference exists; the wait is
                        // requested either way.
                        if (inGameMenu != null) {
                            inGameMenu.StartGameHud ();
                        }

                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                // On a next-level fade the HUD is restarted before waiting, so play continues
                // under the fade.
                case (int) InGameState.NextLevelFade: {
                    if (inGameMenu != null) {
                        inGameMenu.StartGameHud ();
                    }

                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                // Load and score splash states only wait.
                case (int) InGameState.NextLevelLoad:
                case (int) InGameState.ShowScoreSplash: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void StartSynchronizationStoryExtraGameOverMenu (StoryExtraGameOverMenu storyExtraGameOverMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationStoryExtraGameOverMenu (storyExtraGameOverMenu);
        }

        void _StartSynchronizationStoryExtraGameOverMenu (StoryExtraGameOverMenu storyExtraGameOverMenu)
        {
            storyExtraGameOverMenuActive = true;
            this.storyExtraGameOverMenu = storyExtraGameOverMenu;

        }

        /// <summary>
        /// Clears whatever story extra game over menu is registered, ignoring the argument.
        /// </summary>
        public static void StopSynchronizationStoryExtraGameOverMenu (StoryExtraGameOverMenu storyExtraGameOverMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationStoryExtraGameOverMenu (storyExtraGameOverMenu);
            }
        }

        void _StopSynchronizationStoryExtraGameOverMenu (StoryExtraGameOverMenu storyExtraGameOverMenu)
        {
            storyExtraGameOverMenuActive = false;
            this.storyExtraGameOverMenu = null;
        }

        /// <summary>
        /// Handles targets while the story extra game over menu is registered; exits go to the
        /// match menu or the lobby.
        /// </summary>
        void _RunSynchronizationStoryExtraGameOverMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) StoryExtraGameOverState.ExitToMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenu (storyExtraGameOverMenu);
                    break;
                }
                case (int) StoryExtraGameOverState.ExitToLobby: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu (storyExtraGameOverMenu);
                    break;
                }
                // RestartLevel and NextLevelFade share one body, so a next-level fade is handled
                // like a restart using the option in the message; the option mapping matches the
                // game over menu.
                case (int) StoryExtraGameOverState.RestartLevel:
                case (int) StoryExtraGameOverState.NextLevelFade: {
                    if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay (storyExtraGameOverMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", true);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraGameOverMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraGameOverMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHubNoScore) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", false);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraGameOverMenu);
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                // Next-level load and credits states only wait.
                case (int) StoryExtraGameOverState.NextLevelLoad:
                case (int) StoryExtraGameOverState.StartDisplayCredits: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void StartSynchronizationStoryExtraInGameMenu (StoryExtraInGameMenu storyExtraInGameMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationStoryExtraInGameMenu (storyExtraInGameMenu);
        }

        void _StartSynchronizationStoryExtraInGameMenu (StoryExtraInGameMenu storyExtraInGameMenu)
        {
            storyExtraInGameMenuActive = true;
            this.storyExtraInGameMenu = storyExtraInGameMenu;

        }

        /// <summary>
        /// Clears whatever story extra in-game menu is registered, ignoring the argument.
        /// </summary>
        public static void StopSynchronizationStoryExtraInGameMenu (StoryExtraInGameMenu storyExtraInGameMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationStoryExtraInGameMenu (storyExtraInGameMenu);
            }
        }

        void _StopSynchronizationStoryExtraInGameMenu (StoryExtraInGameMenu storyExtraInGameMenu)
        {
            storyExtraInGameMenuActive = false;
            this.storyExtraInGameMenu = null;
        }

        /// <summary>
        /// Handles targets while the story extra in-game menu is registered; several non-restart
        /// states restart the HUD, always with false, before waiting.
        /// </summary>
        void _RunSynchronizationStoryExtraInGameMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) StoryExtraInGameState.ExitToMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenu (storyExtraInGameMenu);
                    break;
                }
                case (int) StoryExtraInGameState.ExitToLobby: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu (storyExtraInGameMenu);
                    break;
                }
                case (int) StoryExtraInGameState.RestartLevel: {
                    // Same option mapping as the game over menu, plus StartResume, which restarts
                    // the HUD and waits.
                    if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay (storyExtraInGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", true);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraInGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraInGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHubNoScore) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", false);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraInGameMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartResume) {
                        // Null check keeps the wait request reachable when the reference is
                        // missing.
                        if (storyExtraInGameMenu != null) {
                            storyExtraInGameMenu.StartGameHud (false);
                        }

                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                // Fade, load and score splash each restart the HUD when a menu exists, then wait;
                // the three cases have the same body.
                case (int) StoryExtraInGameState.NextLevelFade: {
                    if (storyExtraInGameMenu != null) {
                        storyExtraInGameMenu.StartGameHud (false);
                    }

                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                case (int) StoryExtraInGameState.NextLevelLoad: {
                    if (storyExtraInGameMenu != null) {
                        storyExtraInGameMenu.StartGameHud (false);
                    }

                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                case (int) StoryExtraInGameState.ShowScoreSplash: {
                    if (storyExtraInGameMenu != null) {
                        storyExtraInGameMenu.StartGameHud (false);
                    }

                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void StartSynchronizationStoryExtraSummaryMenu (StoryExtraSummaryMenu storyExtraSummaryMenu)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationStoryExtraSummaryMenu (storyExtraSummaryMenu);
        }

        void _StartSynchronizationStoryExtraSummaryMenu (StoryExtraSummaryMenu storyExtraSummaryMenu)
        {
            storyExtraSummaryMenuActive = true;
            this.storyExtraSummaryMenu = storyExtraSummaryMenu;

        }

        /// <summary>
        /// Clears whatever story extra summary menu is registered, ignoring the argument.
        /// </summary>
        public static void StopSynchronizationStoryExtraSummaryMenu (StoryExtraSummaryMenu storyExtraSummaryMenu)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationStoryExtraSummaryMenu (storyExtraSummaryMenu);
            }
        }

        void _StopSynchronizationStoryExtraSummaryMenu (StoryExtraSummaryMenu storyExtraSummaryMenu)
        {
            storyExtraSummaryMenuActive = false;
            this.storyExtraSummaryMenu = null;
        }

        /// <summary>
        /// Handles targets while the story extra summary menu is registered; like the story extra
        /// game over menu, a next-level fade shares the restart body and its option mapping.
        /// </summary>
        void _RunSynchronizationStoryExtraSummaryMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) StoryExtraSummaryState.ExitToMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenu (storyExtraSummaryMenu);
                    break;
                }
                case (int) StoryExtraSummaryState.ExitToLobby: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu (storyExtraSummaryMenu);
                    break;
                }
                case (int) StoryExtraSummaryState.RestartLevel:
                case (int) StoryExtraSummaryState.NextLevelFade: {
                    if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay (storyExtraSummaryMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBegin) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", true);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraSummaryMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraSummaryMenu);
                    }
                    else if (targetMessage.option == (int) GameplayRestartLevelOptions.StartFromStoryOrBeginNoHubNoScore) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", false);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (storyExtraSummaryMenu);
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                // Next-level load and credits states only wait.
                case (int) StoryExtraSummaryState.NextLevelLoad:
                case (int) StoryExtraSummaryState.StartDisplayCredits: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }
        }

        public static void StartSynchronizationFsmGameSynchronization ()
        {
            FreeBladesSynchronization.Instance._StartSynchronizationFsmGameSynchronization ();
        }

        /// <summary>
        /// Sets only the flag; this registration has no object reference to store.
        /// </summary>
        void _StartSynchronizationFsmGameSynchronization ()
        {
            fsmGameSynchronizationActive = true;
        }

        /// <summary>
        /// Clears the flag when InstanceOnDisable exists; otherwise nothing changes.
        /// </summary>
        public static void StopSynchronizationFsmGameSynchronization ()
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationFsmGameSynchronization ();
            }
        }

        void _StopSynchronizationFsmGameSynchronization ()
        {
            fsmGameSynchronizationActive = false;
        }

        /// <summary>
        /// Whatever the target state, the plain FSM registration only asks the manager to wait.
        /// </summary>
        void _RunSynchronizationFsmGameSynchronization (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            BasicNetworkManager.WaitForSupportedGameSynchronization ();
        }

        public static void StartSynchronizationFsmStartGameSynchronization (FsmStartGameSynchronization fsmStartGameSynchronization)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationFsmStartGameSynchronization (fsmStartGameSynchronization);
        }

        /// <summary>
        /// Stores the FSM action so its handler can finish it when the next message arrives.
        /// </summary>
        void _StartSynchronizationFsmStartGameSynchronization (FsmStartGameSynchronization fsmStartGameSynchronization)
        {
            fsmStartGameSynchronizationActive = true;
            this.fsmStartGameSynchronization = fsmStartGameSynchronization;
        }

        public static void StopSynchronizationFsmStartGameSynchronization (FsmStartGameSynchronization fsmStartGameSynchronization)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationFsmStartGameSynchronization (fsmStartGameSynchronization);
            }
        }

        /// <summary>
        /// Clearing the reference together with the flag keeps the handler unreachable once the
        /// action stops.
        /// </summary>
        void _StopSynchronizationFsmStartGameSynchronization (FsmStartGameSynchronization fsmStartGameSynchronization)
        {
            fsmStartGameSynchronizationActive = false;
            this.fsmStartGameSynchronization = null;
        }

        /// <summary>
        /// Any message reaching this registration finishes the stored FSM action, whatever the
        /// target state, and requests no wait here.
        /// </summary>
        void _RunSynchronizationFsmStartGameSynchronization (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            fsmStartGameSynchronization.Finish ();
        }

        public static void StartSynchronizationFsmFinishGameSynchronization (FsmFinishGameSynchronization fsmFinishGameSynchronization)
        {
            FreeBladesSynchronization.Instance._StartSynchronizationFsmFinishGameSynchronization (fsmFinishGameSynchronization);
        }

        /// <summary>
        /// Stores the FSM action that will be told when the manager reports the synchronization
        /// finished.
        /// </summary>
        void _StartSynchronizationFsmFinishGameSynchronization (FsmFinishGameSynchronization fsmFinishGameSynchronization)
        {
            fsmFinishGameSynchronizationActive = true;
            this.fsmFinishGameSynchronization = fsmFinishGameSynchronization;
        }

        public static void StopSynchronizationFsmFinishGameSynchronization (FsmFinishGameSynchronization fsmFinishGameSynchronization)
        {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._StopSynchronizationFsmFinishGameSynchronization (fsmFinishGameSynchronization);
            }
        }

        /// <summary>
        /// Clearing both fields keeps dispatch from calling into a stopped action.
        /// </summary>
        void _StopSynchronizationFsmFinishGameSynchronization (FsmFinishGameSynchronization fsmFinishGameSynchronization)
        {
            fsmFinishGameSynchronizationActive = false;
            this.fsmFinishGameSynchronization = null;
        }

        /// <summary>
        /// Only when FinishGameSynchronization returns true is the stored action told to finish;
        /// otherwise the manager waits and the check repeats on a later message.
        /// </summary>
        void _RunSynchronizationFsmFinishGameSynchronization (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            if (BasicNetworkManager.FinishGameSynchronization ()) {
                fsmFinishGameSynchronization.FinishGameSynchronization ();
            }
            else {
                BasicNetworkManager.WaitForSupportedGameSynchronization ();
            }
        }

        /// <summary>
        /// Catches one case before any menu handler: target ReloadGameLevel with option
        /// NextLevelLoadHub, while the current message has neither that state nor that option.
        /// Example: current {NextLevelFade, some other option} and target {ReloadGameLevel,
        /// NextLevelLoadHub} is handled and returns true; if the current option is already
        /// NextLevelLoadHub, or the current state is already ReloadGameLevel, it returns false and
        /// normal dispatch runs.
        /// </summary>
        bool _RunSynchronizationUnknown (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            if ((targetMessage.state == (int) GameFSMState.ReloadGameLevel) &&
                (targetMessage.option == (int) GameFSMReloadGameLevelOption.NextLevelLoadHub) &&
                (currentMessage.state != (int) GameFSMState.ReloadGameLevel) && (currentMessage.option != (int) GameFSMReloadGameLevelOption.NextLevelLoadHub)) {
                // The current message's option is set to NextLevelLoadHub before the server target
                // data is synchronized.
                currentMessage.option = (int) GameFSMReloadGameLevelOption.NextLevelLoadHub;
                FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                // Hands the story extra level currently held by StoryData to the FSM start action.
                FsmStartGameStoryExtraLevel.SynchronizeFsmStartGameStoryExtraLevelAction (StoryData.GetStoryExtraLevel ());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles targets when no menu or FSM step is registered; exits pass a null menu to
        /// MainMenuCanvas.
        /// </summary>
        bool _RunSynchronizationUnknownNoMenu (GameSynchronizationMessage currentMessage, GameSynchronizationMessage targetMessage)
        {
            switch (targetMessage.state) {
                case (int) GameFSMState.ExitFromLastLevelToMenu: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenu (null);
                    break;
                }
                case (int) GameFSMState.ExitFromLastLevelToLobby: {
                    MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu (null);
                    break;
                }
                case (int) GameFSMState.ReloadGameLevel: {
                    // A reload is acted on only when the current state is NextLevelFade; from any
                    // other state the manager just waits.
                    if (currentMessage.state != (int) GameFSMState.NextLevelFade) {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }
                    else if ((currentMessage.state == (int) GameFSMState.NextLevelFade) && (targetMessage.option == (int) GameFSMReloadGameLevelOption.ReloadRestartBegin)) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay (null);
                    }
                    else if ((currentMessage.state == (int) GameFSMState.NextLevelFade) && (targetMessage.option == (int) GameFSMReloadGameLevelOption.ReloadRestartHub)) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", true);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (null);
                    }
                    else if ((currentMessage.state == (int) GameFSMState.NextLevelFade) && (targetMessage.option == (int) GameFSMReloadGameLevelOption.ReloadRestartHubNoScore)) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (null);
                    }
                    else if ((currentMessage.state == (int) GameFSMState.NextLevelFade) && (targetMessage.option == (int) GameFSMReloadGameLevelOption.ReloadRestartNoHubNoScore)) {
                        FreeBladesNetworkManager.SynchronizeServerTargetMessageData ();
                        StoryData.SetStoryExtraLevel ("", false);
                        MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay (null);
                    }
                    else {
                        BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    }

                    break;
                }
                // Fade, load and score splash states only wait when no menu is registered.
                case (int) GameFSMState.NextLevelFade:
                case (int) GameFSMState.NextLevelLoad: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                case (int) GameFSMState.ShowScoreSplash: {
                    BasicNetworkManager.WaitForSupportedGameSynchronization ();
                    break;
                }
                default: {
                    break;
                }
            }

            // Returns false on every path, including those that start a load.
            return false;
        }
    }
}
