using Mirror;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Game-over menu of a level. Leaving or restarting the level runs synced for an online party
    /// (through FreeBladesSynchronization) and locally offline.
    /// </summary>
    public class GameOverMenu : StandardMenuView
    {
        public MassTextId returnToMenuTitle;
        public MassTextId returnToMenuDescription;

        public Selectable returnToLobbySelectable;
        public MassTextId returnToLobbyTitle;
        public MassTextId returnToLobbyDescription;

        public Selectable restartSelectable;
        public MassTextId restartTitle;
        public MassTextId restartDescription;
        public MassTextId restartFromBeginTitle;
        public MassTextId restartFromBeginDescription;

        public Selectable quitToDesktopSelectable;

        void OnEnable()
        {
            RefreshMenuButtons();
            GameFlowFsm.StartGameOverMenu();
            FreeBladesSynchronization.StartSynchronizationGameOverMenu(this);
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        void OnDisable()
        {
            FreeBladesSynchronization.StopSynchronizationGameOverMenu(this);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        public void QuitToMenu()
        {
            Confirm(returnToMenuTitle, returnToMenuDescription,
                () => Synchronize(GameOverState.ExitToMenu, GameplayRestartLevelOptions.StartResume),
                () => MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this));
        }

        public void QuitToLobby()
        {
            Confirm(returnToLobbyTitle, returnToLobbyDescription,
                () => Synchronize(GameOverState.ExitToLobby, GameplayRestartLevelOptions.StartResume),
                () => MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu(this));
        }

        /// <summary>
        /// Restarts from the last checkpoint.
        /// </summary>
        public void RestartLevel()
        {
            Confirm(restartTitle, restartDescription,
                () => Synchronize(GameOverState.RestartLevel, GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub),
                () => MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this));
        }

        public void RestartLevelFromBegin()
        {
            Confirm(restartFromBeginTitle, restartFromBeginDescription,
                () => Synchronize(GameOverState.RestartLevel, GameplayRestartLevelOptions.StartFromBegin),
                () => MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay(this));
        }

        public void QuitToDesktop()
        {
            if (AllowUpdate() && MainMenuCanvas.IsQuitToDesktopAvailable())
            {
                MainMenuCanvas.QuitToDesktop(true);
            }
        }

        public void ShowSettings()
        {
            if (AllowUpdate())
            {
                MainMenuCanvas.ShowSettings();
            }
        }

        public void ShowHowToPlay()
        {
            if (AllowUpdate())
            {
                MenuSounds.PlaySound("ButtonClick");
                MainMenuCanvas.ShowHowToPlay();
            }
        }

        static void Synchronize(GameOverState state, GameplayRestartLevelOptions option)
        {
            BasicNetworkManager.ServerGameSynchronization((int)state, (int)option);
        }

        /// <summary>
        /// Asks first; on OK the party decides between the online-server and the offline action.
        /// </summary>
        void Confirm(MassTextId title, MassTextId description, System.Action onlineServerAction, System.Action offlineAction)
        {
            if (!AllowUpdate())
            {
                return;
            }
            title.Init();
            description.Init();
            MainMenuCanvas.StartPopupMenuOkCancel(title.Text(), description.Text(),
            delegate (PopupMenu popupMenu)
            {
                MenuSounds.PlaySound("ButtonClick");
                popupMenu.CloseMenu();
                ShowPartyMenu.PartyActionPopup(onlineServerAction, null, offlineAction);
            },
            delegate (PopupMenu popupMenu)
            {
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        void RefreshMenuButtons()
        {
            bool partyAction = ShowPartyMenu.IsEnabledForPartyAction(true, false);
            if (restartSelectable != null)
            {
                restartSelectable.interactable = partyAction;
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(restartSelectable);
            }
            if (returnToLobbySelectable != null)
            {
                returnToLobbySelectable.interactable = partyAction;
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(returnToLobbySelectable);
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
