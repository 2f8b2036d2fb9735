/*
 * Game-over menu for a level, offering quit to menu, restart, return to story, quit to desktop,
 * settings and help. Each of the three leave actions opens an OK/Cancel popup. OK closes the popup
 * and passes ShowPartyMenu.PartyActionPopup two actions: a server action that asks the network
 * manager to move clients from one game state to another, and an offline action that starts local
 * loading. Button state is refreshed on enable and on every party update. The synchronization and
 * party listeners exist only while the menu is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SolvaVo.Networking;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class StoryExtraGameOverMenu : StandardMenuView
    {
        public MassTextId returnToMenuTitle;
        public MassTextId returnToMenuDescription;

        public Selectable restartSelectable;
        public MassTextId restartTitle;
        public MassTextId restartDescription;

        public Selectable returnToStorySelectable;
        public MassTextId returnToStoryTitle;
        public MassTextId returnToStoryDescription;

        public Selectable quitToDesktopSelectable;

        public void QuitToMenu()
        {
            // Every public action here is ignored when AllowUpdate refuses.
            if (!AllowUpdate())
                return;

            // The text ids are initialized before Text() is read for the popup.
            returnToMenuTitle.Init();
            returnToMenuDescription.Init();


            MainMenuCanvas.StartPopupMenuOkCancel(returnToMenuTitle.Text(), returnToMenuDescription.Text(),
            delegate (PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonClick");
                popupMenu.CloseMenu();

                // The middle action slot is left null.
                ShowPartyMenu.PartyActionPopup(QuitToMenuActionOnlineServer, null, QuitToMenuActionOffline);
            },
            delegate (PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        void QuitToMenuActionOnlineServer()
        {
            // Server path: clients go from gameplay back to the main menu state.
            BasicNetworkManager.ServerGameSynchronization((int)BasicNetworkManager.CustomGameState.Gameplay, (int)BasicNetworkManager.CustomGameState.Menu);
        }
        void QuitToMenuActionOffline()
        {
            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this);
        }

        public void RestartLevel()
        {
            if (!AllowUpdate())
                return;

            restartTitle.Init();
            restartDescription.Init();


            MainMenuCanvas.StartPopupMenuOkCancel(restartTitle.Text(), restartDescription.Text(),
            delegate (PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonClick");
                popupMenu.CloseMenu();

                ShowPartyMenu.PartyActionPopup(RestartLevelActionOnlineServer, null, RestartLevelActionOffline);
            },
            delegate (PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        void RestartLevelActionOnlineServer()
        {
            // Server path: clients go from the gameplay menu state to in-game loading, so the
            // level reloads.
            BasicNetworkManager.ServerGameSynchronization((int)BasicNetworkManager.CustomGameState.GameplayMenu, (int)BasicNetworkManager.CustomGameState.MenuLoadingIngame);
        }

        void RestartLevelActionOffline()
        {
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this);
        }



        public void QuitToStory()
        {
            if (!AllowUpdate())
                return;

            returnToStoryTitle.Init();
            returnToStoryDescription.Init();
            MainMenuCanvas.StartPopupMenuOkCancel(returnToStoryTitle.Text(), returnToStoryDescription.Text(),
            delegate (PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonClick");
                popupMenu.CloseMenu();

                ShowPartyMenu.PartyActionPopup(QuitToStoryActionOnlineServer, null, QuitToStoryActionOffline);
            },
            delegate (PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        void QuitToStoryActionOnlineServer()
        {
            BasicNetworkManager.ServerGameSynchronization((int)BasicNetworkManager.CustomGameState.GameplayMenu, (int)BasicNetworkManager.CustomGameState.MenuLoadingStory);
        }
        /// <summary>
        /// Clearing the extra level is the only step this adds to the offline restart used by
        /// RestartLevel.
        /// </summary>
        void QuitToStoryActionOffline()
        {
            StoryData.SetStoryExtraLevel("", false);
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this);
        }

        public void QuitToDesktop()
        {
            if (!AllowUpdate())
                return;

            // Does nothing where quitting is unavailable; RefreshMenuButtons also hides the button
            // in that case.
            if (MainMenuCanvas.IsQuitToDesktopAvailable())
            {
                MainMenuCanvas.QuitToDesktop(true);
            }
        }

        public void ShowSettings()
        {
            if (!AllowUpdate())
                return;

            MainMenuCanvas.ShowSettings();
        }


        public void ShowHowToPlay()
        {
            if (!AllowUpdate())
                return;

            MenuSounds.PlaySound("ButtonClick");
            MainMenuCanvas.ShowHowToPlay();
        }

        private void OnEnable()
        {
            RefreshMenuButtons();

            // Tells the game flow that the game-over menu is up before the listeners start.
            GameFlowFsm.StartGameOverMenu();
            AddMultiplayerListeners();
        }

        private void OnDisable()
        {
            RemoveMultiplayerListeners();
        }


        /// <summary>
        /// Return to story is shown only in story mode and is clickable only when the party allows
        /// the action. Restart is always shown but follows the same party check. Quit to desktop is
        /// hidden where it is unavailable. The null checks let a layout leave out any of these
        /// buttons.
        /// </summary>
        void RefreshMenuButtons()
        {
            
            if (returnToStorySelectable != null)
            {
                bool active = GameConfig.IsActiveGameModeStory();
                MassUtils.SetActive(returnToStorySelectable.gameObject, active);
                returnToStorySelectable.interactable = active && ShowPartyMenu.IsEnabledForPartyAction(true, false);
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(returnToStorySelectable);
            }

            if (restartSelectable != null)
            {
                restartSelectable.interactable = ShowPartyMenu.IsEnabledForPartyAction(true, false);
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(restartSelectable);
            }

            if(quitToDesktopSelectable!=null)
            {
                MassUtils.SetActive(quitToDesktopSelectable.gameObject, MainMenuCanvas.IsQuitToDesktopAvailable());
            }
        }

        /// <summary>
        /// Paired with RemoveMultiplayerListeners in OnDisable, so the same delegate is
        /// unregistered when the menu closes.
        /// </summary>
        void AddMultiplayerListeners()
        {
            FreeBladesSynchronization.StartSynchronizationStoryExtraGameOverMenu(this);
            SolvaVo.Networking.Party.RegisterUpdateAction(PartyUpdateAction);
        }
        void RemoveMultiplayerListeners()
        {
            FreeBladesSynchronization.StopSynchronizationStoryExtraGameOverMenu(this);
            SolvaVo.Networking.Party.UnregisterUpdateAction(PartyUpdateAction);
        }
        /// <summary>
        /// A party change can alter whether party actions are allowed, so the buttons are
        /// recomputed.
        /// </summary>
        void PartyUpdateAction(SolvaVo.Networking.Party party)
        {
            RefreshMenuButtons();
        }
    }
}
