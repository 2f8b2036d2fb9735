using Mirror;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Pause menu of a level. Leaving or restarting the level runs synced for an online party
    /// (through FreeBladesSynchronization) and locally offline; resuming goes back to the HUD.
    /// </summary>
    public class InGameMenu : StandardMenuView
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
            MenuSounds.PlaySound("ButtonBack");
            FreeBladesSynchronization.StartSynchronizationInGameMenu(this);
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        void OnDisable()
        {
            FreeBladesSynchronization.StopSynchronizationInGameMenu(this);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        void Update()
        {
            if (AllowUpdate() && InputModuleManager.ButtonPressed("Cancel"))
            {
                StartGameHud();
            }
        }

        /// <summary>
        /// Resumes the game and shows the HUD again; force skips the input gate for synced resumes.
        /// </summary>
        public void StartGameHud(bool force = false)
        {
            if (!AllowUpdate() && !force)
            {
                return;
            }
            MenuSounds.PlaySound("ButtonClick");
            GameFlowFsm.ResumeGame();
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, delegate (GameObject _menuPrefab)
            {
                MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab);
            });
        }

        public void QuitToMenu()
        {
            Confirm(returnToMenuTitle, returnToMenuDescription,
                () => Synchronize(InGameState.ExitToMenu, GameplayRestartLevelOptions.StartResume),
                () => MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this));
        }

        public void QuitToLobby()
        {
            Confirm(returnToLobbyTitle, returnToLobbyDescription,
                () => Synchronize(InGameState.ExitToLobby, GameplayRestartLevelOptions.StartResume),
                () => MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu(this));
        }

        /// <summary>
        /// Restarts from the last checkpoint.
        /// </summary>
        public void RestartLevel()
        {
            Confirm(restartTitle, restartDescription,
                () => Synchronize(InGameState.RestartLevel, GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub),
                () => MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this));
        }

        public void RestartLevelFromBegin()
        {
            Confirm(restartFromBeginTitle, restartFromBeginDescription,
                () => Synchronize(InGameState.RestartLevel, GameplayRestartLevelOptions.StartFromBegin),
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

        static void Synchronize(InGameState state, GameplayRestartLevelOptions option)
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
