/*
 * Pause menu during a level. Cancel or the resume button returns to the game HUD; the other
 * buttons quit to menu, restart, return to story, quit to desktop, or open settings and help. The
 * leave actions confirm through an OK/Cancel popup. OK hands ShowPartyMenu.PartyActionPopup a
 * server action, which moves clients between network game states, and an offline loading action.
 * Buttons are refreshed on enable and on each party update; the synchronization and party
 * listeners are added on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SolvaVo.Networking;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class StoryExtraInGameMenu : StandardMenuView
    {
        public MassTextId restartTitle;
        public MassTextId restartDescription;
        public Selectable restartSelectable;

        public Selectable returnToStorySelectable;
        public MassTextId returnToStoryTitle;
        public MassTextId returnToStoryDescription;


        public MassTextId returnToMenuTitle;
        public MassTextId returnToMenuDescription;

        public Selectable quitToDesktopSelectable;

        
        private void OnEnable()
        {
            RefreshMenuButtons();
            // Opening the pause menu plays the back sound.
            MenuSounds.PlaySound("ButtonBack");
            AddMultiplayerListeners();
        }


        /// <summary>
        /// Return to story appears only in story mode, and both it and restart are clickable only
        /// when the party allows the action. Quit to desktop is hidden where unavailable, and a
        /// missing button is simply skipped.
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

            if (quitToDesktopSelectable != null)
            {
                MassUtils.SetActive(quitToDesktopSelectable.gameObject, MainMenuCanvas.IsQuitToDesktopAvailable());
            }
        }

        void Update()
        {
            if (!AllowUpdate())
                return;

            // Cancel resumes, the same as the resume button.
            if (InputModuleManager.ButtonPressed("Cancel"))
            {
                StartGameHud();
            }
        }

        /// <summary>
        /// Resumes the game flow before the HUD prefab loads, then transits from this menu to the
        /// HUD. Passing force skips the AllowUpdate check for callers that must close the menu even
        /// when it refuses input.
        /// </summary>
        public void StartGameHud(bool force = false)
        {
            if (!AllowUpdate() && !force)
                return;

            MenuSounds.PlaySound("ButtonClick");
            GameFlowFsm.ResumeGame();
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, delegate (GameObject _menuPrefab) {
                MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab);
            });
        }

        public void QuitToMenu()
        {
            if (!AllowUpdate())
                return;

            // Unlike RestartLevel and QuitToStory, this plays a click before the popup as well as
            // on OK.
            MenuSounds.PlaySound("ButtonClick");

            returnToMenuTitle.Init();
            returnToMenuDescription.Init();
            MainMenuCanvas.StartPopupMenuOkCancel(returnToMenuTitle.Text(), returnToMenuDescription.Text(),
            delegate(PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonClick");
                popupMenu.CloseMenu();

                // The null fills the middle action slot; the server and offline actions are
                // defined below.
                ShowPartyMenu.PartyActionPopup(QuitToMenuActionOnlineServer, null, QuitToMenuActionOffline);
            },
            delegate(PopupMenu popupMenu) {
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        void QuitToMenuActionOnlineServer()
        {
            // Server path: clients go from gameplay to the main menu.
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
            // Server path: clients go from the gameplay menu state to story loading.
            BasicNetworkManager.ServerGameSynchronization((int)BasicNetworkManager.CustomGameState.GameplayMenu, (int)BasicNetworkManager.CustomGameState.MenuLoadingStory);
        }
        void QuitToStoryActionOffline()
        {
            // Clearing the extra level is the only step beyond the plain offline restart.
            StoryData.SetStoryExtraLevel("", false);
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this);
        }

        public void QuitToDesktop()
        {
            if (!AllowUpdate())
                return;

            // Has no effect where quitting is unavailable; RefreshMenuButtons hides the button
            // there as well.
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

        public void InviteFriend()
        {
           
        }


        public void NextLevel()
        {
           
        }

        private void OnDisable()
        {
            RemoveMultiplayerListeners();
        }


        /// <summary>
        /// Paired with RemoveMultiplayerListeners in OnDisable, so the same delegate and menu are
        /// unregistered when the menu closes.
        /// </summary>
        void AddMultiplayerListeners()
        {
            FreeBladesSynchronization.StartSynchronizationStoryExtraInGameMenu(this);
            SolvaVo.Networking.Party.RegisterUpdateAction(PartyUpdateAction);
        }
        void RemoveMultiplayerListeners()
        {
            FreeBladesSynchronization.StopSynchronizationStoryExtraInGameMenu(this);
            SolvaVo.Networking.Party.UnregisterUpdateAction(PartyUpdateAction);
        }
        /// <summary>
        /// Any party change can alter whether party actions are allowed, so the buttons are
        /// recomputed.
        /// </summary>
        void PartyUpdateAction(SolvaVo.Networking.Party party)
        {
            RefreshMenuButtons();
        }
    }
}
