/*
 * Each leave or restart action goes through Confirm, which does nothing unless AllowUpdate passes
 * and otherwise opens an OK/Cancel popup. On OK it passes two actions to
 * ShowPartyMenu.PartyActionPopup. The online action sends a subclass-supplied state number and a
 * restart option through BasicNetworkManager.ServerGameSynchronization. The offline action starts
 * the matching MainMenuCanvas loading menu from this view. RefreshMenuButtons keeps the restart
 * and lobby buttons in step with the party, and PartyUpdateAction lets a subclass rerun it on
 * every party change.
 */
using Mirror;
using SolvaVo.Networking;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// What the pause and game-over menus of a level share. Leaving or restarting the level runs
    /// synced for an online party (through FreeBladesSynchronization) and locally offline.
    /// </summary>
    public abstract class LevelMenuView : StandardMenuView
    {
        /// <summary>
        /// Text ids for the confirm popup; Confirm calls Init on each before reading Text, every
        /// time the popup opens.
        /// </summary>
        public MassTextId returnToMenuTitle;
        public MassTextId returnToMenuDescription;

        /// <summary>
        /// Any of the three selectables may be left null; RefreshMenuButtons skips a missing one.
        /// </summary>
        public Selectable returnToLobbySelectable;
        public MassTextId returnToLobbyTitle;
        public MassTextId returnToLobbyDescription;

        public Selectable restartSelectable;
        public MassTextId restartTitle;
        public MassTextId restartDescription;
        public MassTextId restartFromBeginTitle;
        public MassTextId restartFromBeginDescription;

        /// <summary>
        /// Unlike restart and lobby, this button is hidden rather than made non-interactable when
        /// unavailable.
        /// </summary>
        public Selectable quitToDesktopSelectable;

        // The synchronization states, in the menu's own view, that leave to the menu, to the lobby
        // and restart the level.
        protected abstract int ExitToMenuState { get; }
        protected abstract int ExitToLobbyState { get; }
        protected abstract int RestartLevelState { get; }

        /// <summary>
        /// Leaving to the menu or the lobby sends StartResume as the option; only the two restarts
        /// send a real restart choice.
        /// </summary>
        public void QuitToMenu()
        {
            Confirm(returnToMenuTitle, returnToMenuDescription,
                () => Synchronize(ExitToMenuState, GameplayRestartLevelOptions.StartResume),
                () => MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this));
        }

        public void QuitToLobby()
        {
            Confirm(returnToLobbyTitle, returnToLobbyDescription,
                () => Synchronize(ExitToLobbyState, GameplayRestartLevelOptions.StartResume),
                () => MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchLobbyMenu(this));
        }

        /// <summary>
        /// Restarts from the last checkpoint.
        /// </summary>
        public void RestartLevel()
        {
            // RestartLevel and RestartLevelFromBegin send the same RestartLevelState, so only the
            // option sent with it (StartFromStoryOrBeginNoHub versus StartFromBegin) tells the two
            // restarts apart online.
            Confirm(restartTitle, restartDescription,
                () => Synchronize(RestartLevelState, GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub),
                () => MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this));
        }

        public void RestartLevelFromBegin()
        {
            Confirm(restartFromBeginTitle, restartFromBeginDescription,
                () => Synchronize(RestartLevelState, GameplayRestartLevelOptions.StartFromBegin),
                () => MainMenuCanvas.StartLoadingMenuRestartLevelFromBeginFromGameplay(this));
        }

        public void QuitToDesktop()
        {
            // This checks the same availability that RefreshMenuButtons uses to show the button,
            // so the action is refused even if the method is reached some other way.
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

        /// <summary>
        /// The option enum is sent as its int value next to the subclass's state number.
        /// </summary>
        static void Synchronize(int state, GameplayRestartLevelOptions option)
        {
            BasicNetworkManager.ServerGameSynchronization(state, (int)option);
        }

        /// <summary>
        /// Asks first; on OK the party decides between the online-server and the offline action.
        /// </summary>
        void Confirm(MassTextId title, MassTextId description, System.Action onlineServerAction, System.Action offlineAction)
        {
            // Returning here means no popup opens and neither action runs.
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
                // The online action comes first and the offline action last, with null between
                // them; which one runs is decided inside PartyActionPopup.
                ShowPartyMenu.PartyActionPopup(onlineServerAction, null, offlineAction);
            },
            delegate (PopupMenu popupMenu)
            {
                // Cancel only closes the popup; no action runs.
                MenuSounds.PlaySound("ButtonBack");
                popupMenu.CloseMenu();
            });
        }

        protected void RefreshMenuButtons()
        {
            // One answer drives both buttons, so restart and return-to-lobby are always enabled or
            // disabled together.
            bool partyAction = ShowPartyMenu.IsEnabledForPartyAction(true, false);
            if (restartSelectable != null)
            {
                restartSelectable.interactable = partyAction;
                // Called after each interactable change so the enhanced button's look follows the
                // new value.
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

        /// <summary>
        /// The party argument is not read; any party change just refreshes all buttons.
        /// </summary>
        protected void PartyUpdateAction(Party party)
        {
            RefreshMenuButtons();
        }
    }
}
